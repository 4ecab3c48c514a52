using System;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using CommonWindow;
using Xunit;

namespace Tests
{
    // In the dialog tests' collection so that no two tests drive Mono's WinForms from different threads at once.
    [Collection("CloudDrive")]
    public class CommonWindowInfraTests
    {
        private static string Hex(byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", "");
        }

        // Sends the list a message by the same window procedure a user's wheel or key goes through.
        private class WheelListView : MyListView
        {
            public void WheelDown()
            {
                Message m = Message.Create(Handle, 0x020A, (IntPtr)(-120 << 16), IntPtr.Zero);
                WndProc(ref m);
                Application.DoEvents();
            }
        }

        [Fact]
        public void SignInReplyEncryptedByTheServerDecryptsWithTheKeyTheClientDerives()
        {
            string plain = "<root><return>0</return><token>令牌1</token></root>";
            string secinfo = Hex(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes("pass1234")));
            // Server side: key = IV = first 16 chars of UPPER(MD5(UPPER(k) + salt)), AES-128 CBC, PKCS7.
            string serverKey = Hex(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(secinfo.ToUpper() + "YOUR_RESPONSE_KEY_SALT"))).Substring(0, 16);
            byte[] keyBytes = Encoding.ASCII.GetBytes(serverKey);
            byte[] data = Encoding.UTF8.GetBytes(plain);
            string cipher = Convert.ToBase64String(new RijndaelManaged().CreateEncryptor(keyBytes, keyBytes).TransformFinalBlock(data, 0, data.Length));
            // Client side, as FormLogin.XmlReaderLogin derives it.
            string clientKey = Encryption.GetMD5(secinfo.ToUpper() + "YOUR_RESPONSE_KEY_SALT").ToUpper().Substring(0, 16);

            Assert.Equal(plain, CommonWindow.Rijndael.Decrypt(cipher, clientKey));
            Assert.ThrowsAny<CryptographicException>(() => CommonWindow.Rijndael.Decrypt(cipher, "0123456789ABCDEF"));
        }

        [Fact]
        public void UploadDigestIsTheHexMD5OfTheFileContent()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "abc");
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", CommonEncode.getMD5Hash(path));
            File.Delete(path);
        }

        [Fact]
        public void MimeTypeFollowsTheExtensionInAnyCaseAndFallsBackToOctetStream()
        {
            Assert.Equal("application/vnd.openxmlformats-officedocument.wordprocessingml.document", CommonEncode.MIMEAssistant.getMIMEType("/tmp/报告.DOCX"));
            Assert.Equal("application/octet-stream", CommonEncode.MIMEAssistant.getMIMEType("/tmp/data.bin"));
            Assert.Equal("application/octet-stream", CommonEncode.MIMEAssistant.getMIMEType("/tmp/README"));
        }

        [Fact]
        public void ScrollingToTheLastRowAsksOnceForTheNextPage()
        {
            WheelListView list = new WheelListView();
            list.View = View.Details;
            list.Columns.Add("文件名", 100);
            list.Size = new Size(200, 100);
            for (int i = 0; i < 50; i++)
            {
                list.Items.Add("item" + i);
            }
            int raised = 0;
            ScrollEventType type = ScrollEventType.First;
            list.ScrollToEnd += delegate(object sender, ScrollEventArgs e)
            {
                type = e.Type;
                raised++;
            };
            Form form = new Form();
            form.Controls.Add(list);
            form.Show();
            Application.DoEvents();

            list.WheelDown();
            Assert.Equal(0, raised);
            for (int i = 0; i < 30 && raised == 0; i++)
            {
                list.WheelDown();
            }
            Assert.Equal(1, raised);
            Assert.Equal(ScrollEventType.EndScroll, type);
            Assert.True(list.Items[49].Bounds.Bottom <= list.ClientRectangle.Bottom);

            // Still at the end with the same last row: no second request.
            list.WheelDown();
            Assert.Equal(1, raised);

            // The next page arrived, so reaching its end asks again.
            for (int i = 0; i < 50; i++)
            {
                list.Items.Add("next" + i);
            }
            for (int i = 0; i < 30 && raised == 1; i++)
            {
                list.WheelDown();
            }
            Assert.Equal(2, raised);
            form.Close();
        }

        [Fact]
        public void EveryDialogBuildsFromItsResources()
        {
            Form[] forms =
            {
                new FormLogin(),
                new FormOpenFile2(""),
                new FormSaveFile2("/tmp/a.docx"),
                new FormUpload("/tmp/a.docx", "a.docx", "http://127.0.0.1:1/upload/1", "1")
            };
            foreach (Form form in forms)
            {
                Assert.NotNull(form.Icon);
                form.Dispose();
            }
        }
    }
}
