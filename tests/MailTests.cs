/*
 * Sends one templated mail through SetEventMail to a netDumbster SMTP server listening on port 25.
 * The sender address is the second '|' field of c_showCPlist.email. {name}, {point} and {money}
 * take the member's values, and {tpoint} takes the first extra value. A delivered mail is logged
 * as 成功, while a blank body returns false, sends nothing and adds no log row.
 */
using CRMSystem.main;
using netDumbster.smtp;
using Xunit;

namespace CRMSystem.Tests
{
    public class MailTests
    {
        [Fact]
        public void MailReachesServerAndIsLogged()
        {
            Db.Fresh("insert into userdata(ID,name,email,money,jifen) values (1001,'张三','zs@example.com',88.5,1200);"
                + "insert into c_showCPlist(ID,email) values (1,'x|shop@example.com|secret')");
            // This setting changes only in memory for this test process. It must be set before
            // SetEventMail reads smtpServer.
            Properties.Settings.Default["smtpServer"] = "127.0.0.1";
            using (SimpleSmtpServer server = SimpleSmtpServer.Start(25))
            {
                Assert.True(new SysEvent().SetEventMail("1001", "Hello {name}", "Points {point}, spent {money}, {tpoint}", new[] { "5", "", "", "" }));
                SmtpMessage mail = Assert.Single(server.ReceivedEmail);
                Assert.Equal("shop@example.com", mail.FromAddress.Address);
                Assert.Equal("zs@example.com", mail.ToAddresses[0].Address);
                Assert.Equal("Hello 张三", mail.Subject);
                Assert.Equal("Points 1200, spent 88.5, 5", mail.MessageParts[0].BodyData);
                Assert.Equal("成功", Db.Query("select zhuangtai from email_seed_jilu where body='Points 1200, spent 88.5, 5'"));

                Assert.False(new SysEvent().SetEventMail("1001", "Hello", " ", null));
                Assert.Single(server.ReceivedEmail);
                Assert.Equal(1L, Db.Query("select count(*) from email_seed_jilu"));
            }
        }
    }
}
