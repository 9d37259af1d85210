using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MailBackup.Common;
using MailBackup.Model;
using MailBackup.Presenter;
using MailBackup.View;
using Xunit;

namespace MailBackup.Tests
{
    /// <summary>
    /// A backup left by a logout is listed in the history at the next login and resumed to its end
    /// </summary>
    public class HistoryTests
    {
        private const string USER = "resumeuser@aol.com";

        [Fact]
        public void StoppedBackupIsListedAndResumedToTheEnd()
        {
            string l_strDest;
            ManualResetEvent l_objFolderDone = new ManualResetEvent(false), l_objLoggedOut = new ManualResetEvent(false);

            SqlLiteDataBase l_objDb = SqlLiteDataBase.GetInstance();
            l_objDb.ExecuteQuery("delete from History where Username='" + USER + "'", l_objDb.m_oSQLiteConnection);
            using (SysfrmMainView l_objMain = LoginTests.Login(USER, "secret"))
            {
                Assert.True(StartTests.WaitFor(() => StartTests.HostedView(l_objMain) is SysFrmBackupOption
                    && StartTests.Find<TreeView>(l_objMain, "tvFolders").Nodes.Count >= 2, 60));

                // the first folder done, the user logs out while the backup runs
                Manager l_objManager = (Manager)typeof(SysfrmMainView).GetField("m_ObjManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(l_objMain);
                l_objManager.OnDownloadFolder += () => { l_objFolderDone.Set(); l_objLoggedOut.WaitOne(30000); };
                l_strDest = BackupTests.Start(StartTests.HostedView(l_objMain), "btnEML");
                Assert.True(StartTests.WaitFor(() => l_objFolderDone.WaitOne(0), 60));
                StartTests.Logout(l_objMain);
                l_objLoggedOut.Set();
                Assert.True(StartTests.WaitFor(() => StartTests.HostedView(l_objMain) is SysFrmLoginInfo, 60));
                Thread.Sleep(2000);
            }
            int l_iFirstRun = Directory.GetFiles(l_strDest, "*.eml", SearchOption.AllDirectories).Length;
            Assert.InRange(l_iFirstRun, 1, 6);
            // the saved state keeps the account's password protected, not in plain text
            string l_strState = ((HistoryDetails)l_objDb.GetSerialisePath("select * from History where Username='" + USER + "'")).m_strDeserializePath;
            Assert.DoesNotContain("secret", File.ReadAllText(l_strState));

            using (SysfrmMainView l_objMain = LoginTests.Login(USER, "secret"))
            {
                Assert.True(StartTests.WaitFor(() => StartTests.HostedView(l_objMain) is SysFrmBackupHistory, 60));
                SysFrmProgress l_objRow = StartTests.Find<SysFrmProgress>(l_objMain, "SysFrmProgress");
                Assert.True(l_objRow.Visible);
                StartTests.Find<Button>(l_objRow, "btnResume").PerformClick();
                Assert.True(StartTests.WaitFor(() => Constants.IsComplete, 60));
                Thread.Sleep(1000);
                StartTests.Logout(l_objMain);
            }
            string[] l_strArrFiles = Directory.GetFiles(l_strDest, "*.eml", SearchOption.AllDirectories);
            string[] l_strArrSubjects = l_strArrFiles.Select(f => File.ReadLines(f).First(l => l.StartsWith("Subject:"))).ToArray();
            Assert.Equal(7, l_strArrFiles.Length);
            Assert.Equal(7, l_strArrSubjects.Distinct().Count());
        }

        [Fact]
        public void StoppedBackupIsStoredUnderACommaDecimalLocale()
        {
            const string l_strUser = "testuser@gmail.com";
            string l_strProduct = Settings.GetSettingValue("Product");
            CultureInfo l_objCulture = Thread.CurrentThread.CurrentCulture;
            ManualResetEvent l_objFolderDone = new ManualResetEvent(false), l_objLoggedOut = new ManualResetEvent(false);
            SqlLiteDataBase l_objDb = SqlLiteDataBase.GetInstance();
            l_objDb.ExecuteQuery("delete from History where Username='" + l_strUser + "'", l_objDb.m_oSQLiteConnection);
            Settings.SetSettingValue("Product", "Gmail Backup");
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                BackupTests.OnBackupOptions(l_strUser, (l_objMain, l_objView) =>
                {
                    // two folders and the contacts: each a third of the run
                    StartTests.Find<CheckBox>(l_objView, "btnContacts").Checked = true;
                    Manager l_objManager = (Manager)typeof(SysfrmMainView).GetField("m_ObjManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(l_objMain);
                    l_objManager.OnDownloadFolder += () => { l_objFolderDone.Set(); l_objLoggedOut.WaitOne(30000); };
                    BackupTests.Start(l_objView, "btnEML");
                    Assert.True(StartTests.WaitFor(() => l_objFolderDone.WaitOne(0), 60));
                });
                l_objLoggedOut.Set();
                Thread.Sleep(2000);
                Assert.Single(l_objDb.GetRecentHistory("select * from History where Username='" + l_strUser + "'"));
            }
            finally
            {
                l_objLoggedOut.Set();
                Thread.CurrentThread.CurrentCulture = l_objCulture;
                Settings.SetSettingValue("Product", l_strProduct);
                l_objDb.ExecuteQuery("delete from History where Username='" + l_strUser + "'", l_objDb.m_oSQLiteConnection);
            }
        }
    }
}
