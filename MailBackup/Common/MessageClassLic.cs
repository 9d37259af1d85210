/*
 * Holds fixed text and settings for requesting a full-version license by mail, as public static
 * fields that other code reads directly. It covers the sender, separate recipient pairs for
 * testing and release, the mail host, the subject and body, and the messages shown to the user on
 * success, failure and missing input.
 */
using System;

namespace MailBackup.Common
{
    public class MessageClassLic
    {
        public static string m_strErrorMessgae = "Please enter all information.";
        public static string FromAddress = "license-sender@examplesoft.example";
        public static string ToAddress_Testing = "tester@examplesoft.example";
        public static string CCAddress_Testing = "tester@examplesoft.example";
        /// <summary>
        /// Release recipients; the testing pair above shares one address for both To and CC.
        /// </summary>
        public static string ToAddress_Release = "support@examplesoft.example";
        public static string CCAddress_Release = "license.prod@examplesoft.example";
        
        public static string Password = "<SMTP_PASSWORD>";
        public static string SmtpHostName = "mail.examplesoft.example";
        /// <summary>
        /// The body has no space or line break between its two sentences, and it ends with a
        /// newline, presumably so the order details follow on their own line.
        /// </summary>
        public static string BodyMessage = "Please send the full version license file." +
                                           "Following are details of purchase Order ID and Purchase Email ID." +
                                           "\n";
        public static string Subject = "Required License File For Full Version...";
        public static string MailSendSuccessMsg = "Request for full version License has been sent successfully. We will send you the license shortly after verification.";
        /// <summary>
        /// The failure text also tells the user to send the demo license file, which has the .Lic
        /// extension, from the application startup folder to support by hand.
        /// </summary>
        public static string FailingMessage = "Unable to send demo license file." +
                                               "Please send the all above details along with demo license file which is present in application startup path extention with .Lic to support@examplesoft.example";
        public static string ErrorMsg = "Please enter all details!!! ";
        public static string HeaderCaption = "ExampleSoft License Generator";
        public static string RegisterSuccessMsg = "License Register Successfully!!! ";
        public static string ErrorForSelectLicenseFile = "Please select the license file first";
        /// <summary>
        /// Confirmation text worded for a Yes/No prompt, where Yes closes the application.
        /// </summary>
        public static string Cancel_Prev = "Are you sure to cancel the current activity and close the application,Click Yes to close else No to continue.";
        public static string CompanyName = "ExampleSoft";
    }
}
