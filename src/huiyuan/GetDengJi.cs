/*
 * Loads every row of the dengji table through an OleDb adapter, using AddHuiYuan.connstr, and
 * turns each row into a DengJi with a double jifen. The query sorts by jifen descending, so index
 * 0 is the tier with the highest threshold. Any failure is swallowed: the connection is closed and
 * whatever tiers were added before the failure are returned, possibly none.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;

namespace CRMSystem.huiyuan
{
    /// <summary>
    /// Reads the member tiers, highest jifen first.
    /// </summary>
    class GetDengJi
    {
        public List<DengJi> getDengJiList()
        {
            List<DengJi> dengji_list = new List<DengJi>();
            //连接数据库
            OleDbConnection Con = null;
            try
            {
                DataSet dtSet = new DataSet();
                //连接数据库字符串
                Con = new OleDbConnection(AddHuiYuan.connstr);
                //打开数据库
                Con.Open();
                String strSelect = "select ID,name,jifen from dengji order by jifen desc";
                //创建OleDb数据库适配器
                OleDbDataAdapter oleDap = new OleDbDataAdapter(strSelect, Con);
                //填充
                oleDap.Fill(dtSet, "dengji");
                Con.Close();
                foreach (DataRow row in dtSet.Tables["dengji"].Rows)
                {
                    DengJi dj = new DengJi();
                    dj.id = row[0].ToString();
                    dj.name = row[1].ToString();
                    dj.jifen = Convert.ToDouble(row[2]);
                    dengji_list.Add(dj);
                }
            }
            catch
            {
                if (Con != null)
                    Con.Close();
            }
            return dengji_list;
        }
    }
}
