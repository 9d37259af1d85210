/*
 * Copies one contact message item into a folder of a PST store through Redemption and reports
 * whether it was saved. The target folder is found or created first, then a new contact is filled
 * either by importing the item's vCard file or by copying its properties one by one. Saving
 * retries while disk-full errors occur and DiskFullContinue stays true. The folder and contact COM
 * objects are released on every exit path.
 */
#region using

using System;
using System.Runtime.InteropServices;
using TORTEZA.SysMessagingItems;
using Logger;
using Redemption;

#endregion using

namespace PSTWriter
{
    public partial class RedemptionWriter : PSTWriter
    {
        #region Private Methods

        private void constructweekdaysstring()
        {
        }
        #endregion Private Methods

        #region Intialize methods

        #endregion Initialize methods

        #region SaveContactToFile
        private bool SaveContactToPST(GenericMessageItem p_messageItem, string FolderPath)
        {
            string FUNCTION_NAME = "SaveContactToPST";

            RDOFolder destinationFolder = null;
            ContactItem contactItem = null;
            RDOContactItem newContact = null;
            bool success = false;
            try
            {
                destinationFolder = CreateFolderIfNotPresent(FolderPath);

                // A message item that is not a ContactItem throws InvalidCastException here, which
                // the outer catch logs before the method returns false.
                contactItem = (ContactItem)p_messageItem;

                newContact = (RDOContactItem)destinationFolder.Items.Add(rdoItemType.olContactItem);
                try
                {
                    // The vCard import is used only when a path is set and Size is strictly below
                    // MAX_ITEM_SIZE. For example, an item whose Size equals MAX_ITEM_SIZE falls
                    // through to SetContactProperties.
                    if ((!string.IsNullOrEmpty(contactItem.VCardPath)) && contactItem.Size < MAX_ITEM_SIZE)
                    {
                        newContact.Import(contactItem.VCardPath, rdoSaveAsType.olVCard);

                        // Only a disk-full error goes round the loop again, after raising the
                        // drive-full notification. Any other error is logged and ends the loop. If
                        // DiskFullContinue is already false, nothing is saved here.
                        while (DiskFullContinue)
                        {
                            try
                            {
                                newContact.Save();
                                success = true;
                                break;
                            }
                            catch (Exception ex)
                            {
                                if (ex.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                                {
                                    RaiseOnExportDriveFull();
                                }
                                else
                                {
                                    m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME, ex);
                                    success = false;
                                    break;
                                }
                                success = false;
                            }
                        }
                    }
                    else
                    {
                        SetContactProperties(contactItem, ref newContact);
                    }
                }
                catch (Exception exp)
                {
                    m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME, " Exception :" + exp);
                    // The finally block still runs on this return, so the COM objects are
                    // released.
                    return false;
                }

                // This loop runs after either branch, so an imported contact is saved a second
                // time here.
                while (DiskFullContinue)
                {
                    try
                    {
                        newContact.Save();
                        success = true;
                        break;

                    }
                    catch (Exception ex)
                    {
                        if (ex.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                        {
                            RaiseOnExportDriveFull();
                        }
                        else
                        {
                            m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME, ex);
                            success = false;
                            break;
                        }
                        success = false;
                    } 
                }
            }
            catch (Exception exp)
            {
                // A disk-full error that reaches this catch raises the notification once but does
                // not retry, so the method returns false.
                if (exp.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                {
                    RaiseOnExportDriveFull();
                }
                m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME, " Exception :" + exp);
                success = false;
            }
            finally
            {
                // Only the COM wrappers are released. contactItem is a managed object and is just
                // dropped.
                if (destinationFolder != null)
                {
                    Marshal.ReleaseComObject(destinationFolder);
                    destinationFolder = null;
                }
                if (newContact != null)
                {
                    Marshal.ReleaseComObject(newContact);
                    newContact = null;
                }
                contactItem = null;
                p_messageItem = null;
            }

            return success;
        }

        #endregion
    }
}
