using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MailBackup.Common;
using MailBackup.View;
using Xunit;

// The tests share the program's settings file, its database and one WinForms loop: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MailBackup.Tests
{
    /// <summary>
    /// The start: the main window with its tool bar and the login view, and the login view's language list
    /// </summary>
    public class StartTests
    {
        internal static T Find<T>(Control p_objParent, string p_strName) where T : Control
        {
            return (T)p_objParent.Controls.Find(p_strName, true).First();
        }

        /// <summary>
        /// Pumps the window's messages until the condition holds, at most the seconds given
        /// </summary>
        internal static bool WaitFor(System.Func<bool> p_fnDone, int p_iSeconds)
        {
            System.DateTime l_dtEnd = System.DateTime.Now.AddSeconds(p_iSeconds);
            while (!p_fnDone() && System.DateTime.Now < l_dtEnd)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return p_fnDone();
        }

        internal static void Logout(SysfrmMainView p_objMain)
        {
            p_objMain.Controls.OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>())
                .First(i => i.Name == "toolStripBtnLogout").PerformClick();
            Application.DoEvents();
        }

        internal static Control HostedView(SysfrmMainView p_objMain)
        {
            return Find<Panel>(p_objMain, "pnlViewHost").Controls[0];
        }

        [Fact]
        public void StartShowsMainWindowWithToolbarAndLoginView()
        {
            using (SysfrmMainView l_objMain = new SysfrmMainView("testuser@aol.com", "DEMO"))
            {
                l_objMain.Show();
                Application.DoEvents();
                Assert.IsType<SysFrmLoginInfo>(HostedView(l_objMain));
                string[] l_strArrTexts = l_objMain.Controls.OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>())
                    .Select(i => i.Text).ToArray();
                foreach (string l_strText in new[] { "Home", "Backup", "Preferences", "About us", "Help", "Support", "Buy", "Activate", "Logout" })
                    Assert.Contains(l_strText, l_strArrTexts);
            }
        }

        [Fact]
        public void ChoosingLanguageChangesTextsAndIsSaved()
        {
            using (SysfrmMainView l_objMain = new SysfrmMainView("testuser@aol.com", "DEMO"))
            {
                l_objMain.Show();
                Application.DoEvents();
                ComboBox l_objLanguages = Find<ComboBox>(l_objMain, "cmbLanguage");
                Button l_objLogin = Find<Button>(l_objMain, "btnLogin");
                string l_strEnglish = l_objLogin.Text;
                try
                {
                    l_objLanguages.SelectedIndex = 1;
                    Assert.Equal("de-de", Settings.GetSettingValue("AppLanguage"));
                    Assert.NotEqual(l_strEnglish, l_objLogin.Text);
                }
                finally
                {
                    l_objLanguages.SelectedIndex = 0;
                }
                Assert.Equal(l_strEnglish, l_objLogin.Text);
            }
        }

        [Fact]
        public void LoginButtonRaisesMouseEnterAndLeave()
        {
            using (SysfrmMainView l_objMain = new SysfrmMainView("testuser@aol.com", "DEMO"))
            {
                l_objMain.Show();
                Application.DoEvents();
                Button l_objLogin = Find<Button>(l_objMain, "btnLogin");
                int l_iEntered = 0, l_iLeft = 0;
                l_objLogin.MouseEnter += (s, e) => l_iEntered++;
                l_objLogin.MouseLeave += (s, e) => l_iLeft++;
                // the pointer enters the button and leaves it
                foreach (string l_strHandler in new[] { "OnMouseEnter", "OnMouseLeave" })
                    typeof(Control).GetMethod(l_strHandler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(l_objLogin, new object[] { System.EventArgs.Empty });
                Assert.Equal(1, l_iEntered);
                Assert.Equal(1, l_iLeft);
            }
        }

        [Fact]
        public void AboutUsOfGoogleAppsBackupShowsTheProductLink()
        {
            string l_strProduct = Settings.GetSettingValue("Product");
            Settings.SetSettingValue("Product", "Google Apps Backup");
            try
            {
                using (SysfrmMainView l_objMain = new SysfrmMainView("testuser@gmail.com", "DEMO"))
                {
                    l_objMain.Show();
                    Application.DoEvents();
                    l_objMain.Controls.OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>())
                        .First(i => i.Name == "toolStripBtnAboutUs").PerformClick();
                    Assert.Equal(Settings.GetSettingValue("ProductWebsite"), Find<LinkLabel>(HostedView(l_objMain), "lnklblAppName").Text);
                }
            }
            finally
            {
                Settings.SetSettingValue("Product", l_strProduct);
            }
        }
    }
}
