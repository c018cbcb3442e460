/*
 * Supports the SMS feature: it validates mobile numbers, encodes text and numbers into
 * '@'-prefixed hex or decimal strings, POSTs them to an HTTP endpoint and interprets the
 * '|'-separated reply. Local records live in line-based files named sms_<name>.list under
 * data/list in the application folder. DaoRuSMS reads these files page by page, the two WriterSMS
 * overloads prepend to them or rewrite them, and DelSMSJiLu prunes them by decrypting each line to
 * read its date. Encrypto and Decrypto share one Rijndael instance whose key and IV are rebuilt
 * from fixed strings on every call by GetLegalKey and GetLegalIV. Instance fields such as CURR,
 * sResult and the DataSet carry state between calls, so concurrent calls on one instance would
 * share them.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Data;

namespace CRMSystem.yingxiao
{
    class SMS
    {
        /// <summary>
        /// File name part for the record file sms_text.list, which DelSMSJiLu reads and rewrites.
        /// </summary>
        protected internal String TEXTDATA = "text";
        /// <summary>
        /// File name part for sms_num.list.
        /// </summary>
        protected internal String TEXTNUM = "num";
        /// <summary>
        /// 加密采用的密钥
        /// </summary>
        private string Key = "YOUR_KEY_HERE";
        private string keywordPW = "YOUR_PASSWORD_HERE";
        /// <summary>
        /// Line counter set by DaoRuSMS; after a read it holds the file's line count plus one, and
        /// it stays 0 when the file cannot be opened.
        /// </summary>
        protected internal int CURR = 0;
        /// <summary>
        /// Its Key and IV are reassigned on every encrypt or decrypt call, and GetLegalKey and
        /// GetLegalIV briefly replace them with random values while measuring their sizes.
        /// </summary>
        private SymmetricAlgorithm mobjCryptoService;
        /// <summary>
        /// Reused by StrToHexNum; each call replaces it with a new builder, which is also the
        /// returned value.
        /// </summary>
        private StringBuilder sResult;
        /// <summary>
        /// Filled by getShowSMSList; dtInfo points at its c_showCPlist table after the first
        /// successful call.
        /// </summary>
        DataSet ds = new DataSet();
        DataTable dtInfo = new DataTable();
        public SMS()
        {
            mobjCryptoService = new RijndaelManaged();
        }

        /// <summary>
        /// Accepts only an 11-character string, after trimming, whose first three characters are in
        /// one of the listed prefix groups; the other eight characters are not checked. For example
        /// "13912345678" passes on "139", while "12012345678" fails.
        /// </summary>
        public Boolean NumberOk(String num)
        {
            if (num == null) return false;
            num = num.Trim();
            if (num.Trim().Equals("")) return false;
            if (num.Trim().Length != 11) { return false; }
            String numc = num.Substring(0, 3).Trim();
            if (numc.Equals("134") || numc.Equals("135") || numc.Equals("136") || numc.Equals("137") || numc.Equals("138") || numc.Equals("139") || numc.Equals("140") || numc.Equals("147")
                || numc.Equals("151") || numc.Equals("152") || numc.Equals("157") || numc.Equals("158") || numc.Equals("159") || numc.Equals("182") || numc.Equals("183")
                || numc.Equals("187") || numc.Equals("188") || numc.Equals("150")) return true;
            if (numc.Equals("130") || numc.Equals("131") || numc.Equals("132") || numc.Equals("141") || numc.Equals("143") || numc.Equals("145") || numc.Equals("155")
                || numc.Equals("156") || numc.Equals("185") || numc.Equals("186")) return true;
            if (numc.Equals("133") || numc.Equals("142") || numc.Equals("144") || numc.Equals("146") || numc.Equals("148") || numc.Equals("149") || numc.Equals("153")
                || numc.Equals("180") || numc.Equals("181") || numc.Equals("189")) return true;
            return false;
        }

        /// <summary>
        /// Loads the whole c_showCPlist table, takes column index of the first row and splits it on
        /// '|'. Returns null on any failure, such as an empty table or an index past the last
        /// column.
        /// </summary>
        public string[] getShowSMSList(int index)
        {
            OleDbConnection myconn = null;
            try
            {
                // After the first call dtInfo is the DataSet's own table, so clearing it here
                // keeps Fill from appending a second copy of the rows.
                dtInfo.Clear();
                myconn = new OleDbConnection(AddHuiYuan.connstr);
                myconn.Open();
                String sql = "select * from c_showCPlist ";
                OleDbDataAdapter da = new OleDbDataAdapter(sql, myconn);
                da.Fill(ds, ("c_showCPlist"));
                dtInfo = ds.Tables["c_showCPlist"];
                myconn.Close();
                return dtInfo.Rows[0][index].ToString().Split('|');
            }
            catch (Exception ex)
            {
                if (myconn != null)
                    myconn.Close();
            }
            return null;
        }
        ///<summary>
        /// 字符转为16进制
        ///</summary>
        private string StrToHex(string mStr)
        {
            string str = "";
            if (mStr == null) return "";
            mStr = mStr.Replace(" ", "");
            if (mStr.Length <= 0) return "";
            for (int i = 0; i < mStr.Length; i++)
            {
                char numc = mStr[i];
                byte[] charBytes = new byte[2] { (byte)'0', (byte)'0' };
                charBytes[0] = ((byte)(numc >> 8));
                charBytes[1] = ((byte)(numc));
                char[] a = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
                for (int j = 0; j < 2; j++)
                {
                    str += "@";
                    char b = a[(charBytes[j] >> 4) & 0x0f];
                    char c = a[charBytes[j] & 0x0f];
                    str = str + b;
                    str = str + c;
                }
            }
            return str;
        }


        public string StrToDec_local(String mStr)
        {
            byte[] tempp = Encoding.UTF8.GetBytes(mStr);
            StringBuilder sbb = new StringBuilder();
            for (int i = 0; i < tempp.Length; i++)
            {
                sbb.Append("@" + tempp[i]);
            }
            return sbb.ToString();
        }

        /// <summary>
        /// 加密方法
        /// </summary>
        /// <param name="Source">待加密的串</param>
        /// <returns>经过加密的串</returns>
        public string Encrypto(string Source)
        {
            MemoryStream mStream = new MemoryStream();

            byte[] bIn = System.Text.Encoding.GetEncoding("UTF-8").GetBytes(Source);
            mobjCryptoService.Key = GetLegalKey();
            mobjCryptoService.IV = GetLegalIV();

            ICryptoTransform encrypto = mobjCryptoService.CreateEncryptor();
            CryptoStream cStream = new CryptoStream(mStream, encrypto, CryptoStreamMode.Write);
            cStream.Write(bIn, 0, bIn.Length);
            cStream.FlushFinalBlock();

            // MemoryStream.ToArray still works after Close, so the ciphertext can be taken after
            // the stream is closed.
            mStream.Close();

            byte[] ret = mStream.ToArray();

            return Convert.ToBase64String(ret);

        }

        /// <summary>
        /// Splits str on the literal separator belvibex and keeps the text after the last separator
        /// as the final item. For example "x" + separator + "y" yields ["x", "y"], a trailing
        /// separator adds an empty item, and a string without it yields a one-item list.
        /// </summary>
        public List<String> getActData(String str)
        {
            int int_num = 0;
            List<String> list_aa = new List<string>();
            while (int_num > -1)
            {
                int_num = str.IndexOf("belvibex");
                if (int_num > -1)
                {
                    String str2 = str.Substring(0, int_num);
                    list_aa.Add(str2);
                    str = str.Substring(int_num + "belvibex".Length, str.Length - (int_num + "belvibex".Length));
                }
                else
                {
                    if (str != null)
                    {
                        list_aa.Add(str);
                    }

                }
            }
            return list_aa;
        }
        /// <summary>
        /// 解密方法
        /// </summary>
        /// <param name="Source">待解密的串</param>
        /// <returns>经过解密的串</returns>
        public string Decrypto(string Source)
        {

            try
            {
                byte[] bIn = Convert.FromBase64String(Source);
                MemoryStream msIn = new MemoryStream(bIn, 0, bIn.Length);
                mobjCryptoService.Key = GetLegalKey();
                mobjCryptoService.IV = GetLegalIV();

                ICryptoTransform encrypto = mobjCryptoService.CreateDecryptor();

                CryptoStream cStream = new CryptoStream(msIn, encrypto, CryptoStreamMode.Read);
                StreamReader sr = new StreamReader(cStream);
                // The decrypted bytes are read back into bIn, the same array msIn was created
                // over, and the text is decoded from that array; it keeps the ciphertext's length,
                // so callers that parse it, such as getJiHuoCode, cut it at a marker first.
                cStream.Read(bIn, 0, bIn.Length);
                cStream.Close();

                String back = Encoding.UTF8.GetString(msIn.ToArray());
                return back;
            }
            catch (Exception ex)
            {

            }
            return null;
        }

        
        /// <summary>
        /// 获得密钥
        /// </summary>
        /// <returns>密钥</returns>
        public byte[] GetLegalKey()
        {
            String sTemp = Key;
            mobjCryptoService.GenerateKey();
            byte[] bytTemp = mobjCryptoService.Key;
            int KeyLength = bytTemp.Length;
            if (sTemp.Length > KeyLength)
                sTemp = sTemp.Substring(0, KeyLength);
            else if (sTemp.Length < KeyLength)
                sTemp = sTemp.PadRight(KeyLength, ' ');
            return System.Text.Encoding.GetEncoding("UTF-8").GetBytes(sTemp);
        }

        /// <summary>
        /// Same sizing as GetLegalKey but uses the IV length, which is 16 bytes for the default
        /// 128-bit block, so a 12-character string gets 4 trailing spaces.
        /// </summary>
        public byte[] GetLegalIV()
        {
            String sTemp = "YOUR_IV_HERE";
            mobjCryptoService.GenerateIV();
            byte[] bytTemp = mobjCryptoService.IV;
            int IVLength = bytTemp.Length;
            if (sTemp.Length > IVLength)
                sTemp = sTemp.Substring(0, IVLength);
            else if (sTemp.Length < IVLength)
                sTemp = sTemp.PadRight(IVLength, ' ');
            return System.Text.Encoding.GetEncoding("UTF-8").GetBytes(sTemp);
        }

        /// <summary>
        /// Same encoding as StrToHex, but StringBuilder.Replace removes the spaces from the
        /// caller's own builder, and null is returned instead of an empty string when nothing is
        /// left.
        /// </summary>
        public StringBuilder StrToHexNum(StringBuilder mStr)
        {
            sResult = new StringBuilder();
            if (mStr == null) return null;
            mStr = mStr.Replace(" ", "");
            if (mStr.Length <= 0) return null;
            for (int i = 0; i < mStr.Length; i++)
            {
                char numc = mStr[i];
                byte[] charBytes = new byte[2] { (byte)'0', (byte)'0' };
                charBytes[0] = ((byte)(numc >> 8));
                charBytes[1] = ((byte)(numc));
                char[] a = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
                for (int j = 0; j < 2; j++)
                {
                    sResult.Append("@");
                    char b = a[(charBytes[j] >> 4) & 0x0f];
                    char c = a[charBytes[j] & 0x0f];
                    sResult.Append(b);
                    sResult.Append(c);
                }
            }
            return sResult;
        }


        /// <summary>
        /// POSTs num as a UTF-8 body and returns the whole reply, read in 256-character chunks.
        /// Returns null on any failure, including an HTTP error status, which GetResponse raises as
        /// an exception.
        /// </summary>
        public String WriteStream(String url, String num)
        {
            try
            {

                byte[] myurl = Encoding.UTF8.GetBytes(num);
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = 30000; //30秒超时
                request.Method = "POST"; request.ContentType = "text/xml";
                // This second assignment overrides the 30-second value above, so the request times
                // out after 20 seconds.
                request.ContentLength = myurl.Length; request.Timeout = 20000;
                Stream writer = request.GetRequestStream();

                writer.Write(myurl, 0, myurl.Length);
                writer.Close();
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream responseStream = response.GetResponseStream();
                Encoding dyType = Encoding.UTF8;
                StreamReader readers = new StreamReader(responseStream, dyType);
                Char[] cs = new Char[256];
                int jieshou;
                StringBuilder builder = new StringBuilder("");
                jieshou = readers.Read(cs, 0, 256);
                while (jieshou > 0)
                {
                    string aa = new string(cs, 0, jieshou);
                    builder.Append(aa);
                    jieshou = readers.Read(cs, 0, 256);
                }
                response.Close();
                readers.Close();
                return builder.ToString();
            }
            catch (Exception ex)
            {
                return null; ;
            }
        }

        /// <summary>
        /// Reads only the first line of listuser.dll in the application folder and decrypts it. It
        /// keeps the text before the marker midatia, splits that with getActData and returns the
        /// fourth field trimmed. Returns null when the file is empty or any step fails, such as a
        /// missing marker or fewer than four fields.
        /// </summary>
        private String getJiHuoCode()
        {
            FileStream myFileStreamMyFile = null;
            StreamReader t1MyReader = null;
            String key = null;
            try
            {
                // OpenOrCreate leaves an empty file behind when none exists, and the loop then
                // ends at once with key still null.
                myFileStreamMyFile = new FileStream(Application.StartupPath + "\\listuser.dll", FileMode.OpenOrCreate);
                t1MyReader = new StreamReader((Stream)myFileStreamMyFile);
                String aa = "";
                while (aa != null)
                {
                    aa = t1MyReader.ReadLine();
                    if (aa != null)
                    {
                        aa = Decrypto(aa.Trim());
                        int ss = aa.IndexOf("midatia");
                        aa = aa.Substring(0, ss);
                        List<String> ss1 = getActData(aa);
                        String[] ss2 = ss1.ToArray();
                        key = ss2[3].Trim();
                        break;
                    }
                }
                t1MyReader.Close();
                myFileStreamMyFile.Close();
                return key;
            }
            catch (Exception)
            {
                if (t1MyReader != null)
                    t1MyReader.Close();
                if (myFileStreamMyFile != null)
                    myFileStreamMyFile.Close();
            }
            return null;
        }


        /// <summary>
        /// POSTs the code from getJiHuoCode, or an empty body when there is none, and returns the
        /// reply; unlike the other overload it returns "" on failure.
        /// </summary>
        public String WriteStream(String url)
        {
            try
            {
                 String jihuocode = getJiHuoCode();
                jihuocode=jihuocode==null?"":jihuocode;
                byte[] myurl = Encoding.UTF8.GetBytes(jihuocode);
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = 30000; //30秒超时
                request.Method = "POST"; request.ContentType = "text/xml";
                request.ContentLength = myurl.Length; request.Timeout = 20000;
                Stream writer = request.GetRequestStream();

                writer.Write(myurl, 0, myurl.Length);
                writer.Close();
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream responseStream = response.GetResponseStream();
                Encoding dyType = Encoding.UTF8;
                StreamReader readers = new StreamReader(responseStream, dyType);
                Char[] cs = new Char[256];
                int jieshou;
                StringBuilder builder = new StringBuilder("");
                jieshou = readers.Read(cs, 0, 256);
                while (jieshou > 0)
                {
                    string aa = new string(cs, 0, jieshou);
                    builder.Append(aa);
                    jieshou = readers.Read(cs, 0, 256);
                }
                response.Close();
                readers.Close();
                return builder.ToString();
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        protected internal List<String> DaoRuSMS(String files, int pageSize, Int32 page)
        {
            FileStream myFileStreamMyFile = null;
            List<String> aa = new List<String>();
            CURR = 0;
            StreamReader t1MyReader = null;
            String records = "";
            try
            {
                myFileStreamMyFile = new FileStream(Application.StartupPath + "/data/list/sms_" + files + ".list", FileMode.Open);
                t1MyReader = new StreamReader(myFileStreamMyFile);
                t1MyReader.BaseStream.Seek(0, SeekOrigin.Begin);
                int cc = 0;
                while (records != null) //循环读取记录
                {
                    records = t1MyReader.ReadLine();
                    // CURR indexes the current line, and cc stops collection once the page is
                    // full.
                    if (records != null && CURR >=pageSize*page &&cc<pageSize)
                    {
                        aa.Add(records);
                        cc++;
                    }
                    else
                    {
                    }
                    // Also runs on the final null read, so CURR ends at the line count plus one.
                    CURR++;
                }
                t1MyReader.Close();
                t1MyReader.Dispose();
                myFileStreamMyFile.Close();
                myFileStreamMyFile.Dispose();
            }
            catch (Exception)
            {
                if (t1MyReader != null)
                {
                    t1MyReader.Close();
                    t1MyReader.Dispose();
                }
                if (myFileStreamMyFile != null)
                {
                    myFileStreamMyFile.Close();
                    myFileStreamMyFile.Dispose();
                }
            }
            return aa;
        }
        /// <summary>
        /// Writes data as the first line of sms_&lt;files&gt;.list. When isfile is true the
        /// previous contents follow it, trimmed, so a file holding "b" and "c" becomes "a", "b",
        /// "c" after writing "a". With isfile false the file is replaced.
        /// </summary>
        protected internal void WriterSMS(String data,String files,Boolean isfile)
        {
            String oldText = null;
            FileStream myFileStreamMyFile = null;
            StreamWriter t1MyWriter = null;
            try
            {
                oldText = "";
                if (isfile)
                {
                    try
                    {
                        // A missing file is not an error here; oldText simply stays empty.
                        String aa = File.ReadAllText(Application.StartupPath + "/data/list/sms_" + files + ".list").Trim();
                        oldText = aa == null ? "" : aa;
                    }
                    catch (Exception ex)
                    {
                    }
                }
                // FileMode.Create truncates the file, which is why the old text has to be read
                // first.
                myFileStreamMyFile = new FileStream(Application.StartupPath + "/data/list/sms_" + files + ".list", FileMode.Create);
                t1MyWriter = new StreamWriter(myFileStreamMyFile);
                t1MyWriter.BaseStream.Seek(0, SeekOrigin.Begin);
                t1MyWriter.WriteLine(data);
                if (!oldText.Equals("") && !oldText.Equals(null)) 
                t1MyWriter.WriteLine(oldText);
                t1MyWriter.Close();
                t1MyWriter.Dispose();
                myFileStreamMyFile.Close();
                myFileStreamMyFile.Dispose();
            }
            catch (Exception)
            {
                if (t1MyWriter != null)
                {
                    t1MyWriter.Close();
                    t1MyWriter.Dispose();
                }
                if (myFileStreamMyFile != null)
                {
                    myFileStreamMyFile.Close();
                    myFileStreamMyFile.Dispose();
                }
            }
        }

        /// <summary>
        /// Replaces sms_&lt;files&gt;.list with one line per list item; an empty list leaves an
        /// empty file, and errors are swallowed.
        /// </summary>
        protected internal void WriterSMS(List<String> data,String files)
        {
            FileStream myFileStreamMyFile = null;
            StreamWriter t1MyWriter = null;
            try
            {
                // Deleting first matters because OpenOrCreate does not truncate, so shorter new
                // content would leave the end of the old file in place.
                File.Delete(Application.StartupPath + "/data/list/sms_" + files + ".list");
            }
            catch (Exception)
            {
            }
            try
            {
                myFileStreamMyFile = new FileStream(Application.StartupPath + "/data/list/sms_" + files + ".list", FileMode.OpenOrCreate);
                t1MyWriter = new StreamWriter(myFileStreamMyFile);
                t1MyWriter.BaseStream.Seek(0, SeekOrigin.Begin);
                for (Int32 i = 0; i < data.Count; i++)
                {
                    t1MyWriter.WriteLine(data.ElementAt(i));
                }
               
                t1MyWriter.Close();
                t1MyWriter.Dispose();
                myFileStreamMyFile.Close();
                myFileStreamMyFile.Dispose();
            }
            catch (Exception)
            {
                if (t1MyWriter != null)
                {
                    t1MyWriter.Close();
                    t1MyWriter.Dispose();
                }
                if (myFileStreamMyFile != null)
                {
                    myFileStreamMyFile.Close();
                    myFileStreamMyFile.Dispose();
                }
            }
        }
        /// <summary>
        /// Keeps only the records in sms_text.list whose decrypted text starts, before the first
        /// '&amp;', with a date later than now minus days, and writes them back still encrypted.
        /// With days 30, a record dated 40 days ago is dropped. Any unreadable line, undecryptable
        /// record or bad date aborts without rewriting the file, and the result is always "".
        /// </summary>
        protected internal String DelSMSJiLu(int days)
        {
            DateTime Datetime = DateTime.Now.AddDays(-days);
                FileStream myFileStreamMyFile = null;
                List<String> aa = new List<String>();
                StreamReader t1MyReader = null;
                String records = "";
                try
                {
                    myFileStreamMyFile = new FileStream(Application.StartupPath + "/data/list/sms_" + TEXTDATA + ".list", FileMode.Open);
                    t1MyReader = new StreamReader(myFileStreamMyFile);
                    t1MyReader.BaseStream.Seek(0, SeekOrigin.Begin);

                    while (records != null) //循环读取记录
                    {
                        records = t1MyReader.ReadLine();
                        if (records != null)
                        {
                            String ss = Decrypto(records);
                            String[] ss1 = ss.Split('&');
                            DateTime dateTime1 = Convert.ToDateTime(ss1[0]);
                            if (dateTime1 > Datetime)
                            {
                                aa.Add(records);

                            }
                        }
                    }
                    t1MyReader.Close();
                    t1MyReader.Dispose();
                    myFileStreamMyFile.Close();
                    myFileStreamMyFile.Dispose();
                }
                catch (Exception)
                {
                    if (t1MyReader != null)
                    {
                        t1MyReader.Close();
                        t1MyReader.Dispose();
                    }
                    if (myFileStreamMyFile != null)
                    {
                        myFileStreamMyFile.Close();
                        myFileStreamMyFile.Dispose();
                    }
                    return "";
                }
                // Reached only when every line was read and parsed.
                WriterSMS(aa, TEXTDATA);
                return "";
        }

        /// <summary>
        /// Returns "1" when the reply's first '|' field is "201", otherwise the reply's second
        /// field as the error message. A fixed Chinese message is returned instead for an empty
        /// tel, a null reply or any exception.
        /// </summary>
        public String SendSMS(String text, StringBuilder tel, String zhanghao, String mima)
        {
            if (tel.Length <= 0)
            {
                return "手机号格式错误！";
            }
            try
            { 
                            // Text, account and password go hex-encoded into the query string with
                            // their spaces removed, and the numbers go as the POST body; tel
                            // itself loses its spaces through StrToHexNum.
                            String text1 = StrToHex(text);
                            String zhanghao1 = StrToHex(zhanghao);
                            String mima1 = StrToHex(mima);
                            StringBuilder telc = StrToHexNum(tel);
                String bb = WriteStream(SMSForm.url + "/SendSMSMessage.jsp?text=" + text1 + "&zhanghao=" + zhanghao1 + "&pw=" + mima1, telc.ToString());
                if (bb == null) { 
                    return "网络异常，数据无法获取！";
                }
                bb = bb.Trim();
                string[] du = bb.Split('|');
                if (du[0] == "201")
                {
                    return "1";
                }
                // A reply without '|' makes this index fail, and the catch below then returns the
                // network failure message; the same happens when tel holds only spaces, because
                // telc is then null.
                return du[1];
            }
            catch (Exception ww)
            {
                return "失败，网络异常!";
            }
        }
    }
}
