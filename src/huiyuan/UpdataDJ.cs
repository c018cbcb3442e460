/*
 * Reads a member's current tier and points from userdata, then writes a new tier id when the tier
 * list places them in a different tier. getEventType reads the row and returns the tier id with
 * the points, or null. Updata compares the points with each DengJi.jifen from GetDengJi. SetDengJi
 * runs a parameterized update. Each database step opens its own connection from AddHuiYuan.connstr
 * and swallows any exception after closing it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;

namespace CRMSystem.huiyuan
{
    /// <summary>
    /// Assigns a member the highest tier whose points threshold they have reached.
    /// </summary>
    class UpdataDJ
    {
        /// <summary>
        /// Does nothing when getEventType returns null, meaning no row matched or the lookup
        /// failed.
        /// </summary>
        public void Updata(String id)
        {
            GetDengJi m_getDj = new GetDengJi();
            List<DengJi> dengji_list = m_getDj.getDengJiList();
            String[] myDJ = getEventType(id);
            if (myDJ != null)
            {
                // Takes the first listed tier whose jifen is at or below the member's points, then
                // stops; getDengJiList lists the highest first. When that tier is the current one,
                // nothing changes.
                for (int i = 0; i < dengji_list.Count; i++)
                {
                    if (Convert.ToDouble(myDJ[1]) >= dengji_list.ElementAt(i).jifen)
                    {
                        // Tier ids are compared as strings.
                        if (!(myDJ[0].Equals(dengji_list.ElementAt(i).id)))
                        {
                            SetDengJi(dengji_list.ElementAt(i).id, id);
                        }
                        break;
                    }
                }
            }
        }
        //修改用户的等级
        private void SetDengJi(String dengjiid, String user_id)
        {
            //连接数据库
            OleDbConnection Con = null;
            // Any failure is swallowed, so the caller is not told whether the tier was written.
            try
            {
                //连接数据库字符串
                Con = new OleDbConnection(AddHuiYuan.connstr);
                //打开数据库
                Con.Open();
                // OLE DB binds '?' placeholders by position, not by name, so dengji must be added
                // before ID.
                String sql = "update userdata set dengji=? where ID=?";
                //执行修改语句
                OleDbCommand comm = new OleDbCommand(sql, Con);
                // Null ids are sent as empty strings.
                comm.Parameters.AddWithValue("@dengji", dengjiid ?? "");
                comm.Parameters.AddWithValue("@ID", user_id ?? "");
                comm.ExecuteNonQuery();
                //关闭链接
                Con.Close();
            }
            catch
            {

                if (Con != null)
                    Con.Close();
            }
        }

        /// <summary>
        /// Returns {tier id, points}, or null when no row matches or any step throws.
        /// </summary>
        private String[] getEventType(String id)
        {
            //连接数据库
            OleDbConnection Con = null;
            try
            {
                DataSet dtSet = new DataSet();
                DataTable dt = new DataTable();
                //连接数据库字符串
                Con = new OleDbConnection(AddHuiYuan.connstr);
                //打开数据库
                Con.Open();

                String strSelect = "select * from userdata where ID=?";
                //创建OleDb数据库适配器
                OleDbDataAdapter oleDap = new OleDbDataAdapter(strSelect, Con);
                oleDap.SelectCommand.Parameters.AddWithValue("@ID", id ?? "");
                //填充
                oleDap.Fill(dtSet, "userdata");
                dt = dtSet.Tables["userdata"];
                Con.Close();
                if (dt.Rows.Count == 0)
                {
                    return null;
                }
                String[] user = new String[2];
                // Columns 5 and 15 are positions in the select * result, so they follow the
                // table's column order.
                user[0] = dt.Rows[0][5].ToString();
                // An empty points cell becomes "0", so Updata can still convert it: "" becomes "0"
                // and 0.0, while "120" stays "120".
                user[1] = dt.Rows[0][15].ToString().Equals("") ? "0" : dt.Rows[0][15].ToString();
                return user;
            }
            catch
            {
                if (Con != null)
                    Con.Close();
            }
            return null;
        }
    }
}
