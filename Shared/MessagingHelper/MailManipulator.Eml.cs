/*
 * Turns the program's own Mail objects into EML files with Chilkat.Email, and also offers SHA hash
 * wrappers, a header copier for Aspose MailMessage and an EML-to-MSG converter.
 * convertEmailItemToEml copies the date, internet headers, body, attachments, recipients, sender,
 * subject and priority onto a Chilkat email, saves it, and then may edit the saved file. An
 * embedded Mail attachment is first written as its own EML or MSG file next to the target file by
 * a nested call, then read back and attached. The paths of those temporary files collect in the
 * shared m_tempPathAttachment list, and only the outermost call (isRecursive 0) deletes them. The
 * hash wrappers all delegate to HashCodeCalculator, log any exception and return an empty string
 * instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using Aspose.Email;
using Aspose.Email.Mapi;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using log4net;
namespace TORTEZA.MessagingHelper
{
	public partial class MailManipulator
	{
		/// <summary>
		/// Splits the FILETIME of dateTime (100-nanosecond ticks since 1601, from ToFileTime) into
		/// 8 bytes, lowest byte first; for example a fileTime of 0x0102 gives bytes[0]=0x02,
		/// bytes[1]=0x01 and zeros elsewhere.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static byte[] convertDateTime(DateTime dateTime)
		{
			long fileTime = dateTime.ToFileTime();
			byte[] bytes = new byte[8];
			bytes[0] = (byte)(fileTime & 0xFF);
			bytes[1] = (byte)((fileTime & 0xFF00) >> 8);
			bytes[2] = (byte)((fileTime & 0xFF0000) >> 16);
			bytes[3] = (byte)((fileTime & 0xFF000000L) >> 24);
			bytes[4] = (byte)((fileTime & 0xFF00000000L) >> 32);
			bytes[5] = (byte)((fileTime & 0xFF0000000000L) >> 40);
			bytes[6] = (byte)((fileTime & 0xFF000000000000L) >> 48);
			// The negative literal is the mask for the top byte of a signed long; the right shift
			// extends the sign bit, but the byte cast keeps only the low 8 bits, so bytes[7] still
			// equals the original top byte.
			bytes[7] = (byte)((fileTime & -72057594037927936L) >> 56);
			return bytes;
		}

		/// <summary>
		/// Hashes only the named properties of pObj with SHA256 through HashCodeCalculator.getHash;
		/// any exception is logged and the result stays empty, so callers must treat an empty
		/// string as failure.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetSHA256ValueOfGivenObject(object pObj, List<string> psha256HashPropertiesList)
		{
			string hashValue = string.Empty;
			HashCodeCalculator hashCodeCalculator = null;
			try
			{
				hashCodeCalculator = new HashCodeCalculator();
				hashValue = hashCodeCalculator.getHash(pObj, psha256HashPropertiesList, enum_hash.SHA256);
			}
			catch (Exception ex)
			{
				m_objLogFile.Error(CLASS_NAME + "GetSHA256ValueOfGivenObject", ex);
			}
			return hashValue;
		}

		/// <summary>
		/// Uses MD5PropertyList as the set of mail properties to hash when it holds at least one
		/// entry, and the calculator's default property set otherwise; errors are logged under the
		/// text in methodName and yield an empty string.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetSHA256Value(Mail p_objMail)
		{
			string methodName = "GetSHA1Value()";
			string hashValue = string.Empty;
			HashCodeCalculator hashCodeCalculator = null;
			try
			{
				hashCodeCalculator = new HashCodeCalculator();
				if (MD5PropertyList != null && MD5PropertyList.Count > 0)
				{
					hashValue = hashCodeCalculator.getMailSHA256HashCode(p_objMail, MD5PropertyList);
				}
				else
				{
					hashValue = hashCodeCalculator.getMailSHA256HashCode(p_objMail);
				}
			}
			catch (Exception ex)
			{
				m_objLogFile.Error(CLASS_NAME + methodName, ex);
			}
			return hashValue;
		}

		/// <summary>
		/// Dispatches on the simple runtime type name, without its namespace, so any type not named
		/// exactly AppointmentItem, Mail or MetaDataProperties returns an empty string. p_obj must
		/// not be null, because GetType is called outside every try block.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetSHA1ValueGeneric(object p_obj)
		{
			string methodName = "GetSHA1ValueGeneric";
			string hashValue = string.Empty;
			HashCodeCalculator hashCodeCalculator = null;
			string type = p_obj.GetType().Name;
			switch (type)
			{
			case "AppointmentItem":
				try
				{
					AppointmentItem p_objAppointmentItem = (AppointmentItem)p_obj;
					hashCodeCalculator = new HashCodeCalculator();
					// A non-empty MD5PropertyList selects the calendar overload restricted to
					// those properties; without it the appointment overload hashes its default
					// fields.
					if (MD5PropertyList != null && MD5PropertyList.Count > 0)
					{
						hashValue = hashCodeCalculator.GetCalendarSHA1HashCode(p_objAppointmentItem, MD5PropertyList);
					}
					else
					{
						hashValue = hashCodeCalculator.GetAppointmentSHA1HashCode(p_objAppointmentItem);
					}
				}
				catch (Exception ex)
				{
					m_objLogFile.Error(CLASS_NAME + methodName, ex);
				}
				break;
			case "Mail":
				try
				{
					Mail p_objMail = (Mail)p_obj;
					hashCodeCalculator = new HashCodeCalculator();
					if (MD5PropertyList != null && MD5PropertyList.Count > 0)
					{
						hashValue = hashCodeCalculator.getMailSHA1HashCode(p_objMail, MD5PropertyList);
					}
					else
					{
						hashValue = hashCodeCalculator.getMailSHA1HashCode(p_objMail);
					}
				}
				catch (Exception ex)
				{
					m_objLogFile.Error(CLASS_NAME + methodName, ex);
				}
				break;
			case "MetaDataProperties":
				try
				{
					MetaDataProperties p_objMetaData = (MetaDataProperties)p_obj;
					hashCodeCalculator = new HashCodeCalculator();
					if (MD5PropertyList != null && MD5PropertyList.Count > 0)
					{
						hashValue = hashCodeCalculator.GetDocumentSHA1HashCode(p_objMetaData, MD5PropertyList);
					}
					else
					{
						hashValue = hashCodeCalculator.GetDocumentSHA1HashCode(p_objMetaData);
					}
				}
				catch (Exception ex)
				{
					m_objLogFile.Error(CLASS_NAME + methodName, ex);
				}
				break;
			}
			return hashValue;
		}

		/// <summary>
		/// Same selection rule as the other SHA256 wrappers: MD5PropertyList picks the calendar
		/// overload, otherwise the default appointment hash; any failure yields an empty string.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetSHA256Value(AppointmentItem p_objAppointmentItem)
		{
			string methodName = "GetSHA256Value : AppointmentItem";
			string hashValue = string.Empty;
			HashCodeCalculator hashCodeCalculator = null;
			try
			{
				hashCodeCalculator = new HashCodeCalculator();
				if (MD5PropertyList != null && MD5PropertyList.Count > 0)
				{
					hashValue = hashCodeCalculator.GetCalendarSHA256HashCode(p_objAppointmentItem, MD5PropertyList);
				}
				else
				{
					hashValue = hashCodeCalculator.GetAppointmentSHA256HashCode(p_objAppointmentItem);
				}
			}
			catch (Exception ex)
			{
				m_objLogFile.Error(CLASS_NAME + methodName, ex);
			}
			return hashValue;
		}

		/// <summary>
		/// Document metadata hash; a non-empty MD5PropertyList limits the hashed properties,
		/// otherwise the calculator's default set is hashed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetSHA256Value(MetaDataProperties p_objMetaDataProperties)
		{
			string methodName = "GetSHA256Value()";
			string hashValue = string.Empty;
			HashCodeCalculator hashCodeCalculator = null;
			try
			{
				hashCodeCalculator = new HashCodeCalculator();
				if (MD5PropertyList != null && MD5PropertyList.Count > 0)
				{
					hashValue = hashCodeCalculator.GetDocumentSHA256HashCode(p_objMetaDataProperties, MD5PropertyList);
				}
				else
				{
					hashValue = hashCodeCalculator.GetDocumentSHA256HashCode(p_objMetaDataProperties);
				}
			}
			catch (Exception ex)
			{
				m_objLogFile.Error(CLASS_NAME + methodName, ex);
			}
			return hashValue;
		}

		/// <summary>
		/// Copies a header dictionary onto an Aspose MailMessage passed by ref. It returns false
		/// when the message is null or its headers render as an empty string. Otherwise it returns
		/// true when at least one entry with a non-empty value list got past the filters, even if
		/// adding that header then failed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool addDictValuesToMsgHeader(Dictionary<string, ArrayList> p_dictInternetHeadProps, ref MailMessage p_objMailMsg, bool p_bAddContenTypeToHeader)
		{
			bool result;
			if (p_objMailMsg == null || string.IsNullOrEmpty(p_objMailMsg.Headers.ToString()))
			{
				result = false;
			}
			else
			{
				bool isAdded = false;
				// ArrayList.Contains compares case-sensitively, so only these exact spellings are
				// skipped here; other casings of to, cc and bcc are caught by the lowercase check
				// further down. For example, the key "CC" passes this list but is skipped by that
				// check.
				ArrayList excludedHeaders = new ArrayList();
				excludedHeaders.Add("To");
				excludedHeaders.Add("From");
				excludedHeaders.Add("Cc");
				excludedHeaders.Add("Subject");
				excludedHeaders.Add("BCc");
				try
				{
					if (p_dictInternetHeadProps != null && p_dictInternetHeadProps.Count > 0)
					{
						foreach (KeyValuePair<string, ArrayList> item in p_dictInternetHeadProps)
						{
							// Content-Type is copied only when the caller asks for it; a matching
							// key is skipped before any other test.
							if (!p_bAddContenTypeToHeader && item.Key.CompareTo("Content-Type") == 0)
							{
								continue;
							}
							if (excludedHeaders.Contains(item.Key))
							{
								continue;
							}
							if (item.Value != null && item.Value.Count > 0)
							{
								if (!string.IsNullOrEmpty((string)item.Value[0]))
								{
									try
									{
										string headerKey = item.Key;
										if (headerKey.ToLower() == "to" || headerKey.ToLower() == "cc" || headerKey.ToLower() == "bcc")
										{
											continue;
										}
										// The first value is added, then each remaining value is
										// added in its own Add call, so a header with three values
										// produces three entries. A failure on any Add ends this
										// key's values silently.
										p_objMailMsg.Headers.Add(item.Key, (string)item.Value[0]);
										if (item.Value.Count > 1)
										{
											for (int index = 1; index < item.Value.Count; index++)
											{
												p_objMailMsg.Headers.Add(item.Key, (string)item.Value[index]);
											}
										}
									}
									catch (Exception)
									{
									}
								}
								else if (item.Key == "Message-ID")
								{
									p_objMailMsg.MessageId = (string)item.Value[0];
								}
								// Set for every entry with at least one value, including entries
								// whose first value is empty.
								isAdded = true;
							}
						}
					}
				}
				catch (Exception)
				{
				}
				result = isAdded;
			}
			return result;
		}

		/// <summary>
		/// Top-level entry point: isRecursive 0 makes this call the one that deletes the temporary
		/// embedded-message files in its finally block.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool convertEmailItemToEml(ref Mail p_emailItem, string p_emlFilePath, string p_tempFolderPath)
		{
			return convertEmailItemToEml(ref p_emailItem, p_emlFilePath, p_tempFolderPath, 0);
		}

		/// <summary>
		/// Builds and saves one EML file from p_emailItem and returns true only when Chilkat saved
		/// it. Any exception inside is logged and leaves the result false. The method also changes
		/// the Mail object: its header dictionary, HTMLBody (when converted from RTF), To, BCC and
		/// some attachment names or extensions can be altered.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool convertEmailItemToEml(ref Mail p_emailItem, string p_emlFilePath, string p_tempFolderPath, int isRecursive = 0)
		{
			bool isConverted = false;
			string htmlBody = null;
			string charSet = string.Empty;
			string plainTextBody = "";
			bool bccAddedAsHeader = false;
			Chilkat.Email email = null;
			string subject = p_emailItem.Subject;
			try
			{
				try
				{
					email = new Chilkat.Email();
					// SentOn is preferred and ReceivedDateTime is the fallback, with
					// DateTime.MinValue meaning unset; SpecifyKind only relabels the value as
					// local time without shifting it.
					if (p_emailItem.SentOn != DateTime.MinValue)
					{
						email.LocalDate = DateTime.SpecifyKind(p_emailItem.SentOn, DateTimeKind.Local);
					}
					else if (p_emailItem.ReceivedDateTime != DateTime.MinValue)
					{
						email.LocalDate = DateTime.SpecifyKind(p_emailItem.ReceivedDateTime, DateTimeKind.Local);
					}
					// When raw transport headers exist, they are parsed again into
					// m_dictInternetHeaderProps, replacing whatever it held, and copied onto the
					// email without Content-Type; otherwise any existing dictionary is copied as
					// it is.
					if (!string.IsNullOrEmpty(p_emailItem.TransportMessageHeader))
					{
						bool p_bAddContenTypeToHeader = false;
						getInternetHeaderProps(p_emailItem.TransportMessageHeader, out p_emailItem.m_dictInternetHeaderProps, p_bAddContenTypeToHeader);
						addDictValuesToEmlHeader(p_emailItem.m_dictInternetHeaderProps, ref email, p_bAddContenTypeToHeader);
					}
					else if (p_emailItem.m_dictInternetHeaderProps != null && p_emailItem.m_dictInternetHeaderProps.Count > 0)
					{
						addDictValuesToEmlHeader(p_emailItem.m_dictInternetHeaderProps, ref email, false);
					}
					if (p_emailItem.m_dictInternetHeaderProps == null)
					{
						p_emailItem.m_dictInternetHeaderProps = new Dictionary<string, ArrayList>();
					}
					string headerName = "Message-ID";
					// When no Message-ID header is known, InternetMessageID (or an empty string)
					// is written to the email and also stored in the Mail's dictionary, so a later
					// call sees the key and does not add it again.
					if (!p_emailItem.m_dictInternetHeaderProps.ContainsKey(headerName))
					{
						Dictionary<string, ArrayList> dictionary = new Dictionary<string, ArrayList>();
						ArrayList arrayList = new ArrayList();
						if (!string.IsNullOrEmpty(p_emailItem.InternetMessageID))
						{
							arrayList.Add(p_emailItem.InternetMessageID);
						}
						else
						{
							arrayList.Add("");
						}
						dictionary.Add(headerName, arrayList);
						addDictValuesToEmlHeader(dictionary, ref email, false);
						p_emailItem.m_dictInternetHeaderProps.Add(headerName, arrayList);
					}
					Encoding encoding;
					// Raw HTML bytes are decoded as UTF-8 only to read the declared charset via
					// getCharSet. InternetCodepage (-1 means unset) takes priority and supplies
					// charSet from its BodyName; for example, codepage 65001 gives "utf-8". A
					// declared utf-8 or unicode charset, or none at all, falls back to UTF-8. Any
					// other charset name is used as given, and an unknown name makes GetEncoding
					// throw into the outer catch.
					if (p_emailItem.ByteArrHtmlBody != null && p_emailItem.ByteArrHtmlBody.Length > 0)
					{
						string utf8Html = new UTF8Encoding().GetString(p_emailItem.ByteArrHtmlBody);
						charSet = getCharSet(utf8Html);
						Encoding selectedEncoding;
						if (p_emailItem.InternetCodepage != -1)
						{
							selectedEncoding = Encoding.GetEncoding(p_emailItem.InternetCodepage);
							charSet = selectedEncoding.BodyName;
						}
						else if (charSet.Contains("utf-8") || charSet.Contains("unicode") || charSet.Trim() == string.Empty)
						{
							selectedEncoding = Encoding.GetEncoding("utf-8");
						}
						else
						{
							selectedEncoding = Encoding.GetEncoding(charSet);
							email.Charset = charSet;
						}
						encoding = selectedEncoding;
						if (encoding == null)
						{
							encoding = Encoding.GetEncoding("utf-8");
						}
						// The bytes are decoded a second time with the chosen encoding, so
						// characters outside UTF-8 come out right in the HTML body.
						htmlBody = encoding.GetString(p_emailItem.ByteArrHtmlBody);
					}
					else if (!string.IsNullOrEmpty(p_emailItem.HTMLBody))
					{
						charSet = getCharSet(p_emailItem.HTMLBody);
						htmlBody = p_emailItem.HTMLBody;
					}
					else if (!string.IsNullOrEmpty(p_emailItem.RTFBody))
					{
						try
						{
							// Aspose converts the RTF to HTML, and the result is also stored back
							// into HTMLBody; a conversion failure is ignored, leaving htmlBody
							// unchanged.
							MapiMessage mapiMessage = new MapiMessage();
							mapiMessage.SetBodyContent(p_emailItem.RTFBody, BodyContentType.Rtf);
							p_emailItem.HTMLBody = mapiMessage.BodyHtml;
							htmlBody = p_emailItem.HTMLBody;
							mapiMessage.Dispose();
						}
						catch (Exception)
						{
						}
						if (!string.IsNullOrEmpty(p_emailItem.RTFBody) && string.IsNullOrEmpty(plainTextBody))
						{
							// The Windows Forms RichTextBox parses the RTF to extract plain text,
							// which serves later as a body fallback when no HTML is available.
							using (System.Windows.Forms.RichTextBox richTextBox = new System.Windows.Forms.RichTextBox())
							{
								richTextBox.Rtf = p_emailItem.RTFBody;
								if (!string.IsNullOrEmpty(richTextBox.Text))
								{
									plainTextBody = richTextBox.Text;
								}
							}
						}
						else
						{
							htmlBody = plainTextBody;
						}
					}
					if (p_emailItem.Attachments != null && p_emailItem.Attachments.Count > 0)
					{
						string attachmentBaseName = string.Empty;
						string attachmentExtension = string.Empty;
						string embeddedFilePath = string.Empty;
						bool isEmbeddedConverted = false;
						int skippedCount = 0;
						int inlineCount = 0;
						int addedCount = 0;
						// The list lives on the instance and is shared with nested calls for
						// embedded messages; nested calls only append to it, and the outermost
						// call deletes the files.
						if (m_tempPathAttachment == null)
						{
							m_tempPathAttachment = new List<string>();
						}
						foreach (TORTEZA.SysMessagingItems.Attachment attachment in p_emailItem.Attachments)
						{
							if (attachment == null)
							{
								continue;
							}
							try
							{
								// An attachment with 50,000,000 or more bytes is dropped without
								// logging and without being counted.
								if (attachment.AsArray != null && attachment.AsArray.Length >= 50000000)
								{
									continue;
								}
								attachmentExtension = attachment.Extension;
								// Makes a GUID-based temporary name whose extension comes from
								// Extension, then FileName, then DisplayName; attachmentBaseName
								// keeps the part before the last dot. For example, Extension
								// ".pdf" gives "<guid>.pdf" and the base name "<guid>". With no
								// extension anywhere, both stay empty.
								try
								{
									string tempName = string.Empty;
									if (string.IsNullOrEmpty(attachmentExtension) && !string.IsNullOrEmpty(attachment.Attachment_Path))
									{
										attachmentExtension = Path.GetExtension(attachment.Attachment_Path);
									}
									if (!string.IsNullOrEmpty(attachment.Extension))
									{
										tempName = Guid.NewGuid().ToString() + attachment.Extension;
									}
									else if (!string.IsNullOrEmpty(Path.GetExtension(attachment.FileName)))
									{
										tempName = Guid.NewGuid().ToString() + Path.GetExtension(attachment.FileName);
									}
									if (string.IsNullOrEmpty(tempName))
									{
										if (!string.IsNullOrEmpty(attachment.Extension))
										{
											tempName = Guid.NewGuid().ToString() + attachment.Extension;
										}
										else if (!string.IsNullOrEmpty(Path.GetExtension(attachment.DisplayName)))
										{
											tempName = Guid.NewGuid().ToString() + Path.GetExtension(attachment.DisplayName);
										}
									}
									tempName = removeInvalidChar(tempName);
									if (tempName.Contains("."))
									{
										attachmentBaseName = tempName.Substring(0, tempName.LastIndexOf("."));
									}
									else
									{
										attachmentBaseName = tempName;
									}
								}
								catch (Exception)
								{
									// Fallback base name: the text before the last dot of
									// FileName, DisplayName or FileNameLong. A name with no dot
									// makes Substring throw, and that exception is swallowed,
									// leaving the previous value.
									try
									{
										if (!string.IsNullOrEmpty(attachment.FileName))
										{
											attachmentBaseName = attachment.FileName.Substring(0, attachment.FileName.LastIndexOf('.'));
										}
										else if (!string.IsNullOrEmpty(attachment.DisplayName))
										{
											attachmentBaseName = attachment.DisplayName.Substring(0, attachment.DisplayName.LastIndexOf('.'));
										}
										else if (!string.IsNullOrEmpty(attachment.FileNameLong))
										{
											attachmentBaseName = attachment.FileNameLong.Substring(0, attachment.FileNameLong.LastIndexOf('.'));
										}
									}
									catch (Exception)
									{
									}
								}
								if (attachment.IsEmbeded)
								{
									// Only an embedded object whose full type name, ignoring case,
									// is TORTEZA.SysMessagingItems.Mail is converted to a file by
									// a nested call; other embedded attachments are attached from
									// their bytes or their file path.
									if (attachment.EmbeddedMessage != null && attachment.EmbeddedMessage.GetType().ToString().ToLower().Equals("torteza.sysmessagingitems.mail"))
									{
										int fileIndex = 1;
										string directoryName = Path.GetDirectoryName(p_emlFilePath);
										if (string.IsNullOrEmpty(attachmentExtension))
										{
											attachmentExtension = ".eml";
										}
										if (string.IsNullOrEmpty(attachmentBaseName))
										{
											attachmentBaseName = "Untitled";
										}
										// The file goes in the output file's folder, with a number
										// appended until the name is free; for example, if
										// Untitled.eml exists the next tries are Untitled1.eml,
										// then Untitled2.eml.
										embeddedFilePath = directoryName + "\\" + attachmentBaseName + attachmentExtension;
										while (File.Exists(embeddedFilePath))
										{
											embeddedFilePath = directoryName + "\\" + attachmentBaseName + fileIndex.ToString() + attachmentExtension;
											fileIndex++;
										}
										Mail embeddedMail = (Mail)attachment.EmbeddedMessage;
										// An ".msg" extension produces an MSG through
										// convertEmailItemToMsg, anything else a nested EML.
										// Passing 1 stops the nested call from deleting the
										// temporary files collected so far.
										if (attachmentExtension == ".msg")
										{
											isEmbeddedConverted = convertEmailItemToMsg(ref embeddedMail, embeddedFilePath, p_tempFolderPath, 1);
										}
										else
										{
											isEmbeddedConverted = convertEmailItemToEml(ref embeddedMail, embeddedFilePath, p_tempFolderPath, 1);
										}
										if (isEmbeddedConverted)
										{
											FileInfo fileInfo = new FileInfo(embeddedFilePath);
											// A converted file of up to 30,000,000 bytes is
											// attached; a larger one is only logged. Either way,
											// its path is recorded for deletion and it counts as
											// added.
											if (fileInfo.Length <= 30000000L)
											{
												try
												{
													// A null Extension becomes ".eml", and it is cleared
													// when FileName already ends with it. For example,
													// FileName "note.eml" with Extension ".eml" is
													// attached as "note.eml", not "note.eml.eml". This
													// changes the attachment object itself.
													if (attachment.Extension == null)
													{
														attachment.Extension = ".eml";
													}
													if (!string.IsNullOrEmpty(attachment.Extension) && attachment.FileName.ToLower().EndsWith(attachment.Extension.ToLower()))
													{
														attachment.Extension = "";
													}
												}
												catch
												{
												}
												email.AddDataAttachment(removeInvalidChar(attachment.FileName) + attachment.Extension, File.ReadAllBytes(embeddedFilePath));
											}
											else
											{
												m_objLogFile.Error("File Size greater than 30MB" + fileInfo.Length.ToString());
												m_objLogFile.Error("Attachment name => " + attachment.FileName);
											}
											m_tempPathAttachment.Add(embeddedFilePath);
											addedCount++;
										}
									}
									else
									{
										try
										{
											if (attachment.AsArray != null)
											{
												// If the cleaned file name has no dot, ".eml" is
												// appended to the attachment's own FileName before
												// attaching its bytes.
												string fileExtension = GetFileExtension(removeInvalidChar(attachment.FileName));
												if (string.IsNullOrEmpty(fileExtension))
												{
													fileExtension = ".eml";
													attachment.FileName += fileExtension;
												}
												email.AddDataAttachment(removeInvalidChar(attachment.FileName), attachment.AsArray);
											}
											else
											{
												// Without in-memory bytes, the content is read from
												// Attachment_Path. Extension is appended only when
												// FileName has none; a missing file is logged in
												// detail and counted as skipped.
												if (File.Exists(attachment.Attachment_Path))
												{
													if (string.IsNullOrEmpty(Path.GetExtension(removeInvalidChar(attachment.FileName))))
													{
														email.AddDataAttachment(removeInvalidChar(attachment.FileName) + attachment.Extension, File.ReadAllBytes(attachment.Attachment_Path));
													}
													else
													{
														email.AddDataAttachment(removeInvalidChar(attachment.FileName), File.ReadAllBytes(attachment.Attachment_Path));
													}
													addedCount++;
												}
												else
												{
													m_objLogFile.Debug("################### Attachment Object Got Skipped in EML");
													if (!string.IsNullOrEmpty(attachment.FileName))
													{
														m_objLogFile.Debug("File Name =>" + attachment.FileName);
													}
													else
													{
														m_objLogFile.Debug("File Name Not Present !!!!!!!!!!!");
													}
													if (!string.IsNullOrEmpty(attachment.DisplayName))
													{
														m_objLogFile.Debug("Display Name =>" + attachment.DisplayName);
													}
													else
													{
														m_objLogFile.Debug("Display Name Not Present !!!!!!!!!!!");
													}
													if (attachment.EmbeddedMessage != null && !string.IsNullOrEmpty(attachment.EmbeddedMessage.GetType().ToString()))
													{
														m_objLogFile.Debug("This item is currently not supported for Export");
														m_objLogFile.Debug("Item type =>" + attachment.EmbeddedMessage.GetType().ToString());
													}
													skippedCount++;
												}
												m_objLogFile.Error("Created Successfully !!");
											}
										}
										catch (Exception ex2)
										{
											m_objLogFile.Error(ex2.Message + "\n" + ex2.StackTrace);
										}
									}
								}
								else if (attachment.Hidden)
								{
									// A hidden attachment becomes a related inline part. Chilkat
									// returns a new content ID, and every occurrence of the old
									// ContentID in the HTML is replaced by it, so image references
									// still resolve.
									string newContentId = email.AddRelatedData(removeInvalidChar(attachment.FileName), attachment.AsArray);
									if (!string.IsNullOrEmpty(htmlBody) && !string.IsNullOrEmpty(attachment.ContentID))
									{
										htmlBody = htmlBody.Replace(attachment.ContentID, newContentId);
									}
									inlineCount++;
								}
								else if (string.IsNullOrEmpty(Path.GetExtension(attachment.FileName)))
								{
									email.AddDataAttachment(removeInvalidChar(attachment.FileName) + attachment.Extension, attachment.AsArray);
									addedCount++;
								}
								else
								{
									email.AddDataAttachment(removeInvalidChar(attachment.FileName), attachment.AsArray);
									addedCount++;
								}
							}
							catch (Exception ex3)
							{
								m_objLogFile.Error(ex3.Message + "\n" + ex3.StackTrace);
							}
						}
						// Inline images are counted separately from regular added attachments;
						// skips from the size limit and from caught exceptions are not included in
						// these counts.
						m_objLogFile.Debug("XXXXXX Attachment in Eml NOT added XXXXXXX  => " + skippedCount.ToString());
						m_objLogFile.Debug("!!!!!!!! Attachment in Eml ADDED !!!!!!!!!  =>  " + addedCount.ToString());
						m_objLogFile.Debug("###########Inline body Image attachment   =>  " + inlineCount.ToString());
					}
					// Body precedence: HTML (as an alternative body), then Body, then plain text
					// extracted from RTF, then BodyPrefix; with none of them, the email has no
					// body.
					if (!string.IsNullOrEmpty(htmlBody))
					{
						email.AddHtmlAlternativeBody(htmlBody);
					}
					else if (!string.IsNullOrEmpty(p_emailItem.Body))
					{
						email.Body = p_emailItem.Body;
					}
					else if (!string.IsNullOrEmpty(plainTextBody))
					{
						email.Body = plainTextBody;
					}
					else if (!string.IsNullOrEmpty(p_emailItem.BodyPrefix))
					{
						email.Body = p_emailItem.BodyPrefix;
					}
					// Replaces any charset set earlier while picking the encoding; an empty
					// charSet means utf-8.
					if (!string.IsNullOrEmpty(charSet))
					{
						email.Charset = charSet;
					}
					else
					{
						email.Charset = "utf-8";
					}
					// Recipients containing "CN=" are split on commas, or else on semicolons, and
					// each non-empty piece has its quotes removed and ";" appended, serving as
					// both name and address. For example, "CN=A,CN=B" adds "CN=A;" and "CN=B;".
					// Other lists containing ";" or "," become one raw header, and a single
					// address goes to AddMultipleBcc.
					if (!string.IsNullOrEmpty(p_emailItem.BCC))
					{
						if (p_emailItem.BCC.Contains("CN="))
						{
							if (p_emailItem.BCC.Contains(","))
							{
								string[] bccAddresses = p_emailItem.BCC.ToString().Split(',');
								foreach (string address in bccAddresses)
								{
									if (string.IsNullOrEmpty(address))
									{
										continue;
									}
									string recipient = address.Replace("\"", "") + ";";
									email.AddBcc(recipient, recipient);
								}
							}
							else if (p_emailItem.BCC.Contains(";"))
							{
								string[] bccAddresses2 = p_emailItem.BCC.ToString().Split(';');
								foreach (string address2 in bccAddresses2)
								{
									if (string.IsNullOrEmpty(address2))
									{
										continue;
									}
									string recipient2 = address2.Replace("\"", "") + ";";
									email.AddBcc(recipient2, recipient2);
								}
							}
						}
						else if (p_emailItem.BCC.Contains(";") || p_emailItem.BCC.Contains(","))
						{
							email.AddHeaderField("BCC", p_emailItem.BCC);
							// Recording this prevents the Bcc line from being prepended to the
							// saved file afterwards.
							bccAddedAsHeader = true;
						}
						else
						{
							email.AddMultipleBcc(p_emailItem.BCC);
						}
					}
					// CC follows the same three-way rule as BCC, but it is never written again
					// after saving.
					if (!string.IsNullOrEmpty(p_emailItem.CC))
					{
						if (p_emailItem.CC.Contains("CN="))
						{
							if (p_emailItem.CC.Contains(","))
							{
								string[] ccAddresses = p_emailItem.CC.ToString().Split(',');
								foreach (string address3 in ccAddresses)
								{
									if (string.IsNullOrEmpty(address3))
									{
										continue;
									}
									string recipient3 = address3.Replace("\"", "") + ";";
									email.AddCC(recipient3, recipient3);
								}
							}
							else if (p_emailItem.CC.Contains(";"))
							{
								string[] ccAddresses2 = p_emailItem.CC.ToString().Split(';');
								foreach (string address4 in ccAddresses2)
								{
									if (string.IsNullOrEmpty(address4))
									{
										continue;
									}
									string recipient4 = address4.Replace("\"", "") + ";";
									email.AddCC(recipient4, recipient4);
								}
							}
						}
						else if (p_emailItem.CC.Contains(";") || p_emailItem.CC.Contains(","))
						{
							email.AddHeaderField("CC", p_emailItem.CC);
						}
						else
						{
							email.AddMultipleCC(p_emailItem.CC);
						}
					}
					if (!string.IsNullOrEmpty(p_emailItem.To))
					{
						if (p_emailItem.To.Contains("CN="))
						{
							if (p_emailItem.To.Contains(","))
							{
								string[] toAddresses = p_emailItem.To.ToString().Split(',');
								foreach (string address5 in toAddresses)
								{
									if (string.IsNullOrEmpty(address5))
									{
										continue;
									}
									string recipient5 = address5.Replace("\"", "") + ";";
									email.AddTo(recipient5, recipient5);
								}
							}
							else if (p_emailItem.To.Contains(";"))
							{
								string[] toAddresses2 = p_emailItem.To.ToString().Split(';');
								foreach (string address6 in toAddresses2)
								{
									if (string.IsNullOrEmpty(address6))
									{
										continue;
									}
									string recipient6 = address6.Replace("\"", "") + ";";
									email.AddTo(recipient6, recipient6);
								}
							}
						}
						else if (p_emailItem.To.Contains(";") || p_emailItem.To.Contains(","))
						{
							// Trailing whitespace and then leading and trailing semicolons are
							// trimmed from the Mail's own To before it is written; for example,
							// "a@x;b@y; " becomes "a@x;b@y".
							p_emailItem.To = p_emailItem.To.TrimEnd();
							p_emailItem.To = p_emailItem.To.Trim(';');
							email.AddHeaderField("TO", p_emailItem.To);
						}
						else
						{
							email.AddMultipleTo(p_emailItem.To);
						}
					}
					// Without an address, the sender name fills both From and FromName.
					if (!string.IsNullOrEmpty(p_emailItem.SenderEmailAddress))
					{
						email.From = p_emailItem.SenderEmailAddress;
						email.FromName = p_emailItem.SenderName;
					}
					else
					{
						email.From = p_emailItem.SenderName;
						email.FromName = p_emailItem.SenderName;
					}
					if (!string.IsNullOrEmpty(p_emailItem.Subject))
					{
						email.Subject = p_emailItem.Subject;
					}
					try
					{
						// Importance 0, 1 and 2 map to X-Priority Low, Normal and High; any other
						// value adds no header, and a failure here is ignored.
						switch (p_emailItem.Importance)
						{
						case 0:
							email.AddHeaderField("X-Priority", "Low");
							break;
						case 1:
							email.AddHeaderField("X-Priority", "Normal");
							break;
						case 2:
							email.AddHeaderField("X-Priority", "High");
							break;
						}
					}
					catch (Exception)
					{
					}
					if (email.SaveEml(p_emlFilePath))
					{
						// When BCC was not written as a raw header, the saved file is reread and a
						// "Bcc : " line with all spaces removed is put before its first line. For
						// example, "a@x, b@y" becomes "Bcc : a@x,b@y". BCC on the Mail object is
						// changed too.
						if (!string.IsNullOrEmpty(p_emailItem.BCC) && !bccAddedAsHeader)
						{
							string[] emlLines = File.ReadAllLines(p_emlFilePath);
							p_emailItem.BCC = p_emailItem.BCC.Replace(" ", string.Empty);
							emlLines[0] = "Bcc : " + p_emailItem.BCC.Trim() + Environment.NewLine + emlLines[0];
							File.WriteAllLines(p_emlFilePath, emlLines);
							isConverted = true;
						}
						else
						{
							isConverted = true;
						}
					}
					else
					{
						isConverted = false;
					}
				}
				catch (Exception ex4)
				{
					m_objLogFile.Error(ex4.Message + "\n" + ex4.StackTrace);
				}
			}
			finally
			{
				// Only the outermost call deletes the recorded temporary files, ignoring delete
				// failures; nested calls leave them for their caller.
				if (isRecursive == 0 && m_tempPathAttachment != null)
				{
					foreach (string item in m_tempPathAttachment)
					{
						try
						{
							File.Delete(item);
						}
						catch (Exception)
						{
						}
					}
				}
				// The Chilkat email is disposed whether or not the save succeeded.
				if (email != null)
				{
					email.Dispose();
					email = null;
				}
			}
			return isConverted;
		}

		/// <summary>
		/// Converts an EML file to a Unicode MSG with Aspose. ValidatePSTAspose runs only until
		/// IsValidated is set on this instance. Errors are logged and not passed on, so success
		/// shows only by the MSG file existing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void convertEmlToMsg(string MSGFileName, string EMLFileName)
		{
			MailMessage mailMessage = null;
			try
			{
				if (!IsValidated)
				{
					ValidatePSTAspose();
					IsValidated = true;
				}
				mailMessage = MailMessage.Load(EMLFileName, new EmlLoadOptions());
				mailMessage.Save(MSGFileName, SaveOptions.DefaultMsgUnicode);
			}
			catch (Exception ex)
			{
				m_objLogFile.Error(ex.Message + "\n" + ex.StackTrace);
			}
			finally
			{
				if (mailMessage != null)
				{
					mailMessage.Dispose();
				}
			}
		}

		/// <summary>
		/// Returns the text from the last dot of the cleaned name, dot included, for example ".pdf"
		/// for "report.v2.pdf"; it returns null for an empty name, a name with no dot, or an error.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string GetFileExtension(string pFile)
		{
			string extension = null;
			int dotIndex = 0;
			try
			{
				if (string.IsNullOrEmpty(pFile))
				{
					return extension;
				}
				pFile = removeInvalidChar(pFile);
				if (pFile.Contains("."))
				{
					dotIndex = pFile.LastIndexOf('.');
					extension = pFile.Substring(dotIndex);
				}
			}
			catch (Exception ex)
			{
				m_objLogFile.Error(ex.Message + "\n" + ex.StackTrace);
			}
			return extension;
		}
	}
}
