/*
 * A button whose look depends on the running product and on the mouse. Normally it shows a
 * product-specific OK image on a #d9d9d9 background with text in the theme colour; while hovered
 * it drops the image, fills with the theme colour and uses white text.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using MailBackup.Common;
using MailBackup.Properties;

namespace MailBackup.SysControls
{
    class SysButtonMessage:Button
    {
        public SysButtonMessage()
        {
            // Yahoo and Hotmail get their own images; every other product gets
            // Resources.Ok_Button.
            this.BackgroundImage = Constants.ProductName == Product.YahooBackup ? Resources.yahoo_Ok_Button : Constants.ProductName == Product.HotMailBackup ? Resources.hotmail_Ok_Button : Resources.Ok_Button;
            this.BackColor = ColorTranslator.FromHtml("#d9d9d9"); ;
            this.ForeColor = Constants.ThemeColor;            
        }

        protected override void OnMouseEnter(EventArgs e)
        {     
            base.OnMouseEnter(e);
            this.BackgroundImage = null;
            this.BackColor = Constants.ThemeColor;
            this.ForeColor = Color.White;           
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Restores the image the constructor chose; GoogleBackup shares GmailBackup's value,
            // so it takes the first branch.
            if (Constants.ProductName == Product.GmailBackup || Constants.ProductName == Product.SingleUserGoogleApps || Constants.ProductName == Product.AolBackup)
            {
                this.BackgroundImage = Resources.Ok_Button;
            }
            else if (Constants.ProductName == Product.YahooBackup)
            {
                this.BackgroundImage = Resources.yahoo_Ok_Button ;
            }
            else if (Constants.ProductName == Product.HotMailBackup)
            {
                this.BackgroundImage = Resources.hotmail_Ok_Button;
            }
            this.BackColor = ColorTranslator.FromHtml("#d9d9d9"); ;
            this.ForeColor = Constants.ThemeColor;  
        }
    }
}
