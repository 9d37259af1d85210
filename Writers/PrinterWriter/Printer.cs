/*
 * Prints mail and calendar items by first converting each one to a temporary PDF through a PDF
 * writer, then sending that PDF to a printer with Aspose's PdfViewer. AddItem is the entry point:
 * it takes printer settings and a temp folder from its parameters, rebuilds the shell print
 * process, runs ProcessItem and raises a success or failure event. ProcessItem prints the
 * requested number of copies. Unless SaveAttachAsAppend is set, it also prints attachments
 * separately, and embedded messages recurse back into ProcessItem to print their own attachments.
 * PDF attachments go through PrintFile and other files through the shell print verb, with matching
 * viewer processes killed between steps.
 */
using Aspose.Pdf.Facades;
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Logger;
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using IWriter = TORTEZA.Writer.IWriter;
using System.Reflection;

namespace PrinterWriter
{
    public class Printer : IWriter
    {
        /// <summary>
        /// Shared by every instance and by PrinterWriterFactory, which logs through it when
        /// construction fails. The static constructor creates it before any instance exists.
        /// </summary>
        public static ExceptionLogger m_objLogFile;
        /// <summary>
        /// Printer options from the last CreateParamsForPrinter seen. Null means the default
        /// printer and one copy. AddItem keeps the old value when it receives plain CreateParams.
        /// </summary>
        private CreateParamsForPrinter param;
        private Guid m_WriterId;
        /// <summary>
        /// Writer obtained from PDFWriterFactory that turns an item into a PDF in TempStoragePath.
        /// It stays null if its creation threw, and then ConvertItemToPdf reports false.
        /// </summary>
        private IWriter PdfWriter;
        /// <summary>
        /// Scratch folder for generated PDFs and attachment files, refreshed from the parameters on
        /// every AddItem call. Every path this class builds is combined from it.
        /// </summary>
        private string TempStoragePath;
        private string m_PrinterName;
        /// <summary>
        /// Shell process used to print non-PDF attachments. CreateProcessObject rebuilds it so that
        /// its verb and printer argument follow the current param.
        /// </summary>
        private Process m_PrintProcess;
        public bool m_blDiskFullContinue;

        /// <summary>
        /// Leaves param null and builds no print process. AddItem creates that process before any
        /// printing, so this form is meant to be driven through AddItem.
        /// </summary>
        public Printer()
        {
            param = null;
            PdfWriter = null;
            TempStoragePath = null;
            m_PrinterName = null;
            m_PrintProcess = null;
            this.m_WriterId = Guid.NewGuid();
            CreatePdfObject();
        }

        /// <summary>
        /// Stores the printer settings up front and builds the print process immediately. AddItem
        /// rebuilds the process again on each call.
        /// </summary>
        public Printer(CreateParamsForPrinter param)
        {
            this.param = null;
            PdfWriter = null;
            TempStoragePath = null;
            m_PrinterName = null;
            m_PrintProcess = null;
            this.m_WriterId = Guid.NewGuid();
            this.param = param;
            CreatePdfObject();
            CreateProcessObject();
        }
        static Printer()
        {
            m_objLogFile = new ExceptionLogger("PrinterWriter");
        }
        /// <summary>
        /// Creates the PDF conversion writer with default creation parameters and tells it to
        /// continue when the disk is full. Failures are only logged, which leaves PdfWriter null.
        /// </summary>
        private void CreatePdfObject()
        {
            PDFWriter.PDFWriterFactory objPdfFact = null;
            CreateWriterParams objCreateWriter = null;
            try
            {
                objPdfFact = new PDFWriter.PDFWriterFactory();
                objCreateWriter = new CreateWriterParams();
                PdfWriter = objPdfFact.CreateInstance(objCreateWriter);
                PdfWriter.DiskFullContinue = true;
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("Printer", "--CreatePdfObject--", e);
            }
        }
        /// <summary>
        /// Prints one top-level item and reports the outcome through OnExportSuccess or
        /// OnExportFailure. The return value is true only when ProcessItem printed the main PDF on
        /// its last copy.
        /// </summary>
        public bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            m_objLogFile.LogInformation("Printer----In AddItem");
            bool Status = false;
            // Only printer-specific parameters replace param. CreateProcessObject runs after this
            // so that the PrintTo verb targets the newly given printer.
            if (p_objParams is CreateParamsForPrinter)
                param = (CreateParamsForPrinter)p_objParams;
            CreateProcessObject();
            try
            {

                // Must be set before ProcessItem, because the conversion, printing and attachment
                // paths are all combined with it.
                TempStoragePath = p_objParams.TempStorageFolderPath;

                // Passing false marks this as the top-level item, so it is converted and printed
                // rather than only having its attachments printed.
                Status = ProcessItem(p_objParams.objGenericMsgItem, false, p_objParams);

                if (Status)
                {
                    RaiseEvent(p_objParams.objGenericMsgItem, true);
                }
                else
                {
                    RaiseEvent(p_objParams.objGenericMsgItem, false);
                }
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("Printer", "--AddItem--", e);
            }
            m_objLogFile.LogInformation("Printer----Out AddItem");
            return Status;
        }
        /// <summary>
        /// Builds the ItemInfo passed to the export events from the mail or appointment fields. Any
        /// other class type leaves objItemInfo null, and the handler then receives null. An
        /// exception while filling it is logged, and the event still fires with whatever was built.
        /// </summary>
        private void RaiseEvent(GenericMessageItem Item, bool Status)
        {
            m_objLogFile.LogInformation("Printer----In RaiseEvent");
            ItemInfo objItemInfo = null;
            try
            {
                switch (Item.m_objIPMClassType)
                {
                    case IPMClassType.olMail:
                        Mail mailItem = Item as Mail;
                        objItemInfo = new ItemInfo();
                        objItemInfo.Subject = mailItem.Subject;
                        objItemInfo.Type = ItemType.Mail;
                        objItemInfo.EmlPath = mailItem.m_strEMLFilePath;
                        // The temporary PDF is deleted after printing, so there is no saved path
                        // to report.
                        objItemInfo.SavedFilePath = "";
                        objItemInfo.ReaderID = mailItem.m_objMailID.m_objFolderID.m_objMailboxId.m_strReaderID;
                        objItemInfo.ExportedEntryID = mailItem.m_objMailID.GetUniqueID();
                        objItemInfo.MD5 = mailItem.MD5;
                        objItemInfo.SHA1 = mailItem.SHA1;
                        break;

                    case IPMClassType.olAppointment:
                        AppointmentItem appointmentItem = Item as AppointmentItem;
                        objItemInfo = new ItemInfo();
                        objItemInfo.Subject = appointmentItem.Subject;
                        objItemInfo.Type = ItemType.Calendar;
                        objItemInfo.EmlPath = appointmentItem.ICSPath;
                        objItemInfo.SavedFilePath = "";
                        objItemInfo.ReaderID = appointmentItem.Appointment_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                        objItemInfo.ExportedEntryID = appointmentItem.Appointment_ID.GetUniqueID();
                        objItemInfo.MD5 = appointmentItem.MD5;
                        objItemInfo.SHA1 = appointmentItem.SHA1;
                        break;
                }

            }
            catch (Exception e)
            {
                m_objLogFile.LogError("Printer", "--RaiseEvent-- switch case : ", e);
            }
            try
            {
                // Handlers run only when subscribed. An exception thrown by a handler is caught
                // and logged here rather than reaching AddItem.
                if (Status)
                {
                    if (this.OnExportSuccess != null)
                        OnExportSuccess(objItemInfo);
                }
                else
                {
                    if (this.OnExportFailure != null)
                        OnExportFailure(objItemInfo);
                }
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("Printer", "--RaiseEvent--", e);
            }
            m_objLogFile.LogInformation("Printer----Out RaiseEvent");
        }
        /// <summary>
        /// Scans running processes whose names start with either checked prefix and kills at most
        /// one. A still-running process is killed only when its name and window title match the
        /// checked pair; otherwise it is skipped. The scan stops at the first kill attempt.
        /// </summary>
        public void kill_AcroRd32()
        {
            string processname = null;
            string windowTitle = null;
            try
            {
                m_objLogFile.LogInformation("Printer-------In kill_AcroRd32");

                foreach (Process proc in Process.GetProcesses())
                {
                    if (proc.ProcessName.StartsWith("Acro") || proc.ProcessName.StartsWith("Adobe"))
                    {
                        processname = null;
                        processname = proc.ProcessName;
                        if (!proc.HasExited)
                        {
                            // Waits up to 500 ms so that a process finishing on its own is left
                            // alone. MainWindowTitle is read only after this wait.
                            proc.WaitForExit(500);
                            windowTitle = null;
                            windowTitle = proc.MainWindowTitle;

                            if ((windowTitle == "Adobe Reader" && processname == "AcroRd32") || proc.ProcessName == "AdobeARM")
                            {
                                proc.Kill();
                                break;
                            }
                            else
                                continue;
                        }
                        else
                        {
                            // Kill on a process that has already exited can throw. The catch ends
                            // the scan either way.
                            try
                            {
                                proc.WaitForExit(1000);
                                proc.Kill();
                                break;
                            }
                            catch
                            {
                                break;

                            }
                        }
                    }
                    else { continue; }
                }

            }
            catch (Exception e)
            {
                m_objLogFile.LogError("Printer", "--kill_AcroRd32--", e);
            }
            m_objLogFile.LogInformation("Printer-------Out kill_AcroRd32");
        }
        /// <summary>
        /// Handles one item in two modes. With IsEmbeddedMail true it only prints the item's
        /// attachments, which is how PrintEmbeddedAttachment recurses into nested messages.
        /// Otherwise it converts the item to a GUID-named PDF in TempStoragePath and prints it
        /// NumberOfCopies times, with the attachments after each copy. It then deletes the PDF, and
        /// the result reflects the last copy.
        /// </summary>
        private bool ProcessItem(GenericMessageItem p_Item, bool IsEmbeddedMail, CreateParams p_objParams)
        {
            string Filename = null;
            bool IsSuccessful = false;
            m_objLogFile.LogInformation("Printer----In ProcessMail");

            try
            {
                if (IsEmbeddedMail)
                {
                    if (p_Item.Attachments != null && !p_objParams.pdfPageDetails.SaveAttachAsAppend)
                    {
                        PrintAttachments(p_Item.Attachments, p_objParams);
                    }
                }
                else
                {
                    // A fresh GUID keeps items from colliding on the temp PDF name. The code below
                    // expects the writer to have saved the file under this name plus .pdf.
                    Filename = Guid.NewGuid().ToString();

                    if (ConvertItemToPdf(p_Item, Filename, p_objParams))
                    {
                        m_objLogFile.LogError("", "", "Main mail is printted suceessfully");
                        Filename = Path.Combine(TempStoragePath, Filename);

                        // Worked example: NumberOfCopies 0 becomes 1. With 3, the main PDF and
                        // every separately printed attachment are each sent three times. A
                        // negative count skips the loop, which leaves IsSuccessful false while the
                        // PDF is still deleted.
                        int NoOfCopies = 1;
                        if (param != null)
                        {
                            NoOfCopies = param.NumberOfCopies;

                            if (NoOfCopies == 0)
                                NoOfCopies = 1;
                        }

                        for (int index = 0; index < NoOfCopies; index++)
                        {

                            if (PrintFile(Filename + ".pdf"))
                            {
                                // The cleanup runs twice per successful copy: once after the main
                                // PDF and once after its attachments.
                                kill_AcroRd32();
                                m_objLogFile.LogError("", "", "Total attachment=>" +
                                                                  p_Item.AttachmentCount.ToString());
                                if (p_Item.Attachments != null && !p_objParams.pdfPageDetails.SaveAttachAsAppend)
                                {
                                    PrintAttachments(p_Item.Attachments, p_objParams);
                                }
                                kill_AcroRd32();
                                IsSuccessful = true;
                            }
                            else
                                IsSuccessful = false;
                        }
                        // Deleted once, after all copies, so every copy prints from the same
                        // converted file.
                        DeleteFile(Filename + ".pdf");
                    }
                    else
                    {
                        m_objLogFile.LogInformation("Printer----Convert Mail to PDF Failed.");
                        IsSuccessful = false;
                    }
                }
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("Printer", "--PrpcessMail--", e);
            }
            m_objLogFile.LogInformation("Printer----Out ProcessMail");
            return IsSuccessful;
        }



        /// <summary>
        /// Same flow as the non-embedded path of ProcessItem, but typed for appointments. It calls
        /// PrintAttachments without a null check and relies on PrintAttachments ignoring a null
        /// list.
        /// </summary>
        private bool ProcessCalendar(AppointmentItem p_Calendar, bool IsEmbeddedMail, CreateParams p_objParams)
        {
            string Filename = null;
            bool IsSuccessful = false;
            m_objLogFile.LogInformation("Printer----In ProcessMail");

            try
            {
                if (IsEmbeddedMail)
                {
                    if (p_Calendar.Attachments != null && !p_objParams.pdfPageDetails.SaveAttachAsAppend)
                    {
                        PrintAttachments(p_Calendar.Attachments, p_objParams);
                    }
                }
                else
                {
                    Filename = Guid.NewGuid().ToString();

                    if (ConvertItemToPdf(p_Calendar, Filename, p_objParams))
                    {
                        Filename = Path.Combine(TempStoragePath, Filename);

                        int NoOfCopies = 1;
                        if (param != null)
                            NoOfCopies = param.NumberOfCopies;
                        if (NoOfCopies == 0)
                            NoOfCopies = 1;
                        for (int index = 0; index < NoOfCopies; index++)
                        {
                            if (PrintFile(Filename + ".pdf"))
                            {
                                kill_AcroRd32();
                                if (!p_objParams.pdfPageDetails.SaveAttachAsAppend)
                                    PrintAttachments(p_Calendar.Attachments, p_objParams);
                                kill_AcroRd32();
                                IsSuccessful = true;
                            }
                            else
                                IsSuccessful = false;
                        }
                        DeleteFile(Filename + ".pdf");
                    }
                    else
                    {
                        m_objLogFile.LogInformation("Printer----Convert calendar to PDF Failed.");

                        IsSuccessful = false;
                    }
                }
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("Printer", "--ProcessCalendar--", e);
            }
            m_objLogFile.LogInformation("Printer----Out ProcessCalendar");
            return IsSuccessful;
        }


        /// <summary>
        /// Returns fileName unchanged if no file has that name; otherwise it inserts a counter in
        /// parentheses before the extension until the name is free. Each round starts from the
        /// previous candidate, so suffixes accumulate. With report.pdf and report(1).pdf both
        /// existing, the rounds give report(1).pdf and then report(1)(2).pdf. On an exception it
        /// returns the last candidate.
        /// </summary>
        private string GetUniqueFileName(string fileName)
        {
            m_objLogFile.LogInformation("Printer----In GetUniqueFileName");
            string acceptedFileName = null;
            int count = 0;
            FileInfo objfileNameProp = null;
            string strFileName = null;

            try
            {
                acceptedFileName = fileName;

                while (File.Exists(acceptedFileName))
                {
                    objfileNameProp = new FileInfo(acceptedFileName);
                    count = count + 1;
                    strFileName = objfileNameProp.Name;
                    strFileName = strFileName.Replace(objfileNameProp.Extension, "");
                    acceptedFileName = Path.Combine(objfileNameProp.DirectoryName, strFileName + "(" +
                                                count.ToString() + ")" + objfileNameProp.Extension);
                    strFileName = null;
                }
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("Printer", "--GetUniqueFielName--", e);
            }
            m_objLogFile.LogInformation("Printer----Out GetUniqueFileName");
            return acceptedFileName;
        }
        /// <summary>
        /// Missing files are ignored and delete errors are only logged, so cleanup never turns a
        /// print into a failure.
        /// </summary>
        private void DeleteFile(string FileName)
        {
            try
            {
                if (File.Exists(FileName))
                    File.Delete(FileName);
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("Printer", "--DeleteFile--", e);
            }
        }

        /// <summary>
        /// Sends each attachment to the right printer: embedded messages go to
        /// PrintEmbeddedAttachment, everything else to PrintNormalAttachment. A null or empty list
        /// does nothing. An exception raised by the loop itself ends it and is only logged.
        /// </summary>
        private void PrintAttachments(ArrayList ItemAttachments, CreateParams p_objParams)
        {
            m_objLogFile.LogInformation("Printer----In PrintAttachments");
            try
            {
                if (ItemAttachments != null && ItemAttachments.Count > 0)
                {
                    // The foreach casts each ArrayList entry to Attachment, so an entry of another
                    // type throws and stops the loop.
                    foreach (Attachment attachment in ItemAttachments)
                    {
                        if (!attachment.IsEmbeded)
                        {
                            m_objLogFile.LogError("", "", "In Normal attachment");
                            m_objLogFile.LogError("", "", "Printing attachment => " + attachment.FileName);
                            PrintNormalAttachment(attachment, p_objParams);
                        }
                        else
                        {
                            PrintEmbeddedAttachment(attachment, p_objParams);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("Printer", "--SaveAllAttachmentsFiles--", e);
            }
            m_objLogFile.LogInformation("Printer----Out PrintAttachments");
        }


        /// <summary>
        /// Writes the embedded message out as an EML file named by its attachment ID, then recurses
        /// into ProcessItem in embedded mode. That mode prints only the message's own attachments,
        /// not the message body. With no embedded message it returns after only building the path.
        /// </summary>
        private void PrintEmbeddedAttachment(Attachment attachment, CreateParams p_objParams)
        {
            MailManipulator objManipulator = null;
            string emlToSave = null;
            Mail objMail = null;
            try
            {
                m_objLogFile.LogInformation("Printer----In PrintEmbeddedAttachment");

                emlToSave = attachment.Attachment_ID.GetUniqueID();
                emlToSave = Path.Combine(TempStoragePath, emlToSave + ".eml");
                if (attachment.EmbeddedMessage == null)
                    return;
                objMail = (Mail)attachment.EmbeddedMessage;

                objManipulator = new MailManipulator();

                objManipulator.convertEmailItemToEml
                                                    (ref objMail, emlToSave, TempStoragePath);

                // Passing true selects the attachments-only branch, so recursion goes as deep as
                // messages are nested inside one another.
                ProcessItem(objMail, true, p_objParams);

            }
            catch (Exception e)
            {
                m_objLogFile.LogError("Printer", "--PrintEmbeddedAttachment--", e);
            }
            m_objLogFile.LogInformation("Printer----Out PrintEmbeddedAttachment");
            objManipulator = null;
        }
        /// <summary>
        /// Writes the attachment bytes to TempStoragePath under its attachment ID plus extension,
        /// skipping the write if that file already exists, then prints the file. PDFs print through
        /// PrintFile and are deleted afterwards; other types go to the shell print verb on
        /// m_PrintProcess. Empty attachments are skipped.
        /// </summary>
        private void PrintNormalAttachment(Attachment attachment, CreateParams p_objParams)
        {
            m_objLogFile.LogInformation("Printer----In PrintNormalAttachment");

            string attachFile = null;
            try
            {
                if (attachment.AsArray == null ||
                    attachment.AsArray.Length == 0)
                    return;

                attachFile = attachment.Attachment_ID.GetUniqueID();
                attachFile = Path.Combine(TempStoragePath, attachFile + attachment.Extension);

                if (!File.Exists(attachFile))
                    File.WriteAllBytes(attachFile, attachment.AsArray);

                if (Path.GetExtension(attachFile).Equals(".pdf", StringComparison.OrdinalIgnoreCase))
                {
                    PrintFile(attachFile);
                    DeleteFile(attachFile);
                }
                else
                {
                    // the PDF viewer loads only PDF files: the shell's print verb prints the others
                    m_PrintProcess.StartInfo.FileName = attachFile;
                    // Reuses the single Process object for each call. Start launches the handler
                    // registered for the file type with the verb chosen in CreateProcessObject,
                    // and it does not wait for that handler to finish.
                    m_PrintProcess.Start();
                }
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("Printer", "--PrintNormalAttachment--", e);
            }
            m_objLogFile.LogInformation("Printer----Out PrintNormalAttachment");
        }
        /// <summary>
        /// Configures the shell print process. With a printer name it uses the PrintTo verb and
        /// passes the name in double quotes, so a name containing spaces stays one argument.
        /// Without a name, the Print verb sends to the default printer. The window is hidden and
        /// error dialogs are suppressed so that printing runs without interaction.
        /// </summary>
        private void CreateProcessObject()
        {
            try
            {
                PrinterSettings prtSetting = new PrinterSettings();
                m_PrintProcess = new Process();
                if (param != null && !string.IsNullOrEmpty(param.PrinterName))
                {
                    m_PrintProcess.StartInfo.Verb = "PrintTo";
                    m_PrintProcess.StartInfo.Arguments = "\"" + param.PrinterName + "\"";
                }
                else
                    m_PrintProcess.StartInfo.Verb = "Print";

                m_PrintProcess.StartInfo.CreateNoWindow = true;
                m_PrintProcess.StartInfo.ErrorDialog = false;
                m_PrintProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("Printer", "--CreateProcessObject--", e);
            }
        }
        /// <summary>
        /// Prints a PDF with Aspose's PdfViewer and returns true only if the print call completed
        /// without throwing. A missing file returns false before anything is loaded. The result of
        /// the license check is only logged, and printing goes ahead either way.
        /// </summary>
        private bool PrintFile(string FileToPrint)
        {
            m_objLogFile.LogInformation("Printer----In PrintFile");
            bool IsSuccessful = false;
            if (!File.Exists(FileToPrint))
                return false;
            try
            {
                string licPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\unis000.dat";
                FileProtectionAsposePDF obj = new FileProtectionAsposePDF();
                try
                {
                    bool result = obj.IsValidAsposeLicense(licPath);
                    m_objLogFile.LogError("", "", "In Aspose PDF license validation" + result.ToString());
                }
                catch (Exception)
                {
                    m_objLogFile.LogError("", "", "license file exception");
                }
                PdfViewer viewer = null;
                try
                {
                    viewer = new PdfViewer();

                    // open document
                    viewer.BindPdf(FileToPrint);
                    viewer.AutoResize = true;
                    viewer.AutoRotate = true;
                    // print without showing the print dialog
                    viewer.PrintPageDialog = false;
                    PrinterSettings prtSetting = new PrinterSettings();
                    System.Drawing.Printing.PageSettings pgset = new System.Drawing.Printing.PageSettings();
                    PrintDocument objPD = new PrintDocument();

                    // Uses param's printer when one is named; otherwise it uses the default
                    // printer reported by a new PrintDocument.
                    prtSetting.PrinterName = (param != null && !string.IsNullOrEmpty(param.PrinterName)) ? param.PrinterName : objPD.PrinterSettings.PrinterName;
                    // PaperSize takes hundredths of an inch, so 827 by 1169 is 8.27 by 11.69
                    // inches, which is A4. The zero margins hand the full sheet to the viewer.
                    pgset.PaperSize = new System.Drawing.Printing.PaperSize("A4", 827, 1169);
                    pgset.Margins = new System.Drawing.Printing.Margins(0, 0, 0, 0);

                    viewer.PrintDocumentWithSettings(pgset, prtSetting);
                    IsSuccessful = true;
                }
                catch (Exception e)
                {
                    m_objLogFile.LogError("Printer", "--PrintFile--", e);
                }
                finally
                {
                    // close the stream
                    if (viewer != null)
                        viewer.Close();
                }
            }
            
            catch (Exception e)
            {
                m_objLogFile.LogDebug("In File Delete Function Exception.");
                m_objLogFile.LogError("Printer", "--File Exist--", e);
            }
            m_objLogFile.LogInformation("Printer----Out PrintFile");

            return IsSuccessful;
        }
        /// <summary>
        /// Builds a fresh CreateParams for the PDF writer: output goes to TempStoragePath as
        /// f_PdfFileName, attachments are not shown, and page details come from the caller. Returns
        /// the writer's result; a null PdfWriter or any exception yields false.
        /// </summary>
        private bool ConvertItemToPdf(GenericMessageItem genericMessageItem, string f_PdfFileName,
                                      CreateParams p_objParams)
        {
            CreateParams objPdfExportParams = null;
            bool IsSuccessful = false;
            m_objLogFile.LogInformation("Printer--In ConvertItemToPdf");
            try
            {
                objPdfExportParams = new CreateParams();
                objPdfExportParams.DestinationFolderPath = TempStoragePath;
                objPdfExportParams.objGenericMsgItem = genericMessageItem;
                objPdfExportParams.TempStorageFolderPath = TempStoragePath;
                objPdfExportParams.ShowAttachment = false;
                objPdfExportParams.DestinationFileNameWithoutExtension = f_PdfFileName;
                objPdfExportParams.pdfPageDetails = p_objParams.pdfPageDetails;

                IsSuccessful = PdfWriter.AddItem(null, objPdfExportParams);
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("Printer", "--ConvertItemToPdf--", e);
            }
            m_objLogFile.LogInformation("Printer--Out ConvertItemToPdf");
            return IsSuccessful;
        }
        /// <summary>
        /// Disposes only the shell print process; the PDF writer is left as it is.
        /// </summary>
        public void Release()
        {
            m_objLogFile.LogInformation("Printer--In Release");
            try
            {
                if (m_PrintProcess != null)
                {
                    m_PrintProcess.Close();
                    m_PrintProcess.Dispose();
                }
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("Printer", "--Release--", e);
            }
            m_objLogFile.LogInformation("Printer--Out Release");
        }
        /// <summary>
        /// Fixed per instance at construction, so each Printer has its own ID.
        /// </summary>
        public Guid GetWriterID()
        {
            return m_WriterId;
        }
        public bool AddFolder(Folder p_objFolder)
        {
            return true;
        }
        public bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams)
        {
            return false;
        }
        public bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            return false;
        }
        public event ExportDriveFull OnExportDriveFull;
        public event ExportFailure OnExportFailure;
        public event ExportSuccess OnExportSuccess;
        public void RaiseOnExportDriveFull()
        {
        }
        public void RaiseOnExportFailure(ItemInfo p_Info)
        {
        }
        public void RaiseOnExportSuccess(ItemInfo p_Info)
        {
        }
        public void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo)
        {
        }
        public event ExportFileNameChanged onExportFileNameChanged;
        /// <summary>
        /// Only stored here. The PDF writer created in CreatePdfObject has its own flag, which is
        /// already set to true.
        /// </summary>
        public bool DiskFullContinue
        {
            get { return m_blDiskFullContinue; }
            set { m_blDiskFullContinue = value; }
        }
    }

}
