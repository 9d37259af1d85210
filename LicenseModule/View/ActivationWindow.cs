using System;
using System.Windows.Forms;
using LicenseModule.Classes;

namespace LicenseModule.View
{
    /// <summary>
    /// Activation screen: takes the activation code and hands it to Activate, which shows its checks in Validatelabel
    /// </summary>
    public partial class ActivationWindow : Form
    {
        public static event Action<string> EActivateBtnClick;

        public ActivationWindow()
        {
            InitializeComponent();
            Common.m_ObjActivationWindow = this;
            new Activate();
        }

        private void btnActivate_Click(object sender, EventArgs e)
        {
            EActivateBtnClick?.Invoke(txtActivationCode.Text);
        }
    }
}
