using System;
using System.Windows.Forms;
using Logger;
using MailBackup.Common;

namespace PrinoVex
{
    /// <summary>
    /// Start screen: shows the product name and closes itself after a moment
    /// </summary>
    public partial class Splash : Form
    {
        private static ExceptionLogger m_objLogger = new ExceptionLogger("Splash");

        public Splash()
        {
            InitializeComponent();
            try
            {
                lblProduct.Text = Settings.GetSettingValue("Company") + " " + Settings.GetSettingValue("Product");
            }
            catch (Exception ex)
            {
                m_objLogger.LogError("Splash", "Splash", ex);
            }
        }

        private void tmrClose_Tick(object sender, EventArgs e)
        {
            tmrClose.Stop();
            Close();
        }
    }
}
