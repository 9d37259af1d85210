using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MailBackup.View;
using Xunit;

namespace MailBackup.Tests
{
    public class BackupTests
    {
        [Fact]
        public void Probe()
        {
            log4net.Config.BasicConfigurator.Configure();
            string l_strDest = Path.Combine(Path.GetTempPath(), "BackupTest" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(l_strDest);
            using (SysfrmMainView l_objMain = new SysfrmMainView("testuser@aol.com", "DEMO"))
            {
                l_objMain.Show();
                Application.DoEvents();
                StartTests.Find<TextBox>(l_objMain, "txtUserName").Text = "testuser@aol.com";
                StartTests.Find<TextBox>(l_objMain, "txtPassword").Text = "secret";
                StartTests.Find<Button>(l_objMain, "btnLogin").PerformClick();
                DateTime l_dtEnd = DateTime.Now.AddSeconds(30);
                while (!(StartTests.HostedView(l_objMain) is SysFrmBackupOption) && DateTime.Now < l_dtEnd) { Application.DoEvents(); Thread.Sleep(50); }
                Control l_objView = StartTests.HostedView(l_objMain);
                Console.WriteLine("VIEW " + l_objView.GetType());
                TreeView tv = StartTests.Find<TreeView>(l_objView, "tvFolders");
                foreach (TreeNode n in tv.Nodes) { Console.WriteLine("NODE " + n.Text); n.Checked = true; }
                foreach (Control c in l_objView.Controls.Find("btnMails", true)) Console.WriteLine("btnMails " + c.GetType());
                dynamic mails = l_objView.Controls.Find("btnMails", true)[0]; mails.Checked = true;
                dynamic eml = l_objView.Controls.Find("btnEML", true)[0]; eml.Checked = true;
                StartTests.Find<TextBox>(l_objView, "txtDestination").Text = l_strDest;
                StartTests.Find<Control>(l_objView, "btnStart").GetType().GetMethod("PerformClick")?.Invoke(StartTests.Find<Control>(l_objView, "btnStart"), null);
                Console.WriteLine("MSG " + StartTests.Find<Control>(l_objView, "lblMessage").Text);
                l_dtEnd = DateTime.Now.AddSeconds(40);
                while (DateTime.Now < l_dtEnd) { Application.DoEvents(); Thread.Sleep(50); }
                Control l_objProg = StartTests.HostedView(l_objMain);
                Console.WriteLine("VIEW " + l_objProg.GetType());
                foreach (string n in new[] { "lblCurrentFolderValue", "lblCountValue", "lblRateValue", "lblPercentage", "lblStatus", "lblDestPath" })
                    foreach (Control c in l_objProg.Controls.Find(n, true)) Console.WriteLine(n + " = " + c.Text);
                foreach (string f in Directory.GetFiles(l_strDest, "*", SearchOption.AllDirectories)) Console.WriteLine("FILE " + f);
            }
        }
    }
}
