/*
 * Fills the placeholders in mail and SMS templates with a member's data, sends the message and
 * records the outcome. It also advances a stored counter on an event row. GetUser reads five
 * columns of the userdata row. SetEventMail and SetEventSMS each build a ten-entry array, zf,
 * whose entry i replaces smsmu_ziduan[i] in the text. The optional temp array supplies the entries
 * for {tpoint}, {tcount}, {count} and {tmoney}. Sender settings come from SMS.getShowSMSList. Each
 * database step opens its own connection from AddHuiYuan.connstr and swallows exceptions.
 */
using System;
using System.Linq;
using System.Text;

using System.Data;
using System.Data.OleDb;
using CRMSystem.yingxiao;

namespace CRMSystem.main
{
    class SysEvent
    {
        //动作字段
        string[] smsmu_ziduan = new string[] { "{id}", "{date}", "{timer}", "{name}", "{tpoint}", "{point}", "{tcount}", "{count}", "{tmoney}", "{money}" };


        //查询用户
        private string[] GetUser(string user)
        {
            //连接数据库
            OleDbConnection Con = null;
            // Returns null both when no row matches and when any step throws.
            try
            {
                //实例化数据表
                DataTable dt = new DataTable();
                DataSet dtSet = new DataSet();
                //连接数据库字符串
                Con = new System.Data.OleDb.OleDbConnection(AddHuiYuan.connstr);
                //打开数据库
                Con.Open();
                //查询语句
                string strSelect = "select * from userdata where ID=?";
                //创建OleDb数据库适配器
                OleDbDataAdapter oleDap = new OleDbDataAdapter(strSelect, Con);
                oleDap.SelectCommand.Parameters.AddWithValue("@ID", user ?? "");
                //填充
                oleDap.Fill(dtSet, "userdata");
                dt = dtSet.Tables["userdata"];
                Con.Close();
                if (dt.Rows.Count == 0)
                {
                    return null;
                }
                // The entries come from columns 2, 3, 9, 11 and 15. SetEventSMS uses entry 1 as
                // the phone number, and SetEventMail uses entry 2 as the recipient address.
                string[] user1 = new string[5]; 
                user1[0] = dt.Rows[0][2].ToString();
                user1[1] = dt.Rows[0][3].ToString();
                user1[2] = dt.Rows[0][9].ToString();
                user1[3] = dt.Rows[0][11].ToString();
                user1[4] = dt.Rows[0][15].ToString();
                return user1;
            }
            catch
            {
                if (Con != null)
                    Con.Close();
            }
            return null;
        }


        /// <summary>
        /// Returns false only when the member's email, the body or the title is blank. A missing
        /// member, a failed send or a swallowed exception still returns true.
        /// </summary>
        public bool SetEventMail(string user, string title, string info, string[] temp)
        {
            string[] userPeoprer = GetUser(user);
            if (userPeoprer != null)
            { //检测email数据是否存在
                // Titles and bodies made only of whitespace count as blank.
                if (userPeoprer[2].Equals("") || info.Trim().Equals("") || title.Trim().Equals(""))
                {
                    return false;
                }
                try
                {
                    SMS m_sms = new SMS();
                    // Entry 1 of this list is the sender address, and entry 2 is the password.
                    string[] sms = m_sms.getShowSMSList(3);
                    string str = userPeoprer[2];//接收
                    string ssr = sms[1];//发送
                    string title1 = title;
                    string info1 = info;
                    string[] zf = null;

                    if (temp == null)
                    {
                        // The date and time parts are not zero-padded, so 9:05:03 becomes "9:5:3".
                        // Without temp, {tpoint}, {tcount}, {count} and {tmoney} become empty.
                        zf = new string[10] { user, DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day, DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second, userPeoprer[0], "", userPeoprer[4], "", "", "", userPeoprer[3] };
                    }
                    else
                    {
                        // temp needs at least four entries: temp[0] fills {tpoint}, temp[1]
                        // {tcount}, temp[2] {count} and temp[3] {tmoney}.
                        zf = new string[10] { user, DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day, DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second, userPeoprer[0], temp[0], userPeoprer[4], temp[1], temp[2], temp[3], userPeoprer[3] };
                    }

                    // Each placeholder is replaced everywhere in both title and body, and text
                    // without it is unchanged. A null temp entry removes its placeholder.
                    for (int i = 0; i < smsmu_ziduan.Length; i++)
                    {
                        info1 = info1.Replace(smsmu_ziduan[i], zf[i]);
                        title1 = title1.Replace(smsmu_ziduan[i], zf[i]);

                    }




                    // The login name is the sender address up to '@'. An address without '@' makes
                    // Substring throw, the catch swallows it, and nothing is sent.
                    string from = sms[1].Trim().Substring(0, sms[1].Trim().IndexOf('@'));
                    string password = sms[2];
                    MyEmail mail = new MyEmail(Properties.Settings.Default.smtpServer, str, ssr, title1, info1, from, password, "25", false, false);
                    //回馈消息                
                    if (mail.Send().Equals("1"))
                    {//成功
                        // Send must return the string "1" to count as success. Either way
                        // SeedMailSave records the mail with its status.
                        mail.SeedMailSave(str, ssr, title1, info1, "成功");
                    }
                    else //发送失败
                    {
                        mail.SeedMailSave(str, ssr, title1, info1, "失败");
                    }
                    m_sms = null;
                    sms = null;
                    str = null;
                    ssr = null;
                    title1 = null;
                    info1 = null;
                    zf = null;
                    from = null;
                    password = null;
                    mail = null;
                }
                catch
                {
                }
            }

            // Reached for a missing member and after a swallowed exception as well.
            return true;

        }

        //发送短信
        public bool SetEventSMS(string user, string title, string[] temp)
        {
            // Sends only when the member exists, NumberOk accepts the phone and a template with
            // this title exists. Returns true only when SendSMS replies "1".
            string[] userPeoprer = GetUser(user);
            if (userPeoprer != null)
            {
                SMS m_sms = new SMS();
                // Invalid numbers are rejected before any template or settings are read.
                if (m_sms.NumberOk(userPeoprer[1]))
                {
                    // Entries 0 and 1 of this list are passed to SendSMS as its third and fourth
                    // arguments.
                    string[] sms = m_sms.getShowSMSList(4);
                    // GetMail returns the sms_muban_new text for this title, or null, in which
                    // case nothing is sent.
                    string str3 = GetMail(title);
                    if (str3 == null)
                    {
                        return false;
                    }
                    string[] zf = null;
                    if (temp == null)
                    {
                        // Same zf layout as in SetEventMail, with empty strings when temp is null.
                        zf = new string[10] { user, DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day, DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second, userPeoprer[0], "", userPeoprer[4], "", "", "", userPeoprer[3] };
                    }
                    else
                    {
                        zf = new string[10] { user, DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day, DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second, userPeoprer[0], temp[0], userPeoprer[4], temp[1], temp[2], temp[3], userPeoprer[3] };
                    }
                    for (int i = 0; i < smsmu_ziduan.Length; i++)
                    {
                        str3 = str3.Replace(smsmu_ziduan[i], zf[i]);
                    }
                    // Entry 0 of list 5 is appended after the placeholders are filled, so any
                    // placeholder inside it stays literal.
                    string[] sms1 = m_sms.getShowSMSList(5);
                    str3 += sms1[0];
                    String No = m_sms.SendSMS(str3, new StringBuilder(userPeoprer[1]), sms[0], sms[1]);
                    //回馈消息                
                    if (No.Equals("1"))
                    {//成功
                        // The logged record is the current time, the message and the phone joined
                        // with '&', with a trailing '&'. It passes through Encrypto before
                        // WriterSMS appends it to TEXTDATA.
                        str3 = m_sms.Encrypto(System.DateTime.Now + "&" + str3 + "&" + userPeoprer[1] + "&");
                        m_sms.WriterSMS(str3, m_sms.TEXTDATA, true);
                        return true;//成功
                    }
                    return false;//失败
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// 触发一次修改一次  0-未触发  1-已触发
        /// </summary>
        /// <param name="id"></param>
        public void XiuGaiEventZD(String id)
        {
            //连接数据库
            OleDbConnection Con = null;
            // A non-numeric id, a missing row or an unconvertible column 9 ends the method with
            // nothing written, because the exception is swallowed.
            try
            {
                //实例化数据表
                DataTable dt = new DataTable();
                DataSet dtSet = new DataSet();
                //连接数据库字符串
                Con = new System.Data.OleDb.OleDbConnection(AddHuiYuan.connstr);
                //打开数据库
                Con.Open();

                int eventId = Convert.ToInt32(id);
                //查询语句
                string strSelect = "select * from add_event where ID=?";
                //创建OleDb数据库适配器
                OleDbDataAdapter oleDap = new OleDbDataAdapter(strSelect, Con);
                oleDap.SelectCommand.Parameters.AddWithValue("@ID", eventId);
                //填充
                oleDap.Fill(dtSet, "add_event");
                dt = dtSet.Tables["add_event"];
                Con.Close();
                if (dt.Rows.Count == 0)
                {
                    return;
                }

                // Column 9 holds the counter. It is read through Int64 and then cast to int.
                int _zhuangtai = (int)(Convert.ToInt64(dt.Rows[0][9].ToString()));




                // The read and the write use separate connections with no transaction between
                // them.
                Con = new System.Data.OleDb.OleDbConnection(AddHuiYuan.connstr);
                //打开数据库
                Con.Open();
                string sql = "update add_event set zhuangtai=? where ID=?";
                //执行修改语句
                OleDbCommand comm = new OleDbCommand(sql, Con);
                // The pre-increment stores the old value plus one as a string, so 0 becomes "1"
                // and 1 becomes "2".
                comm.Parameters.AddWithValue("@zhuangtai", (++_zhuangtai).ToString());
                comm.Parameters.AddWithValue("@ID", eventId);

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
        /// 获取短信
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        private string GetMail(string title)
        {
            //连接数据库
            OleDbConnection Con = null;
            // Returns column 3 of the first row whose mubantitle matches, or null when none
            // matches or any step throws.
            try
            {
                //实例化数据表
                DataTable dt = new DataTable();
                DataSet dtSet = new DataSet();
                //连接数据库字符串
                Con = new System.Data.OleDb.OleDbConnection(AddHuiYuan.connstr);
                //打开数据库
                Con.Open();

                //查询语句
                string strSelect = "select * from sms_muban_new where mubantitle=?";
                //创建OleDb数据库适配器
                OleDbDataAdapter oleDap = new OleDbDataAdapter(strSelect, Con);
                oleDap.SelectCommand.Parameters.AddWithValue("@mubantitle", title ?? "");
                //填充
                oleDap.Fill(dtSet, "sms_muban_new");
                dt = dtSet.Tables["sms_muban_new"];
                Con.Close();
                if (dt.Rows.Count == 0)
                {
                    return null;
                }

               // Column 3 is a position in the select * result, so it depends on the table's
               // column order.
               return dt.Rows[0][3].ToString();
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
