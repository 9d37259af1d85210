using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using MailBackup.Common;
using MailBackup.Presenter;
using MailBackup.View;
using MailKit;
using MailKit.Net.Imap;
using Xunit;

namespace MailBackup.Tests
{
    /// <summary>
    /// A backup run from the backup options view against the local IMAP server (tests/imap-server.sh): each format,
    /// the options view's messages, pause and resume, delete after download with a date filter
    /// </summary>
    public class BackupTests
    {
        private static readonly string[] m_strArrSubjects = { "Quarterly report", "Holiday photos", "Meeting notes",
            "Lunch on Friday", "Invoice 1042", "Release schedule", "Project kickoff" };

        /// <summary>
        /// Logs in, waits for the folder list and runs the action on the backup options view; logs out at the end
        /// </summary>
        internal static void OnBackupOptions(string p_strUser, Action<SysfrmMainView, Control> p_fnAction)
        {
            using (SysfrmMainView l_objMain = LoginTests.Login(p_strUser, "secret"))
            {
                try
                {
                    Control l_objView = StartTests.HostedView(l_objMain);
                    Assert.IsType<SysFrmBackupOption>(l_objView);
                    Assert.True(StartTests.WaitFor(() => StartTests.Find<TreeView>(l_objView, "tvFolders").Nodes.Count == 2, 30));
                    p_fnAction(l_objMain, l_objView);
                }
                finally
                {
                    StartTests.Logout(l_objMain);
                }
            }
        }

        internal static string Start(Control p_objView, string p_strFormat, bool p_bAllFolders = true, int p_iDestLength = 0)
        {
            string l_strDest = Path.Combine(Path.GetTempPath(), "BackupTest" + Guid.NewGuid().ToString("N")).PadRight(p_iDestLength, 'd');
            Directory.CreateDirectory(l_strDest);
            foreach (TreeNode l_objNode in StartTests.Find<TreeView>(p_objView, "tvFolders").Nodes)
                l_objNode.Checked = p_bAllFolders;
            StartTests.Find<RadioButton>(p_objView, p_strFormat).Checked = true;
            StartTests.Find<TextBox>(p_objView, "txtDestination").Text = l_strDest;
            StartTests.Find<Button>(p_objView, "btnStart").PerformClick();
            return l_strDest;
        }

        /// <summary>
        /// Waits for "100 %" and then for the writer thread, which writes what is still queued at the end
        /// </summary>
        internal static bool WaitForCompletion(SysfrmMainView p_objMain)
        {
            BindingFlags l_Flags = BindingFlags.NonPublic | BindingFlags.Instance;
            Manager l_objManager = (Manager)typeof(SysfrmMainView).GetField("m_ObjManager", l_Flags).GetValue(p_objMain);
            return StartTests.WaitFor(() => StartTests.Find<Label>(StartTests.HostedView(p_objMain), "lblPercentage").Text == "100 %", 60)
                && StartTests.WaitFor(() => !(typeof(Manager).GetField("m_objWriterThread", l_Flags).GetValue(l_objManager) is Thread t && t.IsAlive), 30);
        }

        /// <summary>
        /// The text of every file written under the folder, read as UTF-8 and as UTF-16 (MSG strings)
        /// </summary>
        private static string WrittenText(string p_strDir)
        {
            return string.Concat(Directory.GetFiles(p_strDir, "*", SearchOption.AllDirectories)
                .Select(f => File.ReadAllText(f) + Encoding.Unicode.GetString(File.ReadAllBytes(f))));
        }

        [Theory]
        [InlineData("btnEML", "*.eml", 7)]
        [InlineData("btnMSG", "*.msg", 7)]
        [InlineData("btnMbox", "testuser@aol.com.mbox", 1)]
        [InlineData("btnPst", "testuser@aol.com.pst", 1)]
        public void BackupWritesTheServersMailsInTheChosenFormat(string p_strFormat, string p_strPattern, int p_iFiles)
        {
            OnBackupOptions("testuser@aol.com", (l_objMain, l_objView) =>
            {
                string l_strDest = Start(l_objView, p_strFormat);
                Assert.True(WaitForCompletion(l_objMain));
                Control l_objProgress = StartTests.HostedView(l_objMain);
                Assert.IsType<SysFrmBackupProgress>(l_objProgress);
                Assert.Equal("Work", StartTests.Find<Label>(l_objProgress, "lblCurrentFolderValue").Text);
                string l_strUserDir = Path.Combine(l_strDest, "testuser@aol.com");
                Assert.True(StartTests.WaitFor(() => StartTests.Find<Label>(l_objProgress, "lblCountValue").Text == "7"
                    && Directory.GetFiles(l_strUserDir, p_strPattern, SearchOption.AllDirectories).Length == p_iFiles
                    && m_strArrSubjects.All(WrittenText(l_strUserDir).Contains), 30));
            });
        }

        [Fact]
        public void EachWrongChoiceGivesItsMessage()
        {
            OnBackupOptions("testuser@aol.com", (l_objMain, l_objView) =>
            {
                Label l_objMessage = StartTests.Find<Label>(l_objView, "lblMessage");
                TextBox l_objDest = StartTests.Find<TextBox>(l_objView, "txtDestination");
                CheckBox l_objMails = StartTests.Find<CheckBox>(l_objView, "btnMails");
                Action<string> l_fnExpect = p_strKey =>
                {
                    StartTests.Find<Button>(l_objView, "btnStart").PerformClick();
                    Assert.Equal(Common.Common.m_ResourcesManager.GetString(p_strKey, AppSettings.AppLanguage), l_objMessage.Text);
                    Assert.Same(l_objView, StartTests.HostedView(l_objMain));
                };
                l_objMails.Checked = false;
                l_fnExpect("MESSAGE_SELECT_ATLEAST_ONE_CATEGORY");
                l_objMails.Checked = true;
                l_fnExpect("MESSAGE_DESTINATION_PATH_NOT_SELECTED");
                l_objDest.Text = "/no/such/folder";
                l_fnExpect("MESSAGE_DESTINATION_PATH_NOT_VALID");
                l_objDest.Text = Path.GetTempPath();
                l_fnExpect("MESSAGE_SELECT_ATLEAST_ONE_FOLDER");
                StartTests.Find<TreeView>(l_objView, "tvFolders").Nodes[0].Checked = true;
                StartTests.Find<CheckBox>(l_objView, "btnApplyFilter").Checked = true;
                StartTests.Find<CheckBox>(l_objView, "btnTimeInterval").Checked = true;
                StartTests.Find<DateTimePicker>(l_objView, "dtpFrom").Value = DateTime.Today.AddDays(-1);
                StartTests.Find<DateTimePicker>(l_objView, "dtpTo").Value = DateTime.Today.AddDays(-10);
                l_fnExpect("MESSAGE_SELECTED_DATE_IS_NOT_PROPER");
            });
        }

        [Fact]
        public void PauseThenResumeFinishesTheRun()
        {
            OnBackupOptions("testuser@aol.com", (l_objMain, l_objView) =>
            {
                Manager l_objManager = (Manager)typeof(SysfrmMainView).GetField("m_ObjManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(l_objMain);
                ManualResetEvent l_objWriting = new ManualResetEvent(false), l_objFolderDone = new ManualResetEvent(false);
                ManualResetEvent l_objWriterGoOn = new ManualResetEvent(false), l_objReaderGoOn = new ManualResetEvent(false);
                int l_iWriters = 0, l_iMost = 0;
                // the first written mail holds its writer, the end of the first folder holds the reader: the run is
                // paused there, while the first folder's mails are written
                Manager.ItemFound l_fnFound = p_objEntry =>
                {
                    l_iMost = Math.Max(l_iMost, Interlocked.Increment(ref l_iWriters));
                    l_objWriting.Set();
                    l_objWriterGoOn.WaitOne(30000);
                    Interlocked.Decrement(ref l_iWriters);
                };
                Manager.DownloadFolder l_fnFolderDone = () => { l_objFolderDone.Set(); l_objReaderGoOn.WaitOne(30000); };
                l_objManager.OnItemFound += l_fnFound;
                l_objManager.OnDownloadFolder += l_fnFolderDone;
                try
                {
                    string l_strDest = Start(l_objView, "btnEML");
                    Control l_objProgress = StartTests.HostedView(l_objMain);
                    Button l_objPause = StartTests.Find<Button>(l_objProgress, "btnPause");
                    Assert.True(StartTests.WaitFor(() => l_objWriting.WaitOne(0) && l_objFolderDone.WaitOne(0), 30));
                    l_objPause.PerformClick();
                    l_objReaderGoOn.Set();
                    Assert.True(Constants.IsPause);
                    StartTests.WaitFor(() => false, 2);
                    Assert.NotEqual("100 %", StartTests.Find<Label>(l_objProgress, "lblPercentage").Text);
                    l_objPause.PerformClick();
                    // the first folder's other mails wait in the queue: a second writer would take them now
                    StartTests.WaitFor(() => l_iMost > 1, 10);
                    l_objWriterGoOn.Set();
                    Assert.True(WaitForCompletion(l_objMain));
                    Assert.True(StartTests.WaitFor(() => m_strArrSubjects.All(WrittenText(l_strDest).Contains), 30));
                    Assert.Equal(1, l_iMost);
                }
                finally
                {
                    l_objWriterGoOn.Set();
                    l_objReaderGoOn.Set();
                    l_objManager.OnItemFound -= l_fnFound;
                    l_objManager.OnDownloadFolder -= l_fnFolderDone;
                }
            });
        }

        [Fact]
        public void EmlPathLongerThanItsSubjectCanShortenIsWritten()
        {
            OnBackupOptions("testuser@aol.com", (l_objMain, l_objView) =>
            {
                // <destination>\testuser@aol.com has 238 characters: <folder>\<subject>.eml passes 248 by more than its subject
                string l_strDest = Start(l_objView, "btnEML", true, 238 - "\\testuser@aol.com".Length);
                Assert.True(WaitForCompletion(l_objMain));
                Assert.True(StartTests.WaitFor(() => Directory.GetFiles(l_strDest, "*.eml", SearchOption.AllDirectories).Length == 7
                    && m_strArrSubjects.All(WrittenText(l_strDest).Contains), 30));
            });
        }

        [Fact]
        public void EmlPathLongerThanTheLimitKeepsItsFolderWithItsSubjectShortened()
        {
            OnBackupOptions("testuser@aol.com", (l_objMain, l_objView) =>
            {
                // <destination>\testuser@aol.com has 227 characters: each <folder>\<subject>.eml passes 248 by less than its subject
                string l_strUserDir = Path.Combine(Start(l_objView, "btnEML", true, 227 - "\\testuser@aol.com".Length), "testuser@aol.com");
                Assert.True(WaitForCompletion(l_objMain));
                Assert.True(StartTests.WaitFor(() => Directory.GetFiles(Path.Combine(l_strUserDir, "INBOX"), "*.eml").Length == 4
                    && Directory.GetFiles(Path.Combine(l_strUserDir, "Work"), "*.eml").Length == 3, 30));
            });
        }

        [Fact]
        public void ThrottlingTimeSlotReachesTheReader()
        {
            OnBackupOptions("testuser@aol.com", (l_objMain, l_objView) =>
            {
                ToolStripItem[] l_objArrTools = l_objMain.Controls.OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).ToArray();
                l_objArrTools.First(i => i.Name == "toolStripBtnPref").PerformClick();
                Control l_objPref = StartTests.HostedView(l_objMain);
                StartTests.Find<DateTimePicker>(l_objPref, "dtpFromTime").Value = DateTime.Now.AddHours(-1);
                StartTests.Find<DateTimePicker>(l_objPref, "dtpToTime").Value = DateTime.Now.AddHours(1);
                StartTests.Find<NumericUpDown>(l_objPref, "nudInternalBW").Value = 512;
                StartTests.Find<NumericUpDown>(l_objPref, "nudThrottleVal").Value = 50;
                StartTests.Find<Button>(l_objPref, "btnAdd").PerformClick();
                l_objArrTools.First(i => i.Name == "toolStripBtnBackup").PerformClick();
                Start(StartTests.HostedView(l_objMain), "btnEML");
                Assert.True(WaitForCompletion(l_objMain));
                BindingFlags l_Flags = BindingFlags.NonPublic | BindingFlags.Instance;
                object l_objManager = typeof(SysfrmMainView).GetField("m_ObjManager", l_Flags).GetValue(l_objMain);
                object l_objReading = l_objManager.GetType().GetField("m_ObjReaderMang", l_Flags).GetValue(l_objManager);
                TORTEZA.MailExaminerCommon.CloudGetParams l_objParams = (TORTEZA.MailExaminerCommon.CloudGetParams)
                    l_objReading.GetType().GetField("m_ObjCloudGetParams", l_Flags).GetValue(l_objReading);
                Assert.True(l_objParams.IsUseTimeSloatThrottleList);
                Assert.Equal(512, l_objParams.ThrottleValueList.Single().Throttlingkbps);
                Assert.Equal(50f, l_objParams.ThrottleValueList.Single().ThrottlingPercentage);
            });
        }

        [Fact]
        public void DeleteAfterDownloadWithDateFilter()
        {
            OnBackupOptions("deleteuser@aol.com", (l_objMain, l_objView) =>
            {
                StartTests.Find<CheckBox>(l_objView, "btnDeleteAfterDownload").Checked = true;
                StartTests.Find<CheckBox>(l_objView, "btnApplyFilter").Checked = true;
                StartTests.Find<CheckBox>(l_objView, "btnTimeInterval").Checked = true;
                StartTests.Find<DateTimePicker>(l_objView, "dtpFrom").Value = new DateTime(2026, 3, 1);
                StartTests.Find<DateTimePicker>(l_objView, "dtpTo").Value = new DateTime(2026, 4, 30);
                string l_strDest = Start(l_objView, "btnEML");
                Assert.True(WaitForCompletion(l_objMain));
                StartTests.WaitFor(() => false, 2);
                string[] l_strArrFiles = Directory.GetFiles(l_strDest, "*.eml", SearchOption.AllDirectories);
                Assert.Equal(new[] { "Holiday photos.eml", "Lunch on Friday.eml", "Quarterly report.eml" },
                    l_strArrFiles.Select(Path.GetFileName).OrderBy(n => n));
                using (ImapClient l_objImap = new ImapClient())
                {
                    l_objImap.Connect("localhost", 993, true);
                    l_objImap.Authenticate("deleteuser@aol.com", "secret");
                    l_objImap.Inbox.Open(FolderAccess.ReadOnly);
                    string[] l_strArrLeft = l_objImap.Inbox.Fetch(0, -1, MessageSummaryItems.Envelope).Select(m => m.Envelope.Subject).ToArray();
                    Assert.DoesNotContain("Lunch on Friday", l_strArrLeft);
                    Assert.DoesNotContain("Holiday photos", l_strArrLeft);
                    Assert.Contains("Meeting notes", l_strArrLeft);
                }
            });
        }
    }
}
