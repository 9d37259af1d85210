using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using MailBackup.Common;
using MailBackup.Model;
using MailBackup.View;
using Xunit;

namespace MailBackup.Tests
{
    /// <summary>
    /// Login on the login view against the local IMAP server (tests/imap-server.sh): its error messages, the remembered
    /// credentials and the account's folders on the backup options view
    /// </summary>
    public class LoginTests
    {
        internal static SysfrmMainView Login(string p_strUser, string p_strPassword, bool p_bRemember = false)
        {
            SysfrmMainView l_objMain = new SysfrmMainView(p_strUser, "DEMO");
            l_objMain.Show();
            Application.DoEvents();
            StartTests.Find<TextBox>(l_objMain, "txtUserName").Text = p_strUser;
            StartTests.Find<TextBox>(l_objMain, "txtPassword").Text = p_strPassword;
            StartTests.Find<CheckBox>(l_objMain, "ckbRememberCredential").Checked = p_bRemember;
            StartTests.Find<Button>(l_objMain, "btnLogin").PerformClick();
            Application.DoEvents();
            return l_objMain;
        }

        [Theory]
        [InlineData("", "secret", "InternetCheckUrl", null)]
        [InlineData("someone@example.org", "secret", "InternetCheckUrl", null)]
        [InlineData("testuser@aol.com", "wrong", "InternetCheckUrl", null)]
        [InlineData("testuser@aol.com", "secret", "InternetCheckUrl", "http://nohost.invalid/")]
        public void WrongLoginGivesItsMessage(string p_strUser, string p_strPassword, string p_strKey, string p_strValue)
        {
            string l_strSaved = Settings.GetSettingValue(p_strKey);
            if (p_strValue != null)
                Settings.SetSettingValue(p_strKey, p_strValue);
            try
            {
                string l_strExpected = p_strUser == "" ? Common.Common.MESSAGE_ENTER_CREDENTIALS
                    : p_strValue != null ? Common.Common.MESSAGE_NO_INTERNET_CONNECTION
                    : p_strUser.EndsWith("@example.org") ? Common.Common.MESSAGE_NOT_SUPPORTED_DOMAIN
                    : Common.Common.MESSAGE_INVALID_CREDENTIALS;
                using (SysfrmMainView l_objMain = Login(p_strUser, p_strPassword))
                {
                    Assert.IsType<SysFrmLoginInfo>(StartTests.HostedView(l_objMain));
                    Assert.Equal(l_strExpected, StartTests.Find<Label>(l_objMain, "lblError").Text);
                }
            }
            finally
            {
                Settings.SetSettingValue(p_strKey, l_strSaved);
            }
        }

        /// <summary>
        /// The established connections of this machine to the IMAP server's port 993
        /// </summary>
        private static int ImapConnections()
        {
            return new[] { "/proc/net/tcp", "/proc/net/tcp6" }.Where(File.Exists).SelectMany(File.ReadLines)
                .Select(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                .Count(f => f.Length > 3 && f[2].EndsWith(":03E1") && f[3] == "01");
        }

        [Fact]
        public void WrongPasswordLeavesNoConnectionOpen()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            int l_iBefore = ImapConnections();
            using (SysfrmMainView l_objMain = Login("testuser@aol.com", "wrong"))
            {
                Assert.Equal(Common.Common.MESSAGE_INVALID_CREDENTIALS, StartTests.Find<Label>(l_objMain, "lblError").Text);
                Assert.Equal(l_iBefore, ImapConnections());
            }
        }

        [Fact]
        public void LoginListsFoldersAndRemembersCredentials()
        {
            using (SysfrmMainView l_objMain = Login("testuser@aol.com", "secret", true))
            {
                Control l_objView = StartTests.HostedView(l_objMain);
                Assert.IsType<SysFrmBackupOption>(l_objView);
                TreeView l_objFolders = StartTests.Find<TreeView>(l_objView, "tvFolders");
                Assert.True(StartTests.WaitFor(() => l_objFolders.Nodes.Count == 2, 30));
                Assert.Equal(new[] { "INBOX", "Work" }, l_objFolders.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t));
                StartTests.Logout(l_objMain);
                Assert.Equal("testuser@aol.com", StartTests.Find<TextBox>(l_objMain, "txtUserName").Text);
                Assert.Equal("secret", StartTests.Find<TextBox>(l_objMain, "txtPassword").Text);
                // the stored password is kept with a key of the user who logged in
                string l_strStored = SqlLiteDataBase.GetInstance().GetUserNamePass("select * from Login")[1];
                Assert.Equal("secret", Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(l_strStored), null, DataProtectionScope.CurrentUser)));
            }
        }
    }
}
