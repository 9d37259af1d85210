/*
 * Converts one in-memory mail item into an Outlook .msg file on disk with the Aspose.Email
 * library. The item's headers, body, attachments, recipients, sender, subject, encoding and
 * priority are first copied onto an Aspose MailMessage. That message is then converted to a
 * MapiMessage, which gets the body, sensitivity, categories, representing-sender and time
 * properties before it is saved. Embedded mail items are written to files next to the output path
 * by calling this method, or convertEmailItemToEml, with isRecursive set to 1. Every file written
 * along the way is recorded in the shared m_tempPathAttachment list. Only the outermost call, with
 * isRecursive 0, deletes those files in its finally block, after its own save has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;
using System.Diagnostics;
using System.ComponentModel;
using System.CodeDom;
using System.Runtime.CompilerServices;
using log4net;
using TORTEZA.SysMessagingItems;


namespace TORTEZA.MessagingHelper
{
    public partial class MailManipulator
    {
        #region Added For Mail Conversion
        /// <summary>
        /// Returns true only when the MAPI message was built and saved to p_msgFilePath. Almost
        /// every stage catches and logs its own errors, so a partly filled message can still be
        /// saved. The item is passed by ref because the method writes to it: its header dictionary
        /// may be created and given a Message-ID entry. p_tempFolderPath is only passed on to the
        /// nested conversions. The NoInlining attribute stops the JIT from inlining this method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool convertEmailItemToMsg(ref SysMessagingItems.Mail p_emailItem, string p_msgFilePath, string p_tempFolderPath, int isRecursive = 0)
        {
            // Stays null until FromMailMessage succeeds; if it is null at the save step, no file
            // is written and the method returns false.
            Aspose.Email.Mapi.MapiMessage l_mapiMsg = null;
            Aspose.Email.MailMessage l_mailMsg = null;
            Aspose.Email.Mapi.MapiProperty l_mapiProps = null;
            // Holds only the most recently created attachment, so the explicit Dispose near the
            // end reaches that one alone; earlier ones belong to l_mailMsg.Attachments.
            Aspose.Email.Attachment l_Attachment = null;
            Aspose.Email.MailAddress l_mailaddress = null;

            SysMessagingItems.Mail l_Email = null;
            string htmlBody = null;
            // Set to true only after Save returns without throwing.
            bool status = false;
            // The charset name found in the HTML body, or the BodyName of the item's code page;
            // when non-empty it later sets BodyEncoding on l_mailMsg.
            string strCharSet = "";
            try
            {
                
                l_mailMsg = new Aspose.Email.MailMessage();
                // Clears any MessageId the new MailMessage starts with, so the Message-ID comes
                // only from the item's headers or its InternetMessageID below.
                if (l_mailMsg.MessageId != null)
                    l_mailMsg.MessageId = null;
                // SentOn takes precedence over ReceivedDateTime, and both are marked Local. A
                // SentOn of DateTime.MaxValue passes this test and gives year 9999, which the
                // Win32 FileTime recovery in the conversion catch block checks for.
                if (p_emailItem.SentOn != DateTime.MinValue)
                {
                    l_mailMsg.Date = DateTime.SpecifyKind(p_emailItem.SentOn, DateTimeKind.Local);
                }
                else if (p_emailItem.ReceivedDateTime != DateTime.MinValue)
                {
                    l_mailMsg.Date = DateTime.SpecifyKind(p_emailItem.ReceivedDateTime, DateTimeKind.Local);
                }

                // Copies the item's stored internet headers onto the message; a null or empty
                // dictionary skips this step.
                if(p_emailItem.m_dictInternetHeaderProps != null && p_emailItem.m_dictInternetHeaderProps.Count > 0)
                {
                    addDictValuesToMsgHeader(p_emailItem.m_dictInternetHeaderProps, ref l_mailMsg, false);
                }
                // The dictionary is created on the caller's item because the item arrives by ref,
                // so the Message-ID entry added below stays with the item after the call.
                if (p_emailItem.m_dictInternetHeaderProps == null)
                    p_emailItem.m_dictInternetHeaderProps = new Dictionary<string, ArrayList>();
                string l_key = "Message-ID";
                // Adds a Message-ID header only when the stored headers lack one, using
                // InternetMessageID or an empty string. Recording it in the item's dictionary
                // afterwards means a second conversion of the same item goes through the bulk
                // header copy above instead of adding the header again.
                if (!p_emailItem.m_dictInternetHeaderProps.ContainsKey(l_key))
                {
                    Dictionary<string, ArrayList> l_tempDict = new Dictionary<string, ArrayList>();
                    ArrayList l_arrValue = new ArrayList();
                    if (!string.IsNullOrEmpty(p_emailItem.InternetMessageID))
                        l_arrValue.Add(p_emailItem.InternetMessageID);
                    else
                    {
                        l_arrValue.Add("");
                    }
                    l_tempDict.Add(l_key, l_arrValue);
                    addDictValuesToMsgHeader(l_tempDict, ref l_mailMsg, false);
                    p_emailItem.m_dictInternetHeaderProps.Add(l_key, l_arrValue);
                }

                // Chooses the text used later as the HTML body: the HTMLBody string first, then
                // the raw HTML bytes, then the RTF text. When none is present, htmlBody stays
                // null.
                if (!string.IsNullOrEmpty(p_emailItem.HTMLBody))
                {
                    strCharSet = getCharSet(p_emailItem.HTMLBody);
                    htmlBody = p_emailItem.HTMLBody;
                }
                else if (p_emailItem.ByteArrHtmlBody != null && p_emailItem.ByteArrHtmlBody.Length > 0)
                {
                    // The bytes are decoded as UTF-8 once only to search for a declared charset;
                    // the final decode below uses the encoding chosen here.
                    String l_htmlBody = new UTF8Encoding().GetString(p_emailItem.ByteArrHtmlBody);
                    strCharSet = getCharSet(l_htmlBody);
                    Encoding l_encbady = null;
                    // A known code page overrides any charset in the markup, and its BodyName
                    // replaces strCharSet. For example, code page 65001 gives BodyName "utf-8".
                    if (p_emailItem.InternetCodepage != -1)
                    {
                        l_encbady = Encoding.GetEncoding(p_emailItem.InternetCodepage);
                        strCharSet = l_encbady.BodyName;

                    }
                    else
                    {
                        // A charset mentioning "unicode", or none at all, falls back to UTF-8. Any
                        // other name is resolved by Encoding.GetEncoding, which throws for an
                        // unknown name; that exception aborts this method through the outer catch.
                        if (strCharSet.Contains("unicode") || strCharSet.Trim() == "")
                            l_encbady = Encoding.GetEncoding("utf-8");
                        else
                        {
                            l_encbady = Encoding.GetEncoding(strCharSet);
                            l_mailMsg.BodyEncoding = l_encbady;
                        }
                    }
                    // Decodes the original bytes again, this time with the chosen encoding.
                    htmlBody = l_encbady.GetString(p_emailItem.ByteArrHtmlBody);
                }
                else if (!string.IsNullOrEmpty(p_emailItem.RTFBody))
                {
                    // When there is no HTML, the RTF text is stored in htmlBody. It becomes the
                    // body only if the body-format switch below picks the HTML path.
                    try
                    {
                        htmlBody = p_emailItem.RTFBody;
                    }
                    catch (Exception ex)
                    {
                    }
                }

                #region "Adding Attachment From Meta Wrapper"
                try
                {

                    // A failure outside the per-attachment handling is logged here, and conversion
                    // continues without the remaining attachments.
                    if (p_emailItem.Attachments != null && p_emailItem.Attachments.Count > 0)
                    {
                        // m_tempPathAttachment is shared with the nested calls, so every file
                        // written at any depth lands in one list for the outermost call to delete.
                        if (m_tempPathAttachment == null)
                            m_tempPathAttachment = new List<string>();
                        string l_FileName = string.Empty;
                        string l_filepath = string.Empty;
                        string l_FileExtension = string.Empty;
                        string l_tempFilePath = string.Empty;
                        String l_newName = String.Empty;
                        Boolean convStatus = false;
                        foreach (Attachment attachment in p_emailItem.Attachments)
                        {
                            if (attachment != null)
                            {
                                // Characters that are invalid in file names are stripped from the
                                // declared extension. When the result is empty, the extension from
                                // Attachment_Path is used instead.
                                l_FileExtension = removePathChars(attachment.Extension);
                                l_FileName = attachment.FileName;

                                try
                                {

                                    try
                                    {
                                        string tmpFileName = string.Empty;
                                        if (string.IsNullOrEmpty(l_FileExtension))
                                        {
                                            if (!string.IsNullOrEmpty(attachment.Attachment_Path))
                                            {
                                                //generating extension from attachment  item path. 
                                                l_FileExtension = System.IO.Path.GetExtension(attachment.Attachment_Path);
                                            }
                                        }
                                        // The file name on disk is a fresh GUID plus an extension,
                                        // taken from Extension, then from FileName and then from
                                        // DisplayName. This keeps the attachment's own name, which
                                        // may be odd, off the disk, and the GUID makes name
                                        // clashes unlikely.
                                        if (!string.IsNullOrEmpty(attachment.Extension))
                                        {
                                            tmpFileName = System.Guid.NewGuid().ToString() + attachment.Extension;
                                        }
                                        else if (!string.IsNullOrEmpty(System.IO.Path.GetExtension(attachment.FileName)))
                                        {
                                            tmpFileName = System.Guid.NewGuid().ToString() + System.IO.Path.GetExtension(attachment.FileName);
                                        }
                                        if (string.IsNullOrEmpty(tmpFileName))
                                        {
                                            if (!string.IsNullOrEmpty(attachment.Extension))
                                            {
                                                tmpFileName = System.Guid.NewGuid().ToString() + attachment.Extension;
                                            }
                                            else if (!string.IsNullOrEmpty(System.IO.Path.GetExtension(attachment.DisplayName)))
                                            {
                                                tmpFileName = System.Guid.NewGuid().ToString() + System.IO.Path.GetExtension(attachment.DisplayName);
                                            }
                                        }
                                        // For example, "<guid>.pdf" gives l_FileName "<guid>". If
                                        // no extension source exists, tmpFileName stays empty,
                                        // l_FileName becomes empty, and it is later replaced by
                                        // "Untitled".
                                        tmpFileName = removeInvalidChar(removePathChars(tmpFileName));
                                        if (tmpFileName.Contains("."))
                                            l_FileName = tmpFileName.Substring(0, tmpFileName.LastIndexOf("."));
                                        else
                                            l_FileName = tmpFileName;

                                    }
                                    catch (Exception Ex)
                                    {
                                        // Fallback name: the part before the last '.' of FileName,
                                        // DisplayName or FileNameLong, in that order. If that name
                                        // has no '.', LastIndexOf returns -1, Substring throws,
                                        // and the inner catch leaves l_FileName as the FileName
                                        // assigned above.
                                        try
                                        {
                                            if (!string.IsNullOrEmpty(attachment.FileName))
                                                l_FileName = attachment.FileName.Substring(0, attachment.FileName.LastIndexOf('.'));
                                            else if (!string.IsNullOrEmpty(attachment.DisplayName))
                                                l_FileName = attachment.DisplayName.Substring(0, attachment.DisplayName.LastIndexOf('.'));
                                            else if (!string.IsNullOrEmpty(attachment.FileNameLong))
                                                l_FileName = attachment.FileNameLong.Substring(0, attachment.FileNameLong.LastIndexOf('.'));
                                        }
                                        catch (Exception ex)
                                        { }

                                    }
                                    // There are three paths: embedded mail items are converted
                                    // recursively, other embedded items are written from their
                                    // bytes with a default ".eml" extension, and ordinary
                                    // attachments are written from their bytes with no default
                                    // extension.
                                    if (attachment.IsEmbeded)
                                    {
                                        // The comparison uses the exact runtime type name in lower
                                        // case, so only objects whose type is exactly
                                        // SysMessagingItems.Mail take the recursive path; any
                                        // other embedded object falls to the byte-array branch.
                                        if (attachment.EmbeddedMessage != null && attachment.EmbeddedMessage.GetType().ToString().ToLower().Equals("torteza.sysmessagingitems.mail"))
                                        {

                                            int i = 1;
                                            string dir = System.IO.Path.GetDirectoryName(p_msgFilePath);
                                            // An embedded mail with no known extension is saved as
                                            // .eml, so the recursive call below goes through
                                            // convertEmailItemToEml.
                                            if (l_FileExtension == "")
                                            {
                                                l_FileExtension = ".eml";
                                            }
                                            l_FileName = removePathChars(l_FileName);
                                            if (string.IsNullOrEmpty(l_FileName))
                                                l_FileName = "Untitled";

                                            // The nested file goes in the output file's folder,
                                            // not in p_tempFolderPath. A counter is appended until
                                            // the name is free: if "Untitled.eml" exists, the loop
                                            // tries "Untitled1.eml", then "Untitled2.eml", and so
                                            // on.
                                            l_filepath = dir + "\\" + l_FileName + l_FileExtension;
                                            while (File.Exists(l_filepath))
                                                l_filepath = dir + "\\" + l_FileName + i++ + l_FileExtension;
                                            l_Email = attachment.EmbeddedMessage as SysMessagingItems.Mail;
                                            // Passing 1 as isRecursive makes the nested call
                                            // record its own output path in m_tempPathAttachment
                                            // and leave deletion to this outermost call. A ".msg"
                                            // extension recurses into this method; any other
                                            // extension goes to the EML converter.
                                            if (l_FileExtension == ".msg")
                                            {
                                                convStatus = convertEmailItemToMsg(ref l_Email, l_filepath, p_tempFolderPath, 1);
                                            }
                                            else
                                            {
                                                convStatus = convertEmailItemToEml(ref l_Email, l_filepath, p_tempFolderPath, 1);
                                            }
                                            // If the nested conversion fails, the embedded mail is
                                            // not attached.
                                            if (convStatus)
                                            {
                                                // A hidden attachment with a ContentID is attached
                                                // inline with that Content-ID, so the HTML body can
                                                // refer to it. A null ContentID also passes the !=
                                                // "" test.
                                                if (attachment.Hidden && attachment.ContentID != "")
                                                {
                                                    l_Attachment = new Aspose.Email.Attachment(l_filepath);
                                                    if (!string.IsNullOrEmpty(attachment.FileName))
                                                    {
                                                        // The declared FileName is kept, and the extension
                                                        // is appended only when the name doesn't already end
                                                        // with it. The check is case-sensitive, so "invoice"
                                                        // becomes "invoice.msg" and "invoice.MSG" becomes
                                                        // "invoice.MSG.msg".
                                                        if (!string.IsNullOrEmpty(l_FileExtension) && !attachment.FileName.EndsWith(l_FileExtension))
                                                        {
                                                            l_Attachment.Name = attachment.FileName + l_FileExtension;
                                                        }
                                                        else
                                                            l_Attachment.Name = attachment.FileName;
                                                    }
                                                    else
                                                    {
                                                        l_Attachment.Name = attachment.DisplayName + l_FileExtension;
                                                    }
                                                    l_Attachment.ContentId = attachment.ContentID;
                                                    // The disposition file name falls back to the full
                                                    // temporary path when the library left it empty.
                                                    if (string.IsNullOrEmpty(l_Attachment.ContentDisposition.FileName))
                                                        l_Attachment.ContentDisposition.FileName = l_filepath;
                                                    l_Attachment.ContentDisposition.Inline = true;
                                                    l_Attachment.ContentDisposition.CreationDate = attachment.CreationTime;
                                                    l_Attachment.ContentDisposition.Size = attachment.FileSize;
                                                    l_mailMsg.Attachments.Add(l_Attachment);
                                                    // The file must stay on disk until the outer Save.
                                                    // The finally block of the outermost call deletes
                                                    // it.
                                                    m_tempPathAttachment.Add(l_filepath);
                                                }
                                                else
                                                {
                                                    // Same naming as the inline case, but attached as a
                                                    // regular, non-inline attachment without a
                                                    // Content-ID.
                                                    l_Attachment = new Aspose.Email.Attachment(l_filepath);
                                                    if (!string.IsNullOrEmpty(attachment.FileName))
                                                    {
                                                        if (!string.IsNullOrEmpty(l_FileExtension) && !attachment.FileName.EndsWith(l_FileExtension))
                                                        {
                                                            l_Attachment.Name = attachment.FileName + l_FileExtension;
                                                        }
                                                        else
                                                            l_Attachment.Name = attachment.FileName;
                                                    }
                                                    else
                                                    {
                                                        l_Attachment.Name = attachment.DisplayName + l_FileExtension;
                                                    }
                                                    if (string.IsNullOrEmpty(l_Attachment.ContentDisposition.FileName))
                                                        l_Attachment.ContentDisposition.FileName = l_filepath;
                                                    l_Attachment.ContentDisposition.Inline = false;
                                                    l_Attachment.ContentDisposition.CreationDate = attachment.CreationTime;
                                                    l_Attachment.ContentDisposition.Size = attachment.FileSize;
                                                    l_mailMsg.Attachments.Add(l_Attachment);
                                                    m_tempPathAttachment.Add(l_filepath);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // An embedded object that is not a Mail is written
                                            // from its raw bytes. When AsArray is null, the
                                            // attachment is skipped without logging.
                                            try
                                            {
                                                if (attachment.AsArray != null)
                                                {
                                                    int i = 1;
                                                    string dir = System.IO.Path.GetDirectoryName(p_msgFilePath);
                                                    if (l_FileExtension == "")
                                                    {
                                                        l_FileExtension = ".eml";
                                                    }
                                                    l_FileName = removeInvalidChar(removePathChars(l_FileName));
                                                    if (string.IsNullOrEmpty(l_FileName))
                                                        l_FileName = "Untitled";
                                                    l_filepath = dir + "\\" + l_FileName + l_FileExtension;
                                                    while (File.Exists(l_filepath))
                                                        l_filepath = dir + "\\" + l_FileName + i++ + l_FileExtension;

                                                    l_newName = l_filepath;
                                                    // The bytes are written to disk first, because the
                                                    // Aspose attachment is constructed from the file
                                                    // path.
                                                    File.WriteAllBytes(l_newName, attachment.AsArray);
                                                    if (attachment.Hidden && attachment.ContentID != "")
                                                    {
                                                        l_Attachment = new Aspose.Email.Attachment(l_newName);
                                                        if (!string.IsNullOrEmpty(attachment.FileName))
                                                        {
                                                            // For hidden inline attachments the rule differs
                                                            // from the other cases: l_FileExtension is appended
                                                            // only when FileName has no extension at all,
                                                            // whatever that extension is.
                                                            if (string.IsNullOrEmpty(System.IO.Path.GetExtension(attachment.FileName)))
                                                            {
                                                                l_Attachment.Name = attachment.FileName + l_FileExtension;
                                                            }
                                                            else
                                                                l_Attachment.Name = attachment.FileName;
                                                        }
                                                        else
                                                        {
                                                            l_Attachment.Name = attachment.DisplayName + l_FileExtension;
                                                        }
                                                        l_Attachment.ContentId = attachment.ContentID;
                                                        if (string.IsNullOrEmpty(l_Attachment.ContentDisposition.FileName))
                                                            l_Attachment.ContentDisposition.FileName = l_newName;
                                                        l_Attachment.ContentDisposition.Inline = true;
                                                        l_Attachment.ContentDisposition.CreationDate = attachment.CreationTime;
                                                        l_Attachment.ContentDisposition.Size = attachment.FileSize;
                                                        l_mailMsg.Attachments.Add(l_Attachment);
                                                        m_tempPathAttachment.Add(l_newName);
                                                    }
                                                    else
                                                    {
                                                        l_Attachment = new Aspose.Email.Attachment(l_newName);
                                                        if (!string.IsNullOrEmpty(attachment.FileName))
                                                        {
                                                            if (!string.IsNullOrEmpty(l_FileExtension) && !attachment.FileName.EndsWith(l_FileExtension))
                                                            {
                                                                l_Attachment.Name = attachment.FileName + l_FileExtension;
                                                            }
                                                            else
                                                                l_Attachment.Name = attachment.FileName;
                                                        }
                                                        else
                                                        {
                                                            l_Attachment.Name = attachment.DisplayName + l_FileExtension;
                                                        }
                                                        if (string.IsNullOrEmpty(l_Attachment.ContentDisposition.FileName))
                                                            l_Attachment.ContentDisposition.FileName = l_newName;
                                                        l_Attachment.ContentDisposition.Inline = false;
                                                        l_Attachment.ContentDisposition.CreationDate = attachment.CreationTime;
                                                        l_Attachment.ContentDisposition.Size = attachment.FileSize;
                                                        l_mailMsg.Attachments.Add(l_Attachment);
                                                        m_tempPathAttachment.Add(l_newName);
                                                    }

                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                // An error while writing or attaching one embedded
                                                // object is logged, and the loop moves on to the
                                                // next attachment.
                                                m_objLogFile.Error(ex.Message + "\n" + ex.StackTrace);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // An ordinary attachment with no byte content is skipped
                                        // without any log entry.
                                        try
                                        {
                                            if (attachment.AsArray != null)
                                            {
                                                int i = 1;
                                                string dir = System.IO.Path.GetDirectoryName(p_msgFilePath);

                                                l_FileName = removeInvalidChar(removePathChars(l_FileName));
                                                if (string.IsNullOrEmpty(l_FileName))
                                                    l_FileName = "Untitled";

                                                // Unlike the embedded branches, no default extension
                                                // is supplied, so a missing extension gives a file
                                                // such as "Untitled" or "Untitled1".
                                                l_filepath = dir + "\\" + l_FileName + l_FileExtension;
                                                while (File.Exists(l_filepath))
                                                    l_filepath = dir + "\\" + l_FileName + i++ + l_FileExtension;
                                                l_newName = l_filepath;
                                                File.WriteAllBytes(l_newName, attachment.AsArray);

                                                // The inline and regular cases name the attachment
                                                // in the same way as the embedded-object branch
                                                // above.
                                                if (attachment.Hidden && attachment.ContentID != "")
                                                {
                                                    l_Attachment = new Aspose.Email.Attachment(l_newName);
                                                    if (!string.IsNullOrEmpty(attachment.FileName))
                                                    {
                                                        if (string.IsNullOrEmpty(System.IO.Path.GetExtension(attachment.FileName)))
                                                        {
                                                            l_Attachment.Name = attachment.FileName + l_FileExtension;
                                                        }
                                                        else
                                                            l_Attachment.Name = attachment.FileName;
                                                    }
                                                    else
                                                    {
                                                        l_Attachment.Name = attachment.DisplayName + l_FileExtension;
                                                    }
                                                    l_Attachment.ContentId = attachment.ContentID;
                                                    if (string.IsNullOrEmpty(l_Attachment.ContentDisposition.FileName))
                                                        l_Attachment.ContentDisposition.FileName = l_newName;
                                                    l_Attachment.ContentDisposition.Inline = true;
                                                    l_Attachment.ContentDisposition.CreationDate = attachment.CreationTime;
                                                    l_Attachment.ContentDisposition.Size = attachment.FileSize;
                                                    l_mailMsg.Attachments.Add(l_Attachment);
                                                    m_tempPathAttachment.Add(l_newName);
                                                }
                                                else
                                                {
                                                    l_Attachment = new Aspose.Email.Attachment(l_newName);
                                                    if (!string.IsNullOrEmpty(attachment.FileName))
                                                    {
                                                        if (!string.IsNullOrEmpty(l_FileExtension) && !attachment.FileName.EndsWith(l_FileExtension))
                                                        {
                                                            l_Attachment.Name = attachment.FileName + l_FileExtension;
                                                        }
                                                        else
                                                            l_Attachment.Name = attachment.FileName;
                                                    }
                                                    else
                                                    {
                                                        l_Attachment.Name = attachment.DisplayName + l_FileExtension;
                                                    }
                                                    if (string.IsNullOrEmpty(l_Attachment.ContentDisposition.FileName))
                                                        l_Attachment.ContentDisposition.FileName = l_newName;
                                                    l_Attachment.ContentDisposition.Inline = false;
                                                    l_Attachment.ContentDisposition.CreationDate = attachment.CreationTime;
                                                    l_Attachment.ContentDisposition.Size = attachment.FileSize;
                                                    l_mailMsg.Attachments.Add(l_Attachment);
                                                    m_tempPathAttachment.Add(l_newName);
                                                }

                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            m_objLogFile.Error(ex.Message + "\n" + ex.StackTrace);
                                        }
                                    }

                                }
                                catch (Exception Ex)
                                {
                                    // A failure in one attachment, including one from the
                                    // recursive conversion, is logged, and processing goes on with
                                    // the next attachment.
                                    m_objLogFile.Error(Ex.Message + "\n" + Ex.StackTrace);
                                    continue;
                                }
                            }
                        }
                    }

                }
                catch (Exception Ex)
                {
                    m_objLogFile.Error(Ex.Message + "\n" + Ex.StackTrace);
                }
                #endregion
                // Reused by the BCC, CC and To sections and reset to null after each one.
                Aspose.Email.MailAddress l_ma = null;

                #region "BCC Code"
                try
                {
                    if (!string.IsNullOrEmpty(p_emailItem.BCC))
                    {
                        if (p_emailItem.BCC.Contains(";") || p_emailItem.BCC.Contains(","))
                        {
                            string[] allBCC = null;
                            List<string> newBCC = new List<string>();
                            if (p_emailItem.BCC.Contains(";"))
                                allBCC = p_emailItem.BCC.Trim().Split(';');
                            else if (p_emailItem.BCC.Contains(","))
                                allBCC = p_emailItem.BCC.Trim().Split(',');
                            if (allBCC != null && allBCC.Length > 0)
                            {
                                foreach (string s in allBCC)
                                {
                                    if (!string.IsNullOrEmpty(s.Trim()))
                                    {
                                        newBCC.Add(s);
                                    }
                                }
                            }

                            foreach (string bcc in newBCC)
                            {
                                if (!string.IsNullOrEmpty(bcc))
                                {
                                    if (bcc.Contains("@"))
                                    {
                                        // An entry with both '@' and angle brackets is first
                                        // passed as a string, so the library parses the display
                                        // name and address. If that throws, it falls through to
                                        // the explicit constructor below.
                                        if (bcc.Contains("<") && bcc.Contains(">"))
                                        {
                                            try
                                            {
                                                l_mailMsg.Bcc.Add(bcc);
                                                continue;
                                            }
                                            catch (Exception)
                                            {
                                                //we should surely have a new displayname and email address here..otherwise here can not fail...
                                            }
                                        }
                                        // An entry with '@' but no usable brackets becomes an
                                        // address whose value and display name are both the whole
                                        // entry.
                                        l_ma = new Aspose.Email.MailAddress(bcc, bcc, true);
                                    }
                                    else
                                    {
                                        // An entry without '@' is added through the three-argument
                                        // constructor with an empty first argument and the entry
                                        // as the second.
                                        l_ma = new Aspose.Email.MailAddress("", bcc, true);
                                    }
                                    l_mailMsg.Bcc.Add(l_ma);
                                }
                            }
                        }
                        else
                        {
                            // A single recipient containing '@' and no "CN=" is parsed normally.
                            // Anything else, such as a value with "CN=", uses the overload with a
                            // true flag.
                            if (p_emailItem.BCC.Contains("@") && !p_emailItem.BCC.Contains("CN="))
                            {
                                l_mailMsg.Bcc.Add(new Aspose.Email.MailAddress((p_emailItem.BCC).ToString()));
                            }
                            else
                            {
                                l_mailMsg.Bcc.Add(new Aspose.Email.MailAddress((p_emailItem.BCC).ToString(), true));
                            }
                        }
                    }

                    l_ma = null;
                }
                catch (Exception ex2)
                {
                    // Recipient errors are logged at Debug level only, so one bad address in a
                    // list leaves the BCC list partly filled and the message is still built.
                    m_objLogFile.Debug(ex2 + "Problem while setting bcc in Messaging Helper");
                }
                #endregion

                #region "CC Code"
                try
                {
                    // CC uses the same splitting and address rules as BCC.
                    if (!string.IsNullOrEmpty(p_emailItem.CC))
                    {
                        if (p_emailItem.CC.Contains(";") || p_emailItem.CC.Contains(","))
                        {
                            string[] allcc = null;
                            List<string> newCC = new List<string>();
                            if (p_emailItem.CC.Contains(";"))
                                allcc = p_emailItem.CC.Trim().Split(';');
                            else if (p_emailItem.CC.Contains(","))
                                allcc = p_emailItem.CC.Trim().Split(',');
                            if (allcc != null && allcc.Length > 0)
                            {
                                foreach (string s in allcc)
                                {
                                    if (!string.IsNullOrEmpty(s.Trim()))
                                    {
                                        newCC.Add(s);
                                    }
                                }
                            }

                            foreach (string cc in newCC)
                            {
                                if (!string.IsNullOrEmpty(cc))
                                {
                                    if (cc.Contains("@"))
                                    {
                                        if (cc.Contains("<") && cc.Contains(">"))
                                        {
                                            try
                                            {
                                                l_mailMsg.CC.Add(cc);
                                                continue;
                                            }
                                            catch (Exception)
                                            {
                                                //we should surely have a new displayname and email address here..otherwise here can not fail...
                                            }
                                        }
                                        l_ma = new Aspose.Email.MailAddress(cc, cc, true);
                                    }
                                    else
                                    {
                                        l_ma = new Aspose.Email.MailAddress("", cc, true);
                                    }
                                    l_mailMsg.CC.Add(l_ma);
                                }
                            }
                        }
                        else
                        {
                            if (p_emailItem.CC.Contains("@") && !p_emailItem.CC.Contains("CN="))
                            {
                                l_mailMsg.CC.Add(new Aspose.Email.MailAddress((p_emailItem.CC).ToString()));
                            }
                            else
                            {
                                l_mailMsg.CC.Add(new Aspose.Email.MailAddress((p_emailItem.CC).ToString(), true));
                            }
                        }
                    }

                    l_ma = null;
                }
                catch (Exception ex3)
                {
                    m_objLogFile.Debug(ex3 + "Problem while setting cc in Messaging Helper");
                }
                #endregion

                #region "To Code"
                try
                {
                    // The To list uses the same splitting and address rules as BCC and CC.
                    if (!string.IsNullOrEmpty(p_emailItem.To))
                    {
                        if (p_emailItem.To.Contains(";") || p_emailItem.To.Contains(","))
                        {
                            string[] allTo = null;
                            List<string> tmpNewTo = new List<string>();
                            if (p_emailItem.To.Contains(";"))
                                allTo = p_emailItem.To.Trim().Split(';');
                            else if (p_emailItem.To.Contains(","))
                                allTo = p_emailItem.To.Trim().Split(',');
                            if (allTo != null && allTo.Length > 0)
                            {
                                foreach (string s in allTo)
                                {
                                    if (!string.IsNullOrEmpty(s.Trim()))
                                    {
                                        tmpNewTo.Add(s);
                                    }
                                }
                            }

                            foreach (string tmpTo in tmpNewTo)
                            {
                                if (!string.IsNullOrEmpty(tmpTo))
                                {
                                    if (tmpTo.Contains("@"))
                                    {
                                        if (tmpTo.Contains("<") && tmpTo.Contains(">"))
                                        {
                                            try
                                            {
                                                l_mailMsg.To.Add(tmpTo);
                                                continue;
                                            }
                                            catch (Exception)
                                            {
                                                //we should surely have a new displayname and email address here..otherwise here can not fail...
                                            }
                                        }
                                        l_ma = new Aspose.Email.MailAddress(tmpTo, tmpTo, true);
                                    }
                                    else
                                    {
                                        l_ma = new Aspose.Email.MailAddress("", tmpTo, true);
                                    }
                                    l_mailMsg.To.Add(l_ma);
                                }
                            }
                        }
                        else
                        {
                            if (p_emailItem.To.Contains("@") && !p_emailItem.To.Contains("CN="))
                            {
                                l_mailMsg.To.Add(new Aspose.Email.MailAddress((p_emailItem.To).ToString()));
                            }
                            else
                            {
                                l_mailMsg.To.Add(new Aspose.Email.MailAddress((p_emailItem.To).ToString(), true));
                            }
                        }
                    }
                    l_ma = null;
                }
                catch (Exception ex4)
                {
                    m_objLogFile.Debug(ex4 + "Problem while setting TO in Messaging Helper");
                }
                #endregion

                #region "From Code"
                try
                {
                    // A sender address containing '@' is paired with SenderName. A null SenderName
                    // also passes the != "" test and goes into the two-argument constructor.
                    if (!string.IsNullOrEmpty(p_emailItem.SenderEmailAddress) && p_emailItem.SenderEmailAddress.Contains("@"))
                    {
                        if (p_emailItem.SenderName != "" && p_emailItem.SenderEmailAddress != "")
                        {
                            l_mailaddress = new Aspose.Email.MailAddress(p_emailItem.SenderEmailAddress, p_emailItem.SenderName);
                        }
                        else
                            l_mailaddress = new Aspose.Email.MailAddress(p_emailItem.SenderEmailAddress);
                    }
                    else
                    {
                        // With no usable address, SenderName alone becomes the From address
                        // through the flagged overload. When SenderName is also null, no From is
                        // set.
                        if (p_emailItem.SenderName != null)
                        {
                            l_mailaddress = new Aspose.Email.MailAddress(p_emailItem.SenderName, true);
                        }
                    }

                    if (l_mailaddress != null)
                    {
                        l_mailMsg.From = l_mailaddress;
                    }
                }
                catch (Exception ex5)
                {
                    m_objLogFile.Debug(ex5 + "Problem while setting FROM in Messaging Helper");
                }
                #endregion

                // An empty subject leaves the library's default in place.
                if (!string.IsNullOrEmpty(p_emailItem.Subject))
                    l_mailMsg.Subject = p_emailItem.Subject;

                try
                {
                    // The charset chosen above sets the body encoding. If Encoding.GetEncoding
                    // rejects the name, the catch only recomputes strCharSet from InternetCodepage
                    // and ignores any failure there.
                    if (strCharSet != "")
                    {
                        Encoding l_encbady = Encoding.GetEncoding(strCharSet);
                        l_mailMsg.BodyEncoding = l_encbady;
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        Encoding l_encbady = Encoding.GetEncoding(p_emailItem.InternetCodepage);
                        strCharSet = l_encbady.BodyName;
                    }
                    catch (Exception ex1)
                    { }
                }

                {
                    //=============================Setting MailMessage Properties====================/ 

                    try
                    {
                        // Importance 0, 1 and 2 map to Low, Normal and High. Any other value
                        // leaves the default priority.
                        switch (p_emailItem.Importance)
                        {
                            case 0:
                                l_mailMsg.Priority = Aspose.Email.MailPriority.Low;
                                break;
                            case 1:
                                l_mailMsg.Priority = Aspose.Email.MailPriority.Normal;
                                break;
                            case 2:
                                l_mailMsg.Priority = Aspose.Email.MailPriority.High;
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                    }

                }
                try
                {
                    #region -> Mapi Message For Msg

                    // The conversion uses a Unicode-format MSG with compressed body storage. Any
                    // exception from here to the end of the time properties goes to the catch that
                    // follows this try.
                    Aspose.Email.Mapi.MapiConversionOptions l_mapiConverionOptions = new Aspose.Email.Mapi.MapiConversionOptions();
                    l_mapiConverionOptions.UseBodyCompression = true;
                    l_mapiConverionOptions.Format = Aspose.Email.Mapi.OutlookMessageFormat.Unicode;
                    l_mapiMsg = Aspose.Email.Mapi.MapiMessage.FromMailMessage(l_mailMsg, l_mapiConverionOptions);
                    // Drops the PR_HTML property produced by the conversion. The MAPI body is then
                    // set only through SetBodyContent below, because htmlBody was never placed on
                    // l_mailMsg.
                    l_mapiMsg.Properties.Remove(Aspose.Email.Mapi.MapiPropertyTag.PR_HTML);
                    try
                    {
                        // Raw transport headers are stored as UTF-16 bytes, and failures there are
                        // ignored.
                        if (!string.IsNullOrEmpty(p_emailItem.TransportMessageHeader))
                        {
                            l_mapiProps = new Aspose.Email.Mapi.MapiProperty(Aspose.Email.Mapi.MapiPropertyTag.PR_TRANSPORT_MESSAGE_HEADERS,Encoding.Unicode.GetBytes(p_emailItem.TransportMessageHeader));
                            l_mapiMsg.SetProperty(l_mapiProps);
                            l_mapiProps = null;
                        }

                    }
                    catch (Exception ex)
                    { }
                    try
                    {
                        // An explicit body format picks a single source. For a plain-text format,
                        // Body is used first, then BodyPrefix. For the HTML format, htmlBody is
                        // used, and it may hold the RTF text copied earlier.
                        if (p_emailItem.BodyFormat != MessageBodyFormat.olFormatUnspecified)
                        {
                            switch (p_emailItem.BodyFormat)
                            {
                                case MessageBodyFormat.olFormatPlain:
                                    if (!string.IsNullOrEmpty(p_emailItem.Body))
                                    {
                                        l_mapiMsg.SetBodyContent(p_emailItem.Body, Aspose.Email.Mapi.BodyContentType.PlainText);
                                    }
                                    else if (!string.IsNullOrEmpty(p_emailItem.BodyPrefix))
                                    {
                                        l_mapiMsg.SetBodyContent(p_emailItem.BodyPrefix, Aspose.Email.Mapi.BodyContentType.PlainText);
                                    }
                                    break;
                                case MessageBodyFormat.olFormatHTML:
                                    l_mapiMsg.SetBodyContent(htmlBody, Aspose.Email.Mapi.BodyContentType.Html);
                                    break;
                                case MessageBodyFormat.olFormatRichText:
                                    l_mapiMsg.SetBodyContent(p_emailItem.RTFBody, Aspose.Email.Mapi.BodyContentType.Rtf);
                                    break;
                            }

                        }
                        else
                        {
                            // With no stated format, the first non-empty source wins, in this
                            // order: RTF, HTML, plain Body, then BodyPrefix.
                            if (!string.IsNullOrEmpty(p_emailItem.RTFBody))
                            {
                                l_mapiMsg.SetBodyContent(p_emailItem.RTFBody, Aspose.Email.Mapi.BodyContentType.Rtf);
                            }
                            else if (!string.IsNullOrEmpty(htmlBody))
                            {
                                l_mapiMsg.SetBodyContent(htmlBody, Aspose.Email.Mapi.BodyContentType.Html);
                            }
                            else if (!string.IsNullOrEmpty(p_emailItem.Body))
                            {
                                l_mapiMsg.SetBodyContent(p_emailItem.Body, Aspose.Email.Mapi.BodyContentType.PlainText);
                            }
                            else if (!string.IsNullOrEmpty(p_emailItem.BodyPrefix))
                            {
                                l_mapiMsg.SetBodyContent(p_emailItem.BodyPrefix, Aspose.Email.Mapi.BodyContentType.PlainText);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Body errors are rethrown to the conversion catch below. There they are
                        // logged and the MAPI message is discarded, unless the message text names
                        // the Win32 FileTime error.
                        throw;
                    }

                    //=============================Setting Other MapiMessageProperties=================
                    l_mapiProps = new Aspose.Email.Mapi.MapiProperty(Aspose.Email.Mapi.MapiPropertyTag.PR_SENSITIVITY, BitConverter.GetBytes((int)p_emailItem.Sensitivity));
                    // Sensitivity is stored as a 4-byte integer from BitConverter, in the
                    // machine's byte order.
                    l_mapiMsg.SetProperty(l_mapiProps);
                    l_mapiProps = null;
                    #region -> Adding Other Sender info & Time Properties

                    // Categories are split on ';', empty entries are dropped and each one is
                    // trimmed. For example, "Red; Blue;;" gives ["Red", "Blue"]. Errors here are
                    // ignored.
                    if (!string.IsNullOrEmpty(p_emailItem.Categories))
                    {
                        try
                        {
                            var data = p_emailItem.Categories.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                            l_mapiMsg.Categories = data.AsQueryable().Select(category => category.Trim()).ToArray();
                            data = null; //freeing up memory.
                        }
                        catch (Exception kex)
                        { }
                    }
                    // On-behalf-of details are copied only when present, so the
                    // representing-sender values from the conversion are otherwise kept.
                    if (!string.IsNullOrEmpty(p_emailItem.SentOnBehalfOfEmailAddress))
                    {
                        l_mapiMsg.SentRepresentingEmailAddress = p_emailItem.SentOnBehalfOfEmailAddress;
                    }
                    if (!string.IsNullOrEmpty(p_emailItem.SentOnBehalfOfName))
                    {
                        l_mapiMsg.SentRepresentingName = p_emailItem.SentOnBehalfOfName;
                    }
                    // Submit and delivery times are set separately, unlike l_mailMsg.Date, which
                    // holds only one of them.
                    if (p_emailItem.SentOn != DateTime.MinValue)
                    {
                        l_mapiMsg.ClientSubmitTime = p_emailItem.SentOn;
                    }
                    if (p_emailItem.ReceivedDateTime != DateTime.MinValue)
                    {
                        l_mapiMsg.DeliveryTime = p_emailItem.ReceivedDateTime;
                    }
                    // DateTime.MinValue and MaxValue are skipped. The remaining values go through
                    // convertDateTime to build the property.
                    if (p_emailItem.CreationTime != DateTime.MinValue && p_emailItem.CreationTime != DateTime.MaxValue)
                    {
                        l_mapiProps = new Aspose.Email.Mapi.MapiProperty(Aspose.Email.Mapi.MapiPropertyTag.PR_CREATION_TIME, convertDateTime(p_emailItem.CreationTime));
                        l_mapiMsg.SetProperty(l_mapiProps);
                        l_mapiProps = null;
                    }

                    // The last-modification time follows the same MinValue/MaxValue rule as the
                    // creation time.
                    if (p_emailItem.LastModificationTime != DateTime.MinValue && p_emailItem.LastModificationTime != DateTime.MaxValue)
                    {
                        l_mapiProps = new Aspose.Email.Mapi.MapiProperty(Aspose.Email.Mapi.MapiPropertyTag.PR_LAST_MODIFICATION_TIME, convertDateTime(p_emailItem.LastModificationTime));
                        l_mapiMsg.SetProperty(l_mapiProps);
                        l_mapiProps = null;
                    }

                    #endregion

                    #endregion
                }
          
                catch (Exception ex)
                {
                    // A Win32 FileTime error is matched by its message text. Every other error is
                    // logged, and the MAPI message is disposed and nulled, so no file is saved.
                    if (ex.Message.Contains("Not a valid Win32 FileTime"))
                    {
                        // The retry happens only when the conversion itself failed and the date is
                        // year 1 or 9999 with Local kind. The date is reset to MinValue and
                        // conversion is attempted again with default Unicode options. If the error
                        // came after the conversion, the existing MAPI message is kept and saved
                        // as far as it was filled.
                        if (l_mapiMsg == null && (l_mailMsg.Date.Year == 1 || l_mailMsg.Date.Year == 9999) && l_mailMsg.Date.Kind == DateTimeKind.Local)
                        {
                            l_mailMsg.Date = DateTime.MinValue;
                            l_mapiMsg = Aspose.Email.Mapi.MapiMessage.FromMailMessage(l_mailMsg, Aspose.Email.Mapi.MapiConversionOptions.UnicodeFormat);
                        }
                    }
                    else
                    {
                        m_objLogFile.Error("ConverEmailItemToMsg()-> " + ex.Message + "\n" + ex.StackTrace);
                        if (l_mapiMsg != null)
                            l_mapiMsg.Dispose();
                        l_mapiMsg = null;
                    }
                }

                // A null MAPI message means the conversion failed, and the method returns false
                // without writing a file.
                if (l_mapiMsg != null)
                {
                    try
                    {
                        // Clears the unsent flag so the saved .msg is not marked as an unsent
                        // message.
                        l_mapiMsg.SetMessageFlags(l_mapiMsg.Flags & ~Aspose.Email.Mapi.MapiMessageFlags.MSGFLAG_UNSENT);
                        l_mapiMsg.Save(p_msgFilePath);
                        // A nested call records its own output file so the outermost call deletes
                        // it after the parent .msg has been saved.
                        if (isRecursive != 0)
                            m_tempPathAttachment.Add(p_msgFilePath);
                        status = true;
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.Error("ConverEmailItemToMsg()-> " + ex.Message + "\n" + ex.StackTrace);
                    }
                }
                else
                    status = false;
                
                // The MailMessage also owns the added attachments. Only the last l_Attachment is
                // disposed explicitly.
                if (l_mailMsg != null)
                {
                    l_mailMsg.Dispose();
                    l_mailMsg = null;
                }
                if (l_mapiMsg != null)
                {
                    l_mapiMsg.Dispose();
                    l_mapiMsg = null;
                }
                if (l_Attachment != null)
                {
                    l_Attachment.Dispose();
                    l_Attachment = null;
                }
            }
            catch (Exception ex)
            {
                // An error outside the sectioned handling is logged and the method returns false.
                // The finally block still runs its cleanup.
                m_objLogFile.Error(ex.Message + "\n" + ex.StackTrace);
                if (l_mailMsg != null)
                    l_mailMsg.Dispose();
                if (l_mapiMsg != null)
                    l_mapiMsg.Dispose();
                if (l_Attachment != null)
                    l_Attachment.Dispose();
            }
            finally
            {
                // Only the top-level call, with isRecursive 0, deletes the recorded files, because
                // nested calls share the list and their files are still needed by the outer
                // message.
                if (isRecursive == 0)
                {
                    //cleaning up the temporary stuff items at the end...

                    if (m_tempPathAttachment != null)
                    {
                        foreach (string attachPath in m_tempPathAttachment)
                        {
                            try
                            {
                                // Each file is deleted on its own. A failed delete is ignored so
                                // the remaining paths are still tried. The list itself is not
                                // cleared here.
                                File.Delete(attachPath);
                            }
                            catch (Exception ep)
                            {

                            }
                        }
                    }
                }
            }
            // The method returns false whenever building, converting or saving failed.
            return status;
        }

        /// <summary>
        /// Removes every character that Path.GetInvalidFileNameChars reports, such as '\\', '/',
        /// ':' or '*' on Windows. For example, "a/b:c.txt" becomes "abc.txt". A null or empty input
        /// is returned unchanged.
        /// </summary>
        private static string removePathChars(string p_name)
        {
            if (string.IsNullOrEmpty(p_name))
                return p_name;
            char[] l_invalid = System.IO.Path.GetInvalidFileNameChars();
            // The order of characters is kept. A name made only of invalid characters becomes an
            // empty string, which callers replace with "Untitled" when building file paths.
            return new string(p_name.Where(c => Array.IndexOf(l_invalid, c) < 0).ToArray());
        }
        #endregion
    }
}
