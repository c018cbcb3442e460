/*
 * Entry point with two modes. With no arguments it runs the add_cp_data window on a WinForms
 * message loop. With arguments it dispatches on args[0] to one job of UpdataDJ, SysEvent or SMS.
 * For mail and sms it prints the Boolean the job returns, and for smslog it prints decrypted log
 * lines. Missing arguments, non-numeric counts and unknown commands all end with the usage text on
 * standard error and exit code 1.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CRMSystem.huiyuan;
using CRMSystem.main;
using CRMSystem.yingxiao;

namespace CRMSystem
{
    static class Program
    {
        const String Usage = "usage: CRMSystem.exe [dengji <memberId> | event <eventId>"
            + " | mail <memberId> <title> <body> [<tpoint> <tcount> <count> <tmoney>]"
            + " | sms <memberId> <title> [<tpoint> <tcount> <count> <tmoney>]"
            + " | smslog <pageSize> <page> | smsdel <days>]";

        /// <summary>
        /// Without arguments shows the product-data window; otherwise runs one job and prints
        /// what it returns.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            // Any argument at all, even an unknown one, takes the job path instead of the window.
            if (args.Length == 0)
            {
                Application.EnableVisualStyles();
                Application.Run(new add_cp_data());
                return 0;
            }
            try
            {
                switch (args[0])
                {
                    case "dengji":
                        new UpdataDJ().Updata(args[1]);
                        break;
                    case "event":
                        new SysEvent().XiuGaiEventZD(args[1]);
                        break;
                    case "mail":
                        // memberId, title and body sit at args[1..3], so the optional template
                        // values start at index 4; for example, `mail 1001 T B 5` passes {"5"}.
                        Console.WriteLine(new SysEvent().SetEventMail(args[1], args[2], args[3], Extra(args, 4)));
                        break;
                    case "sms":
                        Console.WriteLine(new SysEvent().SetEventSMS(args[1], args[2], Extra(args, 3)));
                        break;
                    case "smslog":
                        SMS m_sms = new SMS();
                        // DaoRuSMS takes pageSize and then page. Each returned line is decrypted
                        // and split on '&'.
                        foreach (String line in m_sms.DaoRuSMS(m_sms.TEXTDATA, Convert.ToInt32(args[1]), Convert.ToInt32(args[2])))
                        {
                            // time&text&number&
                            String[] field = m_sms.Decrypto(line).Split('&');
                            // A decrypted line with fewer than three fields raises
                            // IndexOutOfRangeException, which the catch below turns into the usage
                            // message.
                            Console.WriteLine(field[0] + "\t" + field[1] + "\t" + field[2]);
                        }
                        break;
                    case "smsdel":
                        new SMS().DelSMSJiLu(Convert.ToInt32(args[1]));
                        break;
                    default:
                        throw new ArgumentException(args[0]);
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                Console.Error.WriteLine(Usage);
                return 1;
            }
            return 0;
        }

        // The four optional values {tpoint}, {tcount}, {count}, {tmoney}, or null when none are given.
        static String[] Extra(String[] args, int start)
        {
            // Returns everything after start, not exactly four values. With six args and start 4
            // it gives the last two. With four args and start 4 it gives null, not an empty array.
            return args.Length > start ? args.Skip(start).ToArray() : null;
        }
    }
}
