/*
 * Wraps one outgoing HTML email: the constructor fills a MailMessage and stores the SMTP settings,
 * AddAttachments optionally appends files to that same message, and Send builds a fresh SmtpClient
 * from the stored settings and delivers the message. Calls must therefore go constructor, then any
 * AddAttachments, then Send, all on the same instance. SeedMailSave does not use the message
 * fields; it records a send attempt as a row in the email_seed_jilu table through the shared
 * AddHuiYuan connection string. Failures come back as strings or console output rather than
 * exceptions, except from AddAttachments.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Net.Mime;
using System.Text;
using System.Data.OleDb;

namespace CRMSystem.yingxiao
{
    public class MyEmail
    {
        /// <summary>
        /// Built once in the constructor and reused by AddAttachments and Send; it stays non-null
        /// even when the constructor fails part way.
        /// </summary>
        private MailMessage mMailMessage;
        private SmtpClient mSmtpClient;
        /// <summary>
        /// 邮件服务端口号
        /// </summary>
        private int mSenderPort;
        private string mSenderServerHost, mSenderPassword, mSenderUsername;

        private bool mEnableSsl;

        /// <summary>
        /// Chooses between the two credential branches in Send; both build the credential from the
        /// same username and password.
        /// </summary>
        private bool mEnablePwdAuthentication;



        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="server">邮件服务器域名【smtp.qq.com】</param>
        /// <param name="toMail">目标邮箱地址【收件地址】</param>
        /// <param name="fromMail">来源邮箱地址【发件地址】</param>
        /// <param name="subject">邮件主题</param>
        /// <param name="emailBody">邮件主体（支持HTML）</param>
        /// <param name="username">邮箱登入账号</param>
        /// <param name="password">邮箱登入密码</param>
        /// <param name="port">邮件服务器端口号【QQ邮箱默认端口：587】</param>
        /// <param name="sslEnable">是否启用SSL认证</param>
        /// <param name="pwdCheckEnable">是否启用密码验证</param>
        public MyEmail(string server, string toMail, string fromMail, string subject, string emailBody, string username, string password, string port, bool sslEnable, bool pwdCheckEnable)
        {
            // Any failure, such as a malformed address or a non-numeric port, is only written to
            // the console, so fields set after the failing step keep their defaults: a port of
            // "abc" leaves mSenderPort at 0 and both flags false.
            try
            {
                mMailMessage = new MailMessage();

                //目标邮箱地址
                mMailMessage.To.Add(toMail);

             

                //来源邮箱地址
                mMailMessage.From = new MailAddress(fromMail);

                //邮件主题
                mMailMessage.Subject = subject;

                //邮件主体（支持HTML）
                mMailMessage.Body = emailBody;

                //开启HTML支持
                mMailMessage.IsBodyHtml = true;

                //设置邮件正文编码格式为UTF-8，防止乱码
                mMailMessage.BodyEncoding = System.Text.Encoding.UTF8;

                //设置邮件优先级
                mMailMessage.Priority = MailPriority.Normal;

                //设置邮件服务器域名【smtp.qq.com】
                mSenderServerHost = server;

                //设置邮箱登入账号
                mSenderUsername = username;

                //设置邮箱登入密码
                mSenderPassword = password;

                //设置邮件服务器端口号【QQ邮箱默认端口：587】
                mSenderPort = Convert.ToInt32(port);

                //是否启用SSL认证
                mEnableSsl = sslEnable;

                //是否启用密码认证
                mEnablePwdAuthentication = pwdCheckEnable;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Inserts one log row stamped with the current local time in the current culture's format;
        /// null arguments are stored as empty strings, and any database error is swallowed after
        /// the connection is closed.
        /// </summary>
        public void SeedMailSave( String to_mail, String from_mail,String biaoti,String body, String zhuangtai)
        {
             
            OleDbConnection myconn = null;
            try
            {

                // OleDb binds the ? markers by position, so the AddWithValue calls below must stay
                // in this column order; the parameter names are not used for matching.
                String bb = @"insert into email_seed_jilu(timer,to_mail,from_mail,biaoti,body,zhuangtai) values (?,?,?,?,?,?)";
                myconn = new OleDbConnection(AddHuiYuan.connstr);
                myconn.Open();
                OleDbCommand yhcmd = new OleDbCommand(bb, myconn);
                yhcmd.Parameters.AddWithValue("@timer", System.DateTime.Now.ToString());
                yhcmd.Parameters.AddWithValue("@to_mail", to_mail ?? "");
                yhcmd.Parameters.AddWithValue("@from_mail", from_mail ?? "");
                yhcmd.Parameters.AddWithValue("@biaoti", biaoti ?? "");
                yhcmd.Parameters.AddWithValue("@body", body ?? "");
                yhcmd.Parameters.AddWithValue("@zhuangtai", zhuangtai ?? "");
                yhcmd.ExecuteNonQuery();
                yhcmd.Dispose();
                myconn.Close();
             
            }
            catch (Exception ex)
            {
                if (myconn != null)
                    myconn.Close();

            }
         
        }
        /// <summary>
        /// 添加附件到邮件的方法
        /// </summary>
        /// <param name="attachmentsPath">文件路径，这里采用多个文件放入同一个字段中，
        /// 用特定符号分割开，可以自定义，但是发送和接收要采用统一标准（我这里采用；进行分割）</param>
        protected internal void AddAttachments(String attachmentsPath)
        {
            // Every ';'-separated segment becomes an attachment, including empty ones, so a
            // trailing ';' makes the Attachment constructor fail; attachments added before the
            // failing path stay on the message and the exception is rethrown.
            try
            {
                //采用；对路径进行分割处理，获取里边单个文件路径
                String[] path = attachmentsPath.Split(';');

                //foreach循环，对每个存储路径进行读取转换
                foreach (String p in path)
                {
                    Attachment data = new Attachment(p, MediaTypeNames.Application.Octet);

                    System.Net.Mime.ContentDisposition disposition = data.ContentDisposition;

                    // The file's creation, write and access times are copied into the
                    // Content-Disposition header.
                    disposition.CreationDate = System.IO.File.GetCreationTime(p);

                    disposition.ModificationDate = System.IO.File.GetLastWriteTime(p);

                    disposition.ReadDate = System.IO.File.GetLastAccessTime(p);

                    mMailMessage.Attachments.Add(data);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// 执行发送动作的方法
        /// </summary>
        /// <returns>返回发送结果</returns>
        protected internal String Send()
        {
            // Returns "1" on success and the full exception text on failure; when mMailMessage is
            // null nothing is sent, yet "1" is still returned.
            try
            {
                if (mMailMessage != null)
                {
                     
                    // A new client is created on every call from the fields stored by the
                    // constructor.
                    mSmtpClient = new SmtpClient();
                    
                    //设置服务器域名【smtp.qq.com】
                    mSmtpClient.Host = mSenderServerHost;

                    //设置服务器端口号【QQ邮箱默认端口：587】
                    mSmtpClient.Port = mSenderPort;

                    //是否启用SSL认证
                    mSmtpClient.EnableSsl = mEnableSsl;

                    // Set before Credentials, because setting UseDefaultCredentials to false
                    // clears any credentials already assigned.
                    mSmtpClient.UseDefaultCredentials = false;
                    
                    //是否启用密码验证
                    if (mEnablePwdAuthentication)
                    {
                        //登陆邮箱的账号密码
                        var credential = new NetworkCredential(mSenderUsername, mSenderPassword);
                        // NetworkCredential.GetCredential returns the same credential object, so
                        // this branch ends up with the same username and password as the else
                        // branch.
                        mSmtpClient.Credentials = credential.GetCredential(mSmtpClient.Host, mSmtpClient.Port, "NTLM");
                    }
                    //不启用
                    else
                    {
                        mSmtpClient.Credentials = new NetworkCredential(mSenderUsername, mSenderPassword);
                    }

                    //邮件发送方式
                    mSmtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;



                    //发送
                    mSmtpClient.Send(mMailMessage);
                }
                 return "1";
            }
            catch (Exception ex)
            {
              
                return ex.ToString();
            }
        }
    }
}
