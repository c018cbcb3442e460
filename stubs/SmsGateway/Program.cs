// Stand-in for the commercial SMS gateway that CRMSystem's SMS class posts to. It reaches no
// phone: it decodes each request's @HH fields (UTF-16, one byte an @HH), prints the message it
// delivers to each number and answers in the gateway's "code|message" form, 201 when delivered.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace SmsGateway
{
    /// <summary>
    /// Serves one request at a time on localhost at the port given as the first argument (8090
    /// otherwise), and turns any exception thrown while decoding into a "400|" answer so the loop
    /// keeps serving.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : "8090";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            Console.WriteLine("SMS gateway on http://localhost:" + port);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string answer;
                try
                {
                    answer = Deliver(context.Request);
                }
                catch (Exception e)
                {
                    answer = "400|" + e.Message;
                }
                byte[] body = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        static string Deliver(HttpListenerRequest request)
        {
            if (request.Url.AbsolutePath != "/SendSMSMessage.jsp")
                return "404|" + request.Url.AbsolutePath;
            string text = Decode(request.QueryString["text"]);
            string account = Decode(request.QueryString["zhanghao"]);
            string numbers;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                numbers = Decode(reader.ReadToEnd());
            string[] to = numbers.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (text == "")
                return "101|短信内容为空";
            if (to.Length == 0)
                return "102|手机号为空";
            foreach (string number in to)
                Console.WriteLine(account + "\t" + number + "\t" + text);
            return "201|" + string.Join(",", to);
        }

        static string Decode(string hex)
        {
            if (hex == null)
                return "";
            byte[] bytes = hex.Split(new[] { '@' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(b => Convert.ToByte(b.Trim(), 16)).ToArray();
            return Encoding.BigEndianUnicode.GetString(bytes);
        }
    }
}
