// Stand-in for the cloud-drive service that CommonWindow's dialogs talk to (SMS code, sign-in and
// sign-out, folder listing, upload and download, share links, disk space, update description).
// It listens on http://127.0.0.1:<port>/, and for the sign-in on https:// at the same port with the
// certificate CloudDrive.pfx beside this program, and keeps the drive as real folders and files under
// <driveDir>. Sign-in checks accounts.txt beside this program ("account password" lines); SMS codes
// are printed on the console instead of being sent.
// Usage: CloudDrive.exe <port> <driveDir> [updateFile]   (updateFile defaults to update.xml beside it)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml;

namespace CloudDriveStandIn
{
    class Reply
    {
        public int Status = 200;
        public string Code = "0";
        public string Type = "text/xml;charset=utf-8";
        public byte[] Body;
    }

    static class Program
    {
        const string ROOT = "00019700101000000001";
        const long QUOTA = 1024L * 1024 * 1024;
        static readonly object s_lock = new object();
        static readonly Random s_random = new Random();
        static readonly Encoding s_utf8 = new UTF8Encoding(false);
        static string s_base;
        static string s_drive;
        static string s_updateFile;
        static X509Certificate2 s_certificate;
        static int s_tlsPort;
        // token -> account; account -> {code, issued ticks}; account + day -> codes sent
        static readonly Dictionary<string, string> s_tokens = new Dictionary<string, string>();
        static readonly Dictionary<string, string[]> s_codes = new Dictionary<string, string[]>();
        static readonly Dictionary<string, int> s_codeCounts = new Dictionary<string, int>();
        // upload task -> {folder, name, size}; download key -> contentID; link -> contentID
        static readonly Dictionary<string, string[]> s_tasks = new Dictionary<string, string[]>();
        static readonly Dictionary<string, string> s_keys = new Dictionary<string, string>();
        static readonly Dictionary<string, string> s_links = new Dictionary<string, string>();

        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: CloudDrive.exe <port> <driveDir> [updateFile]");
                return 1;
            }
            string here = AppDomain.CurrentDomain.BaseDirectory;
            s_base = "http://127.0.0.1:" + int.Parse(args[0]);
            s_drive = Path.GetFullPath(args[1]).TrimEnd(Path.DirectorySeparatorChar);
            s_updateFile = args.Length > 2 ? Path.GetFullPath(args[2]) : Path.Combine(here, "update.xml");
            Directory.CreateDirectory(s_drive);

            s_certificate = new X509Certificate2(Path.Combine(here, "CloudDrive.pfx"), "");

            // The port takes plain http and TLS alike; Relay passes each connection on to the listener,
            // plain ones to its first port and TLS ones, unwrapped, to its second.
            HttpListener listener = new HttpListener();
            int plainPort = FreePort();
            listener.Prefixes.Add("http://127.0.0.1:" + plainPort + "/");
            listener.Start();
            s_tlsPort = FreePort();
            listener.Prefixes.Add("http://127.0.0.1:" + s_tlsPort + "/");
            TcpListener front = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            front.Start();
            new Thread(delegate ()
            {
                while (true)
                {
                    Socket socket = front.AcceptSocket();
                    ThreadPool.QueueUserWorkItem(delegate
                    {
                        try
                        {
                            Relay(socket, plainPort);
                        }
                        catch (Exception)
                        {
                            socket.Close();
                        }
                    });
                }
            }) { IsBackground = true }.Start();
            Console.WriteLine("cloud drive stand-in on " + s_base + ", drive " + s_drive);
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                // Each request gets its own thread so a slow client holds up nobody else.
                ThreadPool.QueueUserWorkItem(delegate { Serve(ctx); });
            }
        }

        static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        // A TLS connection starts with a handshake record (0x16).
        static void Relay(Socket socket, int plainPort)
        {
            byte[] first = new byte[1];
            socket.Receive(first, SocketFlags.Peek);
            Stream outer = new NetworkStream(socket, true);
            int port = plainPort;
            if (first[0] == 0x16)
            {
                SslStream ssl = new SslStream(outer);
                ssl.AuthenticateAsServer(s_certificate);
                outer = ssl;
                port = s_tlsPort;
            }
            Stream inner = new TcpClient("127.0.0.1", port).GetStream();
            outer.CopyToAsync(inner).ContinueWith(t => inner.Close());
            inner.CopyToAsync(outer).ContinueWith(t => outer.Close());
        }

        static void Serve(HttpListenerContext ctx)
        {
            Reply reply = new Reply();
            try
            {
                MemoryStream body = new MemoryStream();
                ctx.Request.InputStream.CopyTo(body);
                lock (s_lock)
                {
                    reply = Dispatch(ctx.Request, body.ToArray());
                }
            }
            catch (Exception e)
            {
                reply = new Reply { Status = 500, Code = e.GetType().Name + ": " + e.Message };
            }
            try
            {
                ctx.Response.StatusCode = reply.Status;
                if (reply.Body != null)
                {
                    ctx.Response.ContentType = reply.Type;
                    ctx.Response.ContentLength64 = reply.Body.Length;
                    ctx.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                }
                ctx.Response.Close();
            }
            catch (Exception)
            {
            }
            Console.WriteLine(ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath + " " + reply.Code + (ctx.Request.LocalEndPoint.Port == s_tlsPort ? " over TLS" : ""));
        }

        static Reply Dispatch(HttpListenerRequest req, byte[] body)
        {
            string path = req.Url.AbsolutePath;
            string id = path.Substring(path.LastIndexOf('/') + 1);
            if (path == "/update/latest.xml")
            {
                return File.Exists(s_updateFile) ? Bytes(File.ReadAllBytes(s_updateFile), "text/xml") : NotFound();
            }
            if (path.StartsWith("/download/"))
            {
                string key = req.QueryString["key"];
                return key != null && s_keys.ContainsKey(key) && s_keys[key] == id ? FileBytes(id) : NotFound();
            }
            if (path.StartsWith("/link/"))
            {
                return s_links.ContainsKey(id) ? FileBytes(s_links[id]) : NotFound();
            }
            if (req.HttpMethod != "POST")
            {
                return NotFound();
            }
            if (path.StartsWith("/upload/"))
            {
                return Upload(req, id, body);
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(s_utf8.GetString(body));
            switch (path)
            {
                case "/sso/dyncpasswd":
                    return SmsCode(Get(doc, "account"));
                case "/sso/login":
                    return Login(doc);
                case "/sso/logout":
                    s_tokens.Remove(Get(doc, "token"));
                    return Xml("<root><return>0</return><desc/></root>", "0");
            }
            string root = path == "/devapp/IOutLink" ? doc.DocumentElement.Name + "Rsp" : path == "/devapp/IDiskInfo" ? "getDiskInfo" : "result";
            if (!Authorized(req))
            {
                return Xml("<" + root + " resultCode=\"200000401\"/>", "200000401");
            }
            switch (path)
            {
                case "/devapp/ICatalog":
                    return Listing(doc);
                case "/devapp/IUploadAndDownload":
                    return doc.DocumentElement.Name == "downloadRequest" ? DownloadAddress(doc) : UploadRequest(doc);
                case "/devapp/IOutLink":
                    return doc.DocumentElement.Name == "getOutLink" ? ShareLink(doc) : WithdrawLink(doc);
                case "/devapp/IDiskInfo":
                    return DiskInfo(Get(doc, "MSISDN"));
            }
            return NotFound();
        }

        static Reply SmsCode(string account)
        {
            string day = account + DateTime.Now.ToString("yyyyMMdd");
            int sent;
            s_codeCounts.TryGetValue(day, out sent);
            if (sent >= 5)
            {
                return Xml("<root><return>200059508</return></root>", "200059508");
            }
            s_codeCounts[day] = sent + 1;
            string code = s_random.Next(0, 1000000).ToString("D6");
            s_codes[account] = new string[] { code, DateTime.Now.Ticks.ToString() };
            Console.WriteLine("SMS code for " + account + ": " + code);
            return Xml("<root><return>0</return><mode>0</mode></root>", "0");
        }

        static Reply Login(XmlDocument doc)
        {
            string account = Get(doc, "msisdn");
            string k;
            if (Get(doc, "pintype") == "9")
            {
                k = Get(doc, "secinfo");
                string password = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "accounts.txt"))
                    .Select(l => l.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                    .Where(p => p.Length == 2 && p[0] == account).Select(p => p[1]).FirstOrDefault();
                if (password == null || !k.Equals(Hex(SHA1.Create(), "fetion.com.cn:" + password), StringComparison.OrdinalIgnoreCase))
                {
                    return Xml("<root><return>200050401</return></root>", "200050401");
                }
            }
            else if (Get(doc, "pintype") == "5")
            {
                string code = Get(doc, "dycpwd");
                string[] sent;
                if (!s_codes.TryGetValue(account, out sent) || sent[0] != code)
                {
                    return Xml("<root><return>9441</return></root>", "9441");
                }
                if (DateTime.Now.Ticks - long.Parse(sent[1]) > TimeSpan.FromMinutes(3).Ticks)
                {
                    return Xml("<root><return>9442</return></root>", "9442");
                }
                s_codes.Remove(account);
                k = Hex(MD5.Create(), code);
            }
            else
            {
                return Xml("<root><return>200050401</return></root>", "200050401");
            }

            string token = Guid.NewGuid().ToString("N");
            s_tokens[token] = account;
            string plain = "<root><return>0</return><account>" + SecurityElement.Escape(account) + "</account><token>" + token
                + "</token><loginid>" + Guid.NewGuid().ToString("N") + "</loginid><userExtInfo><passID>" + SecurityElement.Escape(account)
                + "</passID></userExtInfo><rifurl>" + s_base + "</rifurl></root>";
            // Key and cipher as FormLogin.XmlReaderLogin and Rijndael.Decrypt read them: AES-128 CBC,
            // PKCS7, key = IV = the first 16 chars of UPPER(MD5(UPPER(k) + salt)).
            string key = Hex(MD5.Create(), k.ToUpper() + "YOUR_RESPONSE_KEY_SALT").ToUpper().Substring(0, 16);
            RijndaelManaged aes = new RijndaelManaged { Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7 };
            byte[] keyBytes = Encoding.ASCII.GetBytes(key);
            byte[] data = s_utf8.GetBytes(plain);
            byte[] cipher = aes.CreateEncryptor(keyBytes, keyBytes).TransformFinalBlock(data, 0, data.Length);
            return Xml(Convert.ToBase64String(cipher), "0 (signed in " + account + ")");
        }

        static bool Authorized(HttpListenerRequest req)
        {
            try
            {
                string auth = req.Headers["Authorization"];
                string pair = s_utf8.GetString(Convert.FromBase64String(auth.Substring("Basic ".Length)));
                int colon = pair.LastIndexOf(':');
                string token = pair.Substring(colon + 1);
                return s_tokens.ContainsKey(token) && s_tokens[token] == pair.Substring(0, colon);
            }
            catch (Exception)
            {
                return false;
            }
        }

        static Reply Listing(XmlDocument doc)
        {
            string folder = FolderOf(Get(doc, "catalogID"));
            if (folder == null)
            {
                return Xml("<result resultCode=\"9101\"/>", "9101");
            }
            List<string> entries = Directory.GetDirectories(folder).OrderBy(d => d, StringComparer.OrdinalIgnoreCase).ToList();
            if (Get(doc, "filterType") != "1")
            {
                entries.AddRange(Directory.GetFiles(folder).OrderBy(f => f, StringComparer.OrdinalIgnoreCase));
            }
            int start, end;
            if (!int.TryParse(Get(doc, "startNumber"), out start) || start < 1)
            {
                start = 1;
            }
            if (!int.TryParse(Get(doc, "endNumber"), out end) || end > entries.Count)
            {
                end = entries.Count;
            }
            StringBuilder catalogs = new StringBuilder();
            StringBuilder contents = new StringBuilder();
            int catalogCount = 0, contentCount = 0;
            for (int i = start - 1; i < end; i++)
            {
                string e = entries[i];
                string name = SecurityElement.Escape(Path.GetFileName(e));
                if (Directory.Exists(e))
                {
                    catalogCount++;
                    catalogs.Append("<catalogInfo><catalogID>" + IdOf(e) + "</catalogID><catalogName>" + name + "</catalogName><updateTime>"
                        + Directory.GetLastWriteTime(e).ToString("yyyyMMddHHmmss") + "</updateTime></catalogInfo>");
                }
                else
                {
                    contentCount++;
                    FileInfo info = new FileInfo(e);
                    contents.Append("<contentInfo><contentID>" + IdOf(e) + "</contentID><contentName>" + name + "</contentName><contentSuffix>"
                        + SecurityElement.Escape(info.Extension.TrimStart('.')) + "</contentSuffix><contentSize>" + info.Length
                        + "</contentSize><updateTime>" + info.LastWriteTime.ToString("yyyyMMddHHmmss") + "</updateTime></contentInfo>");
                }
            }
            return Xml("<result resultCode=\"0\"><getDiskResult><nodeCount>" + entries.Count + "</nodeCount><catalogList length=\""
                + catalogCount + "\">" + catalogs + "</catalogList><contentList length=\"" + contentCount + "\">" + contents
                + "</contentList></getDiskResult></result>", "0");
        }

        static Reply UploadRequest(XmlDocument doc)
        {
            long size;
            if (!long.TryParse(Get(doc, "contentSize"), out size) || size <= 0)
            {
                return Xml("<result resultCode=\"200000400\"/>", "200000400");
            }
            string folder = FolderOf(Get(doc, "parentCatalogID"));
            if (folder == null)
            {
                return Xml("<result resultCode=\"9404\"/>", "9404");
            }
            string name = Path.GetFileName(Get(doc, "contentName"));
            string digest = Get(doc, "digest");
            string same = Directory.GetFiles(folder).FirstOrDefault(f => Hex(MD5.Create(), File.ReadAllBytes(f)).Equals(digest, StringComparison.OrdinalIgnoreCase));
            string taskID = "", url = "", contentID;
            if (same != null)
            {
                contentID = IdOf(same);
            }
            else
            {
                taskID = Guid.NewGuid().ToString("N");
                url = s_base + "/upload/" + taskID;
                s_tasks[taskID] = new string[] { folder, name, size.ToString() };
                contentID = IdOf(Path.Combine(folder, name));
            }
            return Xml("<result resultCode=\"0\"><uploadResult><uploadTaskID>" + taskID + "</uploadTaskID><redirectionUrl>" + url
                + "</redirectionUrl><newContentIDList><newContentID><contentID>" + contentID + "</contentID><isNeedUpload>"
                + (same == null ? "1" : "0") + "</isNeedUpload></newContentID></newContentIDList></uploadResult></result>", "0");
        }

        static Reply Upload(HttpListenerRequest req, string taskID, byte[] body)
        {
            // FormUpload puts the name's UTF-8 bytes into Content-Type one Latin-1 char per byte.
            string type = req.Headers["Content-Type"] ?? "";
            int at = type.IndexOf("name=");
            string sentName = at < 0 ? "" : s_utf8.GetString(Encoding.GetEncoding("ISO-8859-1").GetBytes(type.Substring(at + 5)));
            string code = "0";
            string[] task;
            if (!Authorized(req))
            {
                code = "200000401";
            }
            else if (!s_tasks.TryGetValue(taskID, out task) || body.Length.ToString() != task[2])
            {
                code = "200000400";
            }
            else
            {
                File.WriteAllBytes(Path.Combine(task[0], task[1]), body);
                s_tasks.Remove(taskID);
            }
            return Xml("<result><resultCode>" + code + "</resultCode></result>", code + " (" + sentName + ", " + body.Length + " bytes)");
        }

        static Reply DownloadAddress(XmlDocument doc)
        {
            string contentID = Get(doc, "contentID");
            if (FileOf(contentID) == null)
            {
                return Xml("<result resultCode=\"9438\"/>", "9438");
            }
            string key = Guid.NewGuid().ToString("N");
            s_keys[key] = contentID;
            return Xml("<result resultCode=\"0\"><String>" + s_base + "/download/" + contentID + "?key=" + key + "</String></result>", "0");
        }

        static Reply ShareLink(XmlDocument doc)
        {
            string contentID = Get(doc, "item");
            if (FileOf(contentID) == null)
            {
                return Xml("<getOutLinkRsp resultCode=\"9438\"/>", "9438");
            }
            string linkID = Guid.NewGuid().ToString("N").Substring(0, 12);
            s_links[linkID] = contentID;
            return Xml("<getOutLinkRsp resultCode=\"0\"><linkID>" + linkID + "</linkID><linkUrl>" + s_base + "/link/" + linkID
                + "</linkUrl></getOutLinkRsp>", "0");
        }

        static Reply WithdrawLink(XmlDocument doc)
        {
            foreach (XmlNode item in doc.GetElementsByTagName("item"))
            {
                if (!s_links.Remove(item.InnerText))
                {
                    return Xml("<delOutLinkRsp resultCode=\"9438\"/>", "9438");
                }
            }
            return Xml("<delOutLinkRsp resultCode=\"0\"/>", "0");
        }

        static Reply DiskInfo(string msisdn)
        {
            long used = Directory.GetFiles(s_drive, "*", SearchOption.AllDirectories).Sum(f => new FileInfo(f).Length);
            return Xml(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "<getDiskInfo resultCode=\"0\"><MSISDN>{0}</MSISDN><diskSize>{1:0.00}M</diskSize><freeDiskSize>{2:0.00}M</freeDiskSize></getDiskInfo>",
                SecurityElement.Escape(msisdn), QUOTA / 1048576.0, (QUOTA - used) / 1048576.0), "0");
        }

        // IDs: the root is ROOT, every other entry the upper-case hex of the UTF-8 bytes of its path
        // below the drive folder, with '/' between the parts.
        static string IdOf(string fullPath)
        {
            string rel = fullPath.Substring(s_drive.Length + 1).Replace(Path.DirectorySeparatorChar, '/');
            return BitConverter.ToString(s_utf8.GetBytes(rel)).Replace("-", "");
        }

        static string PathOf(string id)
        {
            if (id == ROOT)
            {
                return s_drive;
            }
            try
            {
                byte[] bytes = Enumerable.Range(0, id.Length / 2).Select(i => Convert.ToByte(id.Substring(i * 2, 2), 16)).ToArray();
                string rel = s_utf8.GetString(bytes);
                if (id.Length % 2 != 0 || rel.Split('/').Any(p => p == "" || p == "." || p == ".."))
                {
                    return null;
                }
                return Path.Combine(s_drive, rel.Replace('/', Path.DirectorySeparatorChar));
            }
            catch (Exception)
            {
                return null;
            }
        }

        static string FolderOf(string id)
        {
            string path = PathOf(id);
            return path != null && Directory.Exists(path) ? path : null;
        }

        static string FileOf(string id)
        {
            string path = PathOf(id);
            return path != null && File.Exists(path) ? path : null;
        }

        static Reply FileBytes(string contentID)
        {
            string path = FileOf(contentID);
            return path == null ? NotFound() : Bytes(File.ReadAllBytes(path), "application/octet-stream");
        }

        static string Get(XmlDocument doc, string tag)
        {
            XmlNodeList nodes = doc.GetElementsByTagName(tag);
            return nodes.Count > 0 ? nodes[0].InnerText : "";
        }

        static string Hex(HashAlgorithm hash, string text)
        {
            return Hex(hash, s_utf8.GetBytes(text));
        }

        static string Hex(HashAlgorithm hash, byte[] data)
        {
            return BitConverter.ToString(hash.ComputeHash(data)).Replace("-", "");
        }

        static Reply Xml(string xml, string code)
        {
            return new Reply { Code = code, Body = s_utf8.GetBytes(xml) };
        }

        static Reply Bytes(byte[] data, string type)
        {
            return new Reply { Code = "200 (" + data.Length + " bytes)", Type = type, Body = data };
        }

        static Reply NotFound()
        {
            return new Reply { Status = 404, Code = "404" };
        }
    }
}
