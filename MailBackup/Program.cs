/*
 * Starts the application only when it is given exactly two arguments, an email id and a key code,
 * which go to the main window. Before any window opens, it checks whether another process with the
 * same name is running. If one is, it shows a localized alert instead of starting. Otherwise it
 * shows the splash form and, once that form closes, runs the main window.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using MailBackup.Common;
using PelneFen;
using MailBackup.Model;
using Logger;
namespace MailBackup
{
    static class Program
    {
        #region Private Fields

        /// <summary>
        /// Logger created first thing in Main, so CheckIfAppRunning can log through it.
        /// </summary>
        private static ExceptionLogger m_LogObj;

        #endregion

        #region Internal Classes
        /// <summary>
        /// Used only from Main, to tell the user that a second copy was started.
        /// </summary>
        internal class AnotherInstance
        {
            /// <summary>
            /// Constructor
            /// </summary>
            internal AnotherInstance()
            {
            }

            /// <summary>
            /// This method display's another instance running message
            /// </summary>
            internal void ShowAnotherInstance()
            {
                // Builds its own resource manager, because on this path the main window never
                // opens and its Init never creates the shared one.
                PelneFen.ClassResourceManager l_ResourceString = new PelneFen.ClassResourceManager(this.GetType().Namespace + ".MailBackup", typeof(SysfrmMainView).Assembly);
                string l_strTitle = "";
                // The title is chosen by the first product substring that matches. Matching here
                // is case-sensitive, unlike the lowercased search in ReadAppSetting. With no
                // match, the title stays empty.
                if (Settings.GetSettingValue("Product").Contains("Gmail"))
                {

                    l_strTitle = l_ResourceString.GetString("PRODUCT_TITLE_GMAIL", Settings.GetSettingValue("AppLanguage"));
                }
                else if (Settings.GetSettingValue("Product").Contains("Google"))
                {
                    l_strTitle = l_ResourceString.GetString("PRODUCT_TITLE_GOOGLE_APPS", Settings.GetSettingValue("AppLanguage"));
                }
                else if (Settings.GetSettingValue("Product").Contains("Yahoo"))
                {
                    l_strTitle = l_ResourceString.GetString("PRODUCT_TITLE_YAHOO", Settings.GetSettingValue("AppLanguage"));
                }
                else if (Settings.GetSettingValue("Product").Contains("Hotmail"))
                {
                    l_strTitle = l_ResourceString.GetString("PRODUCT_TITLE_HOTMAIL", Settings.GetSettingValue("AppLanguage"));
                }
                else if (Settings.GetSettingValue("Product").Contains("Aol"))
                {
                    l_strTitle = l_ResourceString.GetString("PRODUCT_TITLE_AOL", Settings.GetSettingValue("AppLanguage"));
                }
                Messages.ShowAlert(l_strTitle, l_ResourceString.GetString("MESSAGE_ANOTHER_INSTANCE_RUNNING", Settings.GetSettingValue("AppLanguage")), Messages.Choice.OK, Messages.IconType.ERROR);
            }
        }

        #endregion
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            m_LogObj = new ExceptionLogger("Program");
            // With any other argument count, Main returns at once and nothing is shown.
            if (args.Length == 2)
            {
                string l_EmailId = args[0];
                string l_KeyCode = args[1];

                if (CheckIfAppRunning())
                {
                    AnotherInstance l_Obj = new AnotherInstance();
                    l_Obj.ShowAnotherInstance(); 
                }
                else
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    // Application.Run blocks until the splash form closes, so the main window
                    // opens only after it.
                    Application.Run(new PrinoVex.Splash());
                    Application.Run(new SysfrmMainView(l_EmailId, l_KeyCode));
                }
            }
        }

        /// <summary>
        /// This method validates is another instance of application is running
        /// </summary>
        /// <returns></returns>
        private static bool CheckIfAppRunning()
        {
            bool l_boolIsRunning = false;

            try
            {
                // The list includes the current process itself, so more than one entry means
                // another copy is running.
                string processName = System.Diagnostics.Process.GetCurrentProcess().ProcessName;
                System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcessesByName(processName);
                if (processes.Length > 1)
                {
                    l_boolIsRunning = true;
                }
            }
            catch (Exception ex)
            {
                // A failed lookup is logged and treated as not running.
                m_LogObj.LogError("Program", "CheckIfAppRunning", ex);
            }
            return l_boolIsRunning;
        }
    }
}
