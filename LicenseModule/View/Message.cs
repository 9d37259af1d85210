using System;
using System.Windows.Forms;

namespace LicenseModule.View
{
    /// <summary>
    /// Message box of the activation: shows lblMessage; button2 continues (raises EContinueBtnClick), button1 closes
    /// </summary>
    public partial class Message : Form
    {
        public static event Action EContinueBtnClick;

        public Message()
        {
            InitializeComponent();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            EContinueBtnClick?.Invoke();
            Close();
        }
    }
}
