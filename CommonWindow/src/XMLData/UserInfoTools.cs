/*
 * Persists per-user state as one XML-serialized UserInfo in a file under the local application
 * data folder: credentials, session token, server address, folder and update preferences, and an
 * operation history. readFile deserializes the whole file. Every setter rereads it, starts a fresh
 * UserInfo with autoupdate "true" when none can be read, changes its own fields, serializes the
 * whole object again and overwrites the file. protectPass and unprotectPass convert a password to
 * and from a DPAPI-protected Base64 string.
 */
using System;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace CommonWindow.XMLData
{
    /// <summary>
    /// XmlSerializer maps each public field to an element of the same name, so renaming a field
    /// changes the file format. Elements the class no longer has are skipped on read, and fields
    /// absent from the file stay null.
    /// </summary>
    [XmlRoot(Namespace="",IsNullable=false)]
    public class UserInfo
    {
        public UserInfoDetail info;
        /// <summary>
        /// None of the setters change his. It survives their rewrites only because each one reads
        /// the file and writes the same object back.
        /// </summary>
        public history his;
    }
    public class history
    {
        public string fullpath;
        public string  contentID;
        public string  entryShareCatalogID;
        public string operation;
        public string fileVersion;
    }

    /// <summary>
    /// Every field is a string. Boolean settings are stored with bool.ToString(), giving "True" or
    /// "False", except the default autoupdate value "true", which is written when a fresh file is
    /// created.
    /// </summary>
    public class UserInfoDetail
    {
        public string user;
        public string pass;
        public string token;
        public string loginId;
        public string tabName;
        public string folderPath;
        public string enableFolderPath;
        public string oseAddr;
        public string autoupdate;
        public string forceupdatenowver;
        public string forceupdatesubver;
        public string isUnifyAccount;
    }



    public class UserInfoTools
    {
        /// <summary>
        /// The file path is m_path + m_appfolder + m_appfile; the leading backslashes in the last
        /// two supply the separators.
        /// </summary>
        static string m_path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        static string m_appfolder ="\\rensaRa";
        static string m_appfile = "\\UserInfo.data";

        /// <summary>
        /// Returns null when the file is missing (ReadAllText throws and the catch writes the
        /// message to the console), when it does not deserialize, or when it has no info element.
        /// It creates the app folder if absent, even though it only reads.
        /// </summary>
        static public UserInfo readFile()
        {
            try
            {
                string userfolderpath = m_path + m_appfolder; 
                if (!Directory.Exists(userfolderpath))
                {
                    Directory.CreateDirectory(userfolderpath);
                }

                string filepath = userfolderpath + m_appfile;
                string text = File.ReadAllText(filepath);
                UserInfo userinfo = UserInfoObject(text);
                // Every caller reads info, so a file without it counts as no file.
                if (userinfo != null && userinfo.info != null)
                {
                    return userinfo;
                }
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
            }
            return null;
        }

        /// <summary>
        /// Every setter runs the same cycle and returns 0. Unlike writeFile, the setters have no
        /// try/catch, so IO and access errors propagate to the caller. If the existing file can't
        /// be read, it is replaced by a new one holding only this value and autoupdate "true".
        /// </summary>
        static public int setIsUnifyAccount(bool bIs)
        {
            UserInfo userinfo = readFile();
            if (null == userinfo)
            {
                userinfo = new UserInfo();
                userinfo.info = new UserInfoDetail();
                userinfo.info.autoupdate = "true";
            }
            userinfo.info.isUnifyAccount = bIs.ToString();
            string userfolderpath = m_path + m_appfolder;
            if (!Directory.Exists(userfolderpath))
            {
                Directory.CreateDirectory(userfolderpath);
            }

            string filepath = userfolderpath + m_appfile;
            string content = UserInfoXml(userinfo);
            File.WriteAllText(filepath, content);
            return 0;
        }


        /// <summary>
        /// Stores "True" or "False"; configShow compares the stored value against "True"
        /// case-sensitively.
        /// </summary>
        static public int setEnabelFolderPath(bool bEnable)
        {
            UserInfo userinfo = readFile();
            if (null == userinfo)
            {
                userinfo = new UserInfo();
                userinfo.info = new UserInfoDetail();
                userinfo.info.autoupdate = "true";
            }
            userinfo.info.enableFolderPath = bEnable.ToString();
            string userfolderpath = m_path + m_appfolder;
            if (!Directory.Exists(userfolderpath))
            {
                Directory.CreateDirectory(userfolderpath);
            }

            string filepath = userfolderpath + m_appfile;
            string content = UserInfoXml(userinfo);
            File.WriteAllText(filepath, content);
            return 0;
        }

        /// <summary>
        /// CommonURLs adds no scheme before this value, so whatever is stored here becomes the
        /// start of those service URLs.
        /// </summary>
        static public int setOSEAddr(string oseAddr)
        {
            UserInfo userinfo = readFile();
            if (null == userinfo)
            {
                userinfo = new UserInfo();
                userinfo.info = new UserInfoDetail();
                userinfo.info.autoupdate = "true";
            }
            userinfo.info.oseAddr = oseAddr;
            string userfolderpath = m_path + m_appfolder;
            if (!Directory.Exists(userfolderpath))
            {
                Directory.CreateDirectory(userfolderpath);
            }

            string filepath = userfolderpath + m_appfile;
            string content = UserInfoXml(userinfo);
            File.WriteAllText(filepath, content);
            return 0;
        }

        static public int setAutoUpdate(bool bEnable)
        {
            UserInfo userinfo = readFile();
            if (null == userinfo)
            {
                userinfo = new UserInfo();
                userinfo.info = new UserInfoDetail();
                userinfo.info.autoupdate = "true";
            }
            userinfo.info.autoupdate = bEnable.ToString();
            string userfolderpath = m_path + m_appfolder;
            if (!Directory.Exists(userfolderpath))
            {
                Directory.CreateDirectory(userfolderpath);
            }

            string filepath = userfolderpath + m_appfile;
            string content = UserInfoXml(userinfo);
            File.WriteAllText(filepath, content);
            return 0;
        }

        static public int setFolderPath(string folderPath)
        {
            UserInfo userinfo = readFile();
            if (null == userinfo)
            {
                userinfo = new UserInfo();
                userinfo.info = new UserInfoDetail();
                userinfo.info.autoupdate = "true";
            }
            userinfo.info.folderPath = folderPath;
            string userfolderpath = m_path + m_appfolder;
            if (!Directory.Exists(userfolderpath))
            {
                Directory.CreateDirectory(userfolderpath);
            }

            string filepath = userfolderpath + m_appfile;
            string content = UserInfoXml(userinfo);
            File.WriteAllText(filepath, content);
            return 0;
        }


        /// <summary>
        /// checkForceUpdate compares only forceupdatenowver against the installed NowVersion.
        /// </summary>
        static public int setForceUpdate(string nowver, string subver)
        {
            UserInfo userinfo = readFile();
            if (null == userinfo)
            {
                userinfo = new UserInfo();
                userinfo.info = new UserInfoDetail();
                userinfo.info.autoupdate = "true";
            }
            userinfo.info.forceupdatenowver = nowver;
            userinfo.info.forceupdatesubver = subver;
            string userfolderpath = m_path + m_appfolder;
            if (!Directory.Exists(userfolderpath))
            {
                Directory.CreateDirectory(userfolderpath);
            }

            string filepath = userfolderpath + m_appfile;
            string content = UserInfoXml(userinfo);
            File.WriteAllText(filepath, content);
            return 0;
        }

        /// <summary>
        /// Overwrites exactly these six fields and keeps the rest (oseAddr, the update fields,
        /// enableFolderPath, his) from the current file. The flows in CommonTools pass "" for token
        /// and loginId to log out. pass is stored as given, with no protectPass applied. Returns 0
        /// on success, or 1 after any exception, whose message goes only to the console.
        /// </summary>
        static public int writeFile(string user, string pass, string token, string loginId, string tabName, string folderPath)
        {
            try
            {
                UserInfo userinfo = readFile();
                if (null == userinfo)
                {
                    userinfo = new UserInfo();
                    userinfo.info = new UserInfoDetail();
                    userinfo.info.autoupdate = "true";
                }
                userinfo.info.user = user; 
                userinfo.info.pass = pass;
                userinfo.info.token = token;
                userinfo.info.loginId = loginId;
                userinfo.info.folderPath = folderPath;
                userinfo.info.tabName = tabName;
                string userfolderpath = m_path + m_appfolder;
                if (!Directory.Exists(userfolderpath))
                {
                    Directory.CreateDirectory(userfolderpath);
                }

                string filepath = userfolderpath + m_appfile;
                string content = UserInfoXml(userinfo);
                File.WriteAllText(filepath, content);
                return 0;
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
            }
            return 1;
        }

        /// <summary>
        /// The password kept in the user file is encrypted for the current Windows user (DPAPI).
        /// </summary>
        static public string protectPass(string pass)
        {
            // Protects the UTF-8 bytes with no extra entropy and CurrentUser scope, so only the
            // same Windows account can unprotect them. A null pass throws ArgumentNullException
            // from GetBytes.
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(pass), null, DataProtectionScope.CurrentUser));
        }

        /// <summary>
        /// The password that protectPass kept, or "" when there is none or it can't be read.
        /// </summary>
        static public string unprotectPass(string pass)
        {
            try
            {
                // FromBase64String throws FormatException for text that is not Base64, such as a
                // plain-text password. Unprotect throws CryptographicException for data protected
                // under another account. Both end in the catch.
                return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(pass), null, DataProtectionScope.CurrentUser));
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Returns null instead of throwing for any input that does not deserialize, including an
        /// empty string, so readFile treats a damaged file like a missing one.
        /// </summary>
        public static UserInfo UserInfoObject(string xml)
        {
            StringReader stream = null;
            XmlTextReader reader = null;
            try
            {
                XmlSerializer ser = new XmlSerializer(typeof(UserInfo));
                stream = new StringReader(xml);
                reader = new XmlTextReader(stream);
                return (UserInfo)ser.Deserialize(reader);
            }
            catch {
                return null;
            }
            finally
            {
                if (stream != null) stream.Close();
                if (reader != null) reader.Close();
            }
        }



        /// <summary>
        /// Serializes to UTF-16 in memory, copies the buffer out and decodes it back into the
        /// string that the callers save with File.WriteAllText. On any failure it returns
        /// string.Empty, which the setters still write, leaving a file that readFile later reads as
        /// null.
        /// </summary>
        public static string UserInfoXml(UserInfo userinfo)
        {
          MemoryStream stream = null;
          StreamWriter writer = null;
          try
          {
            stream = new MemoryStream();
            writer = new StreamWriter(stream, System.Text.Encoding.Unicode);
            var serializer = new XmlSerializer(typeof(UserInfo));
            serializer.Serialize(writer, userinfo);
            int count = (int)stream.Length;
            var arr = new byte[count];
            // Serialization leaves the position at the end of the stream; without this Seek back
            // to 0, Read would copy nothing into arr.
            stream.Seek(0, SeekOrigin.Begin);
            // copy stream contents in byte array


            stream.Read(arr, 0, count);

            // Decodes with the same little-endian UTF-16 encoding the StreamWriter used, so the
            // bytes map back to the characters written.
            var uniEncoding = new UnicodeEncoding();
            return uniEncoding.GetString(arr).Trim();

          }
          catch
          {
            return string.Empty;
          }
          finally
          {
            if (stream != null) stream.Close();
            if (writer != null) writer.Close();
          }
        }
    }
}
