using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MailBackup.Common;
using MailBackup.Presenter;
using MailBackup.View;
using Xunit;

namespace MailBackup.Tests
{
    /// <summary>
    /// A Gmail Backup run from the backup options view: the mails from the local IMAP server, the contacts, calendars and
    /// documents from the sample store (tests/data/google, copied by the build to GoogleStore, where GoogleStorePath points)
    /// </summary>
    public class GoogleBackupTests
    {
        /// <summary>
        /// Runs the action on the backup options view of testuser@gmail.com with the product Gmail Backup
        /// </summary>
        private static void OnGmailBackupOptions(Action<SysfrmMainView, Control> p_fnAction)
        {
            string l_strProduct = Settings.GetSettingValue("Product");
            Settings.SetSettingValue("Product", "Gmail Backup");
            try
            {
                BackupTests.OnBackupOptions("testuser@gmail.com", p_fnAction);
            }
            finally
            {
                Settings.SetSettingValue("Product", l_strProduct);
            }
        }

        [Fact]
        public void GoogleBackupStartedFromFiltersTabWritesMailsContactsCalendarsAndDocuments()
        {
            OnGmailBackupOptions((l_objMain, l_objView) =>
            {
                foreach (string l_strBox in new[] { "btnCalendars", "btnContacts", "btnDocument" })
                    StartTests.Find<CheckBox>(l_objView, l_strBox).Checked = true;
                TabControl l_objTabs = StartTests.Find<TabControl>(l_objView, "tabBackup");
                l_objTabs.SelectedTab = (TabPage)l_objTabs.Controls.Find("tabItemFilter", false)[0];
                string l_strUserDir = Path.Combine(BackupTests.Start(l_objView, "btnEML"), "testuser@gmail.com");
                Func<string, string, int> l_fnCount = (p_strDir, p_strPattern) => Directory.Exists(Path.Combine(l_strUserDir, p_strDir))
                    ? Directory.GetFiles(Path.Combine(l_strUserDir, p_strDir), p_strPattern, SearchOption.AllDirectories).Length : 0;
                Assert.True(BackupTests.WaitForCompletion(l_objMain));
                Assert.True(StartTests.WaitFor(() => l_fnCount("", "*.eml") == 7 && l_fnCount("Contacts", "*.vcf") == 3
                    && l_fnCount("Calendars", "*.ics") == 2 && l_fnCount("Documents", "*") == 4, 30));
                Assert.Contains("FN;ENCODING=QUOTED-PRINTABLE:Alice Martin", File.ReadAllText(Path.Combine(l_strUserDir, "Contacts", "alice@example.com.vcf")));
                Assert.Single(File.ReadAllLines(Path.Combine(l_strUserDir, "Contacts", "alice@example.com.vcf")), l => l.Contains("alice.martin@work.example"));
                Assert.Contains("SUMMARY:Project kickoff", File.ReadAllText(Path.Combine(l_strUserDir, "Calendars", "Work.ics")));
                string l_strBruno = File.ReadAllText(Path.Combine(l_strUserDir, "Contacts", "bruno.costa@example.org.vcf"));
                Assert.Contains("BDAY:1990-07-05", l_strBruno);
                Assert.Contains("X-MS-ANNIVERSARY:2015-09-03", l_strBruno);
                Assert.Contains("X-MS-CHILDREN:Ana Costa", l_strBruno);
            });
        }

        [Fact]
        public void GoogleCalendarsInAPstKeepTheirText()
        {
            OnGmailBackupOptions((l_objMain, l_objView) =>
            {
                StartTests.Find<CheckBox>(l_objView, "btnCalendars").Checked = true;
                string l_strDest = BackupTests.Start(l_objView, "btnPst");
                Assert.True(BackupTests.WaitForCompletion(l_objMain));
                Func<string> l_fnText = () => string.Concat(Directory.GetFiles(l_strDest, "*.pst", SearchOption.AllDirectories).Select(File.ReadAllText));
                Assert.True(StartTests.WaitFor(() => l_fnText().Contains("Weekly sync"), 30));
                Assert.Contains("Project kickoff", l_fnText());
            });
        }

        [Theory]
        [InlineData(150, "Family.ics", "Work.ics")]
        [InlineData(240, "cal_Big_path.ics", "cal_Big_path_1.ics")]
        public void CalendarsInADeepDestinationAreEachWritten(int p_iCalendarsLength, string p_strFirst, string p_strSecond)
        {
            // p_iCalendarsLength: the length of <destination>\testuser@gmail.com\Calendars; past 244 with a title, the
            // generic long-path name
            OnGmailBackupOptions((l_objMain, l_objView) =>
            {
                StartTests.Find<CheckBox>(l_objView, "btnCalendars").Checked = true;
                string l_strCalendars = Path.Combine(BackupTests.Start(l_objView, "btnEML", true,
                    p_iCalendarsLength - "\\testuser@gmail.com\\Calendars".Length), "testuser@gmail.com", "Calendars");
                Assert.True(BackupTests.WaitForCompletion(l_objMain));
                Assert.True(StartTests.WaitFor(() => Directory.Exists(l_strCalendars) && Directory.GetFiles(l_strCalendars, "*.ics").Length == 2, 30));
                Assert.Equal(new[] { p_strFirst, p_strSecond }, Directory.GetFiles(l_strCalendars, "*.ics").Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
            });
        }

        [Fact]
        public void RateOfAContactsOnlyBackupCountsTheContacts()
        {
            OnGmailBackupOptions((l_objMain, l_objView) =>
            {
                StartTests.Find<CheckBox>(l_objView, "btnMails").Checked = false;
                StartTests.Find<CheckBox>(l_objView, "btnContacts").Checked = true;
                // each contact takes a second: the rate has a time to count in
                Manager l_objManager = (Manager)typeof(SysfrmMainView).GetField("m_ObjManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(l_objMain);
                l_objManager.OnItemFound += p_objEntry => Thread.Sleep(1100);
                BackupTests.Start(l_objView, "btnEML", false);
                Assert.True(BackupTests.WaitForCompletion(l_objMain));
                Control l_objProgress = StartTests.HostedView(l_objMain);
                Assert.Equal("3", StartTests.Find<Label>(l_objProgress, "lblCountValue").Text);
                Assert.NotEqual("0", StartTests.Find<Label>(l_objProgress, "lblRateValue").Text);
            });
        }
    }
}
