/*
 * A WinForms button with a hover effect: gray text on a shared background image when idle, and
 * white text on the theme color while the mouse is over it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MailBackup.Common;


namespace MailBackup.SysControls
{
    class SysButton : Button
    {
        public SysButton()
            : base()
        {
            // The idle gray set here must match the value OnMouseLeave restores.
            ForeColor = ColorTranslator.FromHtml("#5c5c5c");
            BackgroundImage = Constants.BtnBgImage;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            // The base call comes first so that MouseEnter subscribers still get the event.
            base.OnMouseEnter(e);
            // The image is cleared so the flat theme color shows through.
            BackgroundImage = null;
            BackColor = Constants.ThemeColor;
            ForeColor = Color.White;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Restores the constructor's look, and also sets the back color to white explicitly.
            BackgroundImage = Constants.BtnBgImage;
            BackColor = ColorTranslator.FromHtml("#ffffff");
            ForeColor = ColorTranslator.FromHtml("#5c5c5c");

        }
    }
}
