/*
 * Runs the SMS jobs end to end by launching CRMSystem.exe under mono against the SmsGateway
 * program, which one Gateway fixture starts on port 8097 for the whole class. Each test gets a
 * fresh database and no log file. It then checks the child's output, the line the gateway printed
 * and the encrypted log lines, which an in-process SMS decodes. The tests cover delivery,
 * refusals, a newest-first log page and purging by age.
 */
using System;
using System.Diagnostics;
using System.IO;
using CRMSystem.yingxiao;
using Xunit;

namespace CRMSystem.Tests
{
    // The SMS gateway's stand-in, started as its own program, with smsUrl pointed at it.
    public sealed class Gateway : IDisposable
    {
        /// <summary>
        /// The field initializer runs before the constructor, so the process already exists when
        /// the constructor waits for its banner.
        /// </summary>
        public Process Process = SmsTests.Start("SmsGateway.exe", "8097");

        public Gateway()
        {
            // Reading the banner blocks until the listener has started, so no test can post before
            // the port is open.
            Assert.StartsWith("SMS gateway on", Process.StandardOutput.ReadLine());
            string config = Path.Combine(SmsTests.folder, "CRMSystem.exe.config");
            // Each CRMSystem.exe run reads smsUrl from this file, so the address is rewritten on
            // disk. The Replace matches only the localhost:8090 address.
            File.WriteAllText(config, File.ReadAllText(config).Replace("localhost:8090", "localhost:8097"));
        }

        public void Dispose()
        {
            Process.Kill();
        }
    }

    // The SMS jobs run as the program itself, since SMS keeps its log beside the program.
    public class SmsTests : IClassFixture<Gateway>
    {
        internal static readonly string folder = AppDomain.CurrentDomain.BaseDirectory;
        readonly string log = Path.Combine(folder, "data/list/sms_text.list");
        readonly Gateway gateway;
        readonly SMS sms = new SMS();

        public SmsTests(Gateway gateway)
        {
            this.gateway = gateway;
            Directory.CreateDirectory(Path.GetDirectoryName(log));
            // Removing the log here lets a test assert that a refused send never created it.
            File.Delete(log);
            Db.Fresh("insert into userdata(ID,name,tel,money,jifen) values (1001,'张三','13512345678',88.5,1200),(1002,'李四','12345',0,0);"
                + "insert into sms_muban_new(mubantitle,muban) values ('生日','{name}您好，积分{point}');"
                + "insert into c_showCPlist(ID,sms,smstext) values (1,'acct|secret','【店】')");
        }

        public static Process Start(string exe, string args)
        {
            return Process.Start(new ProcessStartInfo("mono", Path.Combine(folder, exe) + " " + args)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
        }

        static string Run(string args)
        {
            Process crm = Start("CRMSystem.exe", args);
            string output = crm.StandardOutput.ReadToEnd();
            // Reading all output before WaitForExit keeps a full stdout pipe from stalling the
            // child.
            crm.WaitForExit();
            return output.Trim();
        }

        [Fact]
        public void SmsReachesGatewayAndIsLogged()
        {
            // The message is the template with {name} and {point} filled, followed by
            // c_showCPlist.smstext. The gateway prints the account, which is the first '|' field
            // of the sms column.
            Assert.Equal("True", Run("sms 1001 生日"));
            Assert.Equal("acct\t13512345678\t张三您好，积分1200【店】", gateway.Process.StandardOutput.ReadLine());
            string[] line = File.ReadAllLines(log);
            Assert.Single(line);
            string[] field = sms.Decrypto(line[0]).Split('&');
            Assert.Equal("张三您好，积分1200【店】", field[1]);
            Assert.Equal("13512345678", field[2]);
        }

        [Fact]
        public void RefusedPhoneOrMissingTemplateSendsNothing()
        {
            // Member 1002's number 12345 and a template title that does not exist both make the
            // job print False.
            Assert.Equal("False", Run("sms 1002 生日"));
            Assert.Equal("False", Run("sms 1001 无此模板"));
            Assert.False(File.Exists(log));
        }

        [Fact]
        public void LogPageIsNewestFirst()
        {
            string[] line = new string[5];
            for (int i = 0; i < 5; i++)
                line[i] = sms.Encrypto("2026-12-0" + (5 - i) + " 10:00:00&text" + (5 - i) + "&1351234567" + (5 - i) + "&");
            File.WriteAllLines(log, line);
            Assert.Equal("2026-12-03 10:00:00\ttext3\t13512345673\n2026-12-02 10:00:00\ttext2\t13512345672",
                Run("smslog 2 1").Replace("\r", ""));
        }

        [Fact]
        public void PurgeKeepsRecentEntries()
        {
            File.WriteAllLines(log, new[] {
                sms.Encrypto(DateTime.Now.AddDays(-2) + "&new&13512345678&"),
                sms.Encrypto(DateTime.Now.AddDays(-40) + "&old&13512345678&") });
            Run("smsdel 30");
            string[] line = File.ReadAllLines(log);
            Assert.Single(line);
            Assert.Equal("new", sms.Decrypto(line[0]).Split('&')[1]);

            // A line that cannot be read stops the purge; the entries after it stay.
            string[] unreadable = { line[0], "not a record", sms.Encrypto(DateTime.Now.AddDays(-3) + "&later&13512345678&") };
            File.WriteAllLines(log, unreadable);
            Run("smsdel 30");
            // The whole file, including the old-format line and the entry after it, must stay
            // exactly as written.
            Assert.Equal(unreadable, File.ReadAllLines(log));
        }
    }
}
