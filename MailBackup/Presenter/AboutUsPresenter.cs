/*
 * Fills the About Us view's captions and links with text that depends on the app language and the
 * product. ReadResources is the one entry point: it reads localized strings from the shared
 * resource manager into the view's properties. It then picks one product-specific helper, based on
 * Constants.ProductName, to set the product website link. Each helper maps the lowercased language
 * code to a localized page and falls back to AppSettings.ProductWebsite. The presenter keeps no
 * state beyond the view it was given.
 */
using System;
using System.Linq;
using System.Text;
using MailBackup.Common;
using MailBackup.View;
using PelneFen;



namespace MailBackup.Presenter
{
    #region About_Us_Presenter
    class AboutUsPresenter
    {
        #region Private_Variables

        /// <summary>
        /// The view every method writes to, set once in the constructor.
        /// </summary>
        private AboutUs m_ObjAboutUs;
        private ClassResourceManager m_ObjResourceManager;
        #endregion
        #region Constructor
        /// <summary> 
        /// Constructor
        /// </summary>
        internal AboutUsPresenter(AboutUs p_ObjAboutUs)
        {
            // Stored without a null check, so a null view only fails later, inside ReadResources.
            m_ObjAboutUs = p_ObjAboutUs;
        }

        #endregion

        #region Main_Methods
        /// <summary>
        /// This method will load all the labels from resource file base on language specified in property of application
        /// </summary>
        
        internal void ReadResources()
        {
            // Taken fresh on each call as a local variable; the m_ObjResourceManager field is not
            // assigned here.
            ClassResourceManager ObjResourceManager = Common.Common.GetResourceManager();
            m_ObjAboutUs.LblAboutUsText = ObjResourceManager.GetString("ABOUTUS_LABLEL_ABOUTUS", AppSettings.AppLanguage);
            // Built from settings rather than resources, joined by one space. For example, a title
            // "Mail Backup" and version "5.0" give "Mail Backup 5.0".
            m_ObjAboutUs.LblAppNameText = AppSettings.ProductTitle + " " + AppSettings.VersionSequence;
            m_ObjAboutUs.LnkLblBlogText = ObjResourceManager.GetString("ABOUTUS_BLOG_LINK", AppSettings.AppLanguage);
            m_ObjAboutUs.LblBlogText = ObjResourceManager.GetString("ABOUTUS_BLOG_TEXT", AppSettings.AppLanguage);
            m_ObjAboutUs.LblCopyRightsText = ObjResourceManager.GetString("ABOUTUS_COPYRIGHT", AppSettings.AppLanguage);
            m_ObjAboutUs.LblFaqsText = ObjResourceManager.GetString("ABOUTUS_FAQ_TEXT", AppSettings.AppLanguage);
            m_ObjAboutUs.LblSupportText = ObjResourceManager.GetString("ABOUTUS_LABLEL_CONTACT_SUPPORT", AppSettings.AppLanguage);
            m_ObjAboutUs.LblTicketText = ObjResourceManager.GetString("ABOUTUS_LABLEL_SUBMIT_TICKET", AppSettings.AppLanguage);
            m_ObjAboutUs.LblWarningContentText = ObjResourceManager.GetString("ABOUT_LABEL_WARNING", AppSettings.AppLanguage);
            m_ObjAboutUs.LnkLblFaqsText = ObjResourceManager.GetString("ABOUTUS_FAQ_LINK", AppSettings.AppLanguage);
            m_ObjAboutUs.LnklblSupportText = ObjResourceManager.GetString("ABOUTUS_LABLE_SUPPORT_MAIL_ID", AppSettings.AppLanguage);

            // Exactly one of the five helpers runs. If the product matches none of them,
            // LnklblAppNameText is not assigned by this method and keeps whatever value the view
            // already had.
            if (Constants.ProductName == Product.GmailBackup)
            {
                SetGmailProductWebsite();
            }
            else if (Constants.ProductName == Product.SingleUserGoogleApps)
            {
                SetSingleUserGAppsProductWebsite();
            }
            else if (Constants.ProductName == Product.YahooBackup)
            {
                SetYahooBackupProductLink();
            }
            else if (Constants.ProductName == Product.HotMailBackup)
            {
                SetHotmailBackupProductLink();
            }
            else if (Constants.ProductName == Product.AolBackup)
            {
                SetAolBackupProductLink();
            }
           
            // These two links are read after the product branch but do not depend on it. They are
            // set the same way for every product.
            m_ObjAboutUs.LnkLblCoreDataText = ObjResourceManager.GetString("ABOUTUS_COREDATA_LINK", AppSettings.AppLanguage);
            m_ObjAboutUs.LnkLblPrinovexText = ObjResourceManager.GetString("ABOUTUS_PRINOVEX_LINK", AppSettings.AppLanguage);
        }
        #endregion

        #region Helper_Methods

        /// <summary>
        /// This method will set Hotmail backup product link.
        /// </summary>
        
        private void SetHotmailBackupProductLink()
        {
            // Any exception is caught and discarded, such as a null AppLanguage making ToLower
            // throw. In that case the link keeps its previous value and ReadResources carries on
            // with the remaining labels.
            try
            {
                // The match is on the whole lowercased code. "FR" and "fr" both match, but "fr-FR"
                // does not, and neither do "de", "pt" or "es" without a region. Those fall through
                // to the default site. For German, Portuguese and Spanish, only the
                // region-qualified forms get a localized page.
                switch (AppSettings.AppLanguage.ToLower())
                {
                    case "fr":
                        m_ObjAboutUs.LnklblAppNameText = "http://www.fr.examplesoft.example/hotmail-sauvegarde.html";
                        break;
                    case "de-de":
                        m_ObjAboutUs.LnklblAppNameText = "http://www.de.examplesoft.example/hotmail-backup.html";
                        break;
                    case "ja":
                        m_ObjAboutUs.LnklblAppNameText = "http://www.jp.examplesoft.example/hotmail-backup.html";
                        break;
                    case "pt-pt":
                        m_ObjAboutUs.LnklblAppNameText = "http://www.pt.examplesoft.example/backup-de-hotmail.html";
                        break;
                    case "es-es":
                        m_ObjAboutUs.LnklblAppNameText = "http://www.es.examplesoft.example/copia-de-seguridad-de-hotmail.html";
                        break;
                    // Used for English and for every language without its own page here.
                    default:
                        m_ObjAboutUs.LnklblAppNameText = AppSettings.ProductWebsite;
                        break;
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// This method will set Aol backup product link.
        /// </summary>
        
        private void SetAolBackupProductLink()
        {
            // Same lowercased matching and catch-and-ignore handling as the Hotmail helper; only
            // the page addresses differ.
            try
            {
                switch (AppSettings.AppLanguage.ToLower())
                {
                    case "fr":
                        m_ObjAboutUs.LnklblAppNameText = "http://www.fr.examplesoft.example/aol-sauvegarde.html";
                        break;
                    case "de-de":
                        m_ObjAboutUs.LnklblAppNameText = "http://www.de.examplesoft.example/aol-backup.html";
                        break;
                    case "ja":
                        m_ObjAboutUs.LnklblAppNameText = "http://www.jp.examplesoft.example/aol-backup.html";
                        break;
                    case "pt-pt":
                        m_ObjAboutUs.LnklblAppNameText = "http://www.pt.examplesoft.example/backup-de-aol.html";
                        break;
                    case "es-es":
                        m_ObjAboutUs.LnklblAppNameText = "http://www.es.examplesoft.example/copia-de-seguridad-de-aol.html";
                        break;
                    default:
                        m_ObjAboutUs.LnklblAppNameText = AppSettings.ProductWebsite;
                        break;
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// This method will set Yahoo backup product link.
        /// </summary>
        
        private void SetYahooBackupProductLink()
        {
            // Same five language cases and default as the other helpers; only the Yahoo page
            // addresses differ.
            try
            {
                switch (AppSettings.AppLanguage.ToLower())
                {
                    case "fr":
                        m_ObjAboutUs.LnklblAppNameText = "http://www.fr.examplesoft.example/sauvegarde-yahoo.html";
                        break;
                    case "de-de":
                        m_ObjAboutUs.LnklblAppNameText = "http://www.de.examplesoft.example/yahoo-backup.html";
                        break;
                    case "ja":
                        m_ObjAboutUs.LnklblAppNameText = "http://www.jp.examplesoft.example/yahoo-backup.html";
                        break;
                    case "pt-pt":
                        m_ObjAboutUs.LnklblAppNameText = "http://www.pt.examplesoft.example/de-yahoo-backup.html";
                        break;
                    case "es-es":
                        m_ObjAboutUs.LnklblAppNameText = "http://www.es.examplesoft.example/copia-de-seguridad-yahoo.html";
                        break;
                    default:
                        m_ObjAboutUs.LnklblAppNameText = AppSettings.ProductWebsite;
                        break;
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// This method will set Single user google apps links.
        /// </summary>
        
        private void SetSingleUserGAppsProductWebsite()
        {
            // Matches the same five codes as the other helpers. Note that the Spanish page address
            // contains a non-ASCII character.
            try
            {
                switch (AppSettings.AppLanguage.ToLower())
                {
                    case "fr":
                        m_ObjAboutUs.LnklblAppNameText = "http://www.fr.examplesoft.example/google-apps-sauvegarde-mail.html";
                        break;
                    case "de-de":
                        m_ObjAboutUs.LnklblAppNameText = "http://www.de.examplesoft.example/google-app-mail-backup.html";
                        break;
                    case "ja":
                        m_ObjAboutUs.LnklblAppNameText = "http://www.jp.examplesoft.example/google-apps-email-backup.html";
                        break;
                    case "pt-pt":
                        m_ObjAboutUs.LnklblAppNameText = "http://www.pt.examplesoft.example/google-apps-de-backup-de-e-mail.html";
                        break;
                    case "es-es":
                        m_ObjAboutUs.LnklblAppNameText = "http://www.es.examplesoft.example/google-apps-backup-de-correo-electrónico.html";
                        break;
                    default:
                        m_ObjAboutUs.LnklblAppNameText = AppSettings.ProductWebsite;
                        break;
                }
            }
            catch (Exception ex)
            {

            }

        }
        /// <summary>
        /// This method will set Gmail backup product link.
        /// </summary>
        
        private void SetGmailProductWebsite()
        {
            // Same pattern as the other helpers. "ja" is the only code that maps to the Japanese
            // site.
            try
            {
                switch (AppSettings.AppLanguage.ToLower())
                {
                    case "fr":
                        m_ObjAboutUs.LnklblAppNameText = "http://www.fr.examplesoft.example/outil-sauvegarde-de-gmail.html";
                        break;
                    case "de-de":
                        m_ObjAboutUs.LnklblAppNameText = "http://www.de.examplesoft.example/google-mail-backup-tool.html";
                        break;
                    case "ja":
                        m_ObjAboutUs.LnklblAppNameText = "http://www.jp.examplesoft.example/gmail-backup.html";
                        break;
                    case "pt-pt":
                        m_ObjAboutUs.LnklblAppNameText = "http://www.pt.examplesoft.example/ferramenta-de-backup-gmail.html";
                        break;
                    case "es-es":
                        m_ObjAboutUs.LnklblAppNameText = "http://www.es.examplesoft.example/copia-de-seguridad-gmail-tool.html";
                        break;
                    default:
                        m_ObjAboutUs.LnklblAppNameText = AppSettings.ProductWebsite;
                        break;
                }
            }
            catch (Exception ex)
            {

            }
        }
        #endregion
    }

    #endregion
}
