/*
 * Downloads IMAP responses over an SSL stream and handles callbacks from the mail engine. Each
 * read loop decodes UTF-8 chunks into one growing buffer and stops on a tagged completion line, an
 * error line or repeated zero-byte reads. It then either strips the protocol framing and appends
 * the message body to a file, or hands the raw text back through p_param.DownloadingString. The
 * callback methods share m_folderList, the skip and invalid lists, m_bStopProcess, m_bPauseProcess
 * and m_DemoMailCount. f_ObjEmailEngine_eve_GetSysEmail records each delivered mail in
 * m_folderList, which f_ObjEmailEngine_eve_CheckPreviousMailDownload later looks up under the same
 * key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Net.Sockets;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

using TORTEZA.SysMessagingItems;
using TORTEZA.Reader.Reader2.ICloudReader;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;

using TORTEZA.MessagingHelper;

namespace TORTEZA.WebMailReader
{
    public partial class CloudMailReader : ICloudReaderExtended
    {
        /// <summary>
        /// Returns size plus the UTF-8 byte length of the host's fixed FETCH framing text, with the
        /// size digits and the uid filled in. For the Gmail case, size 1500 and uid "42": the
        /// template is 40 bytes, plus 4 for "1500" and 2 for "42", which returns 1546. Any host not
        /// listed adds nothing, so size comes back unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int AppendAdditionalBytesOfResponseByHost(int size, string f_uid)
        {
            // Stays zero for unmatched hosts, and also when a case throws before assigning it.
            int count = 0;
            try
            {
                switch (m_hostName)
                {
                    #region imap.gmail.com
                    case "imap.gmail.com":
                        {
                            try
                            {
                                // The template leaves the size and uid gaps empty, so their
                                // lengths are added on the next line. These characters are all
                                // ASCII, so each counts as one byte.
                                count = Encoding.UTF8.GetByteCount("$ OK Success\r\n*  FETCH (UID  BODY[] {}\r\n");
                                count = count + Encoding.UTF8.GetByteCount(size.ToString()) + Encoding.UTF8.GetByteCount(f_uid);
                            }
                            catch (Exception ex)
                            {
                                m_objLogFile.LogError(CLASS_NAME, " AppendAdditionalBytesOfResponseByHost ", ex);
                            }
                            break;
                        }
                    #endregion
                    #region imap.mail.yahoo.com
                    case "imap.mail.yahoo.com":
                        {
                            try
                            {

                                count = Encoding.UTF8.GetByteCount(" OK UID FETCH completed\r\n* FETCH (FLAGS (\\Seen $NotJunk) UID BODY[] {}\r\n");
                                // Here the uid's length is counted twice, whereas the Gmail case
                                // counts it once.
                                count = count + Encoding.UTF8.GetByteCount(size.ToString()) + Encoding.UTF8.GetByteCount(f_uid) + Encoding.UTF8.GetByteCount(f_uid);
                            }
                            catch (Exception ex)
                            {
                                m_objLogFile.LogError(CLASS_NAME, " AppendAdditionalBytesOfResponseByHost ", ex);
                            }

                            break;
                        }
                    #endregion
                }

                // This line is reached even after an inner catch has logged a failure, so size is
                // then increased by whatever count held at that point.
                size = size + count;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, " AppendAdditionalBytesOfResponseByHost", ex);
            }
            return size;
        }

        /// <summary>
        /// Reads one FETCH response of known length. Each chunk from p_param.ssl is decoded and
        /// appended to sb. The first usable chunk gives the expected byte count through
        /// GetSizeFromResponse, and tagged completion or error lines are only acted on once that
        /// many bytes have arrived. Afterwards the framing is stripped and the body is appended to
        /// p_param.fileName through SaveEmailToFile, or the raw text goes to
        /// p_param.DownloadingString. An IOException marks the mail bad and asks the caller to
        /// retry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetDownloadedStringEmailMessage(ref TcpClient p_tcpClient, ReceiveResponseParams p_param, out bool p_ReadMore)
        {
            string CLASS_METHOD = "[ GetDownloadedStringEmailMessage ] ";
            byte[] buffer;
            string replyString = null;
            System.IO.StreamWriter writer = null;
            int numberOfBytesRead = -1;
            int bufferSize = 0;
            // An out parameter must be assigned before any return, including the early demo and
            // stop returns inside the loop.
            p_ReadMore = false;
            FileInfo objInfo = null;

            StringBuilder sb = new StringBuilder();
            bool bFillHeader = false;
            bool bIsReadFromStart = false;
            int totalBytesRead = 0;
            // While bFindNumberOfBytes is true, theNumberOfBytes stays 0, so the check
            // totalBytesRead >= theNumberOfBytes passes on every chunk until a size is parsed.
            bool bFindNumberOfBytes = true;
            int theNumberOfBytes = 0;
            string stringAfterFilterTokens = null;
            
            try
            {
                #region Try Block
                // The char array is sized with GetMaxCharCount, so decoding a full 1,024,000-byte
                // buffer cannot overflow it.
                bufferSize = 1024000;
                buffer = new byte[bufferSize];
                // A single Decoder keeps incomplete multi-byte sequences between GetChars calls,
                // so a UTF-8 character split across two reads is decoded once, whole.
                Decoder l_objDecoder = Encoding.UTF8.GetDecoder();
                char[] l_arrChars = new char[Encoding.UTF8.GetMaxCharCount(bufferSize)];
                while (p_param.ssl.CanRead)
                {
                    bIsReadFromStart = true;
                    replyString = null;
                    replyString = string.Empty;
                    if (m_IsDemo)
                    {
                        // m_DemoMailCount is raised in f_ObjEmailEngine_eve_GetSysEmail. Returning
                        // here discards everything read so far and sets no p_param fields.
                        if (m_DemoMailCount >= 100)
                        {
                            LastErrorCode = ErrorCode_Messages.DEMO_MODE_OVER;
                            return;
                        }
                    }

                    if (p_param.ssl.CanRead)
                    {
                        // Checked before every read, so a stop request takes effect between chunks
                        // and leaves nothing written.
                        if (m_bStopProcess)
                        {
                            LastErrorCode = ErrorCode_Messages.WM_CHANGED_LOGO_PRESSED;
                            return;
                        }
                        try
                        {
                            // Blocks up to the stream's ReadTimeout, which retryTCPConnectionEmail
                            // sets to 120000 ms on the streams it creates. Returns 0 at end of
                            // stream.
                            numberOfBytesRead = p_param.ssl.Read(buffer, 0, bufferSize);
                        }
                        catch (System.IO.IOException ex)
                        {
                            m_objLogFile.LogError(CLASS_NAME, "GetDownloadedStringEmailMessage() ::  p_param.ssl.Read( ::  ", ex);
                            m_objLogFile.LogError(CLASS_NAME, "GetDownloadedStringEmailMessage() ::  Retrying again  ::  ", ex);
                            // A timeout IOException with this socket message gets exactly one more
                            // Read, and only while no more than the expected byte count has
                            // arrived. A failure of that second Read goes to the outer IOException
                            // catch. Any other IOException leaves the loop and still reaches the
                            // save step with the text gathered so far.
                            if (ex.Message.Contains("Unable to read data from the transport connection: A connection attempt failed because the connected party did not properly respond after a period of time") && totalBytesRead <= theNumberOfBytes)
                            {
                                numberOfBytesRead = p_param.ssl.Read(buffer, 0, bufferSize);
                            }
                            else 
                            {
                                break;
                            }
                        }
                    }

                    // When the caller does not ask for OK checking, the loop ends after a single
                    // read, and the chunk just read is never appended to sb.
                    if (!p_param.chkforOK_MSG)
                    {
                        break;
                    }

                    if (numberOfBytesRead > 0)
                    {
                        // Counts raw bytes rather than decoded characters, because the size parsed
                        // from the response is a byte count.
                        totalBytesRead = totalBytesRead + numberOfBytesRead;
                        int l_iChars = l_objDecoder.GetChars(buffer, 0, numberOfBytesRead, l_arrChars, 0);
                        replyString = new string(l_arrChars, 0, l_iChars);

                        // Both branches leave replyString holding the same decoded text.
                        // bFillHeader only records that a UTF-8 charset marker has been seen, and
                        // since bIsReadFromStart is always true here, the flag stays set once it
                        // has been set.
                        if (replyString.Contains("charset=UTF-8") || replyString.Contains("charset=\"utf-8\"") || (bFillHeader && bIsReadFromStart))
                        {
                            bFillHeader = true;
                            replyString = new string(l_arrChars, 0, l_iChars);
                        }
                        sb.Append(replyString);
                        // From here on, replyString holds everything received so far, so every
                        // later Contains check scans the whole response, not just this chunk.
                        replyString = sb.ToString();

                        if (bFindNumberOfBytes)
                        {
                            // Parsing of the size waits for more than 50 bytes, so a header split
                            // across reads is not parsed too early. Example: a first read of 30
                            // bytes waits; a second read of 40 brings the total to 70, and the
                            // size is then parsed from all 70.
                            if (numberOfBytesRead < 50 && theNumberOfBytes == 0)
                            {
                                bFindNumberOfBytes = true;
                            }
                            else if (totalBytesRead > 50)
                            {
                                // A "$ BAD " reply ends the loop before any size is parsed,
                                // leaving theNumberOfBytes at 0.
                                if (sb.ToString().Contains("$ BAD "))
                                    break;

                                theNumberOfBytes = GetSizeFromResponse(sb.ToString(), p_param.f_uid);
                                bFindNumberOfBytes = false;
                            }
                            else
                            {
                                // Reached when a single read is 50 bytes or longer but the total
                                // is still no more than 50, for example one read of exactly 50
                                // bytes.
                                if (replyString.Contains("$ BAD "))
                                    break;

                                theNumberOfBytes = GetSizeFromResponse(replyString, p_param.f_uid);
                                bFindNumberOfBytes = false;
                            }
                        }

                        // Terminal lines are ignored until the expected byte count is reached, so
                        // a body that happens to contain "$ OK" does not end the read early.
                        if (totalBytesRead >= theNumberOfBytes)
                        {
                            // There are two response from Yahoo 
                            // $ OK Success
                            // $ OK UID FETCH completed
                            if (replyString.Contains("$ OK Success"))
                            {
                                break;
                            }
                            else if (replyString.Contains("$ OK"))
                            {
                                // In this branch, "$ OK" alone does not stop the loop. One of the
                                // phrases below must also be present, otherwise another read
                                // follows.
                                if (replyString.Contains(" OK LOGIN completed\r\n"))
                                {
                                    break;
                                }
                                else if (replyString.Contains(" OK AUTHENTICATE completed\r\n"))
                                {
                                    break;
                                }
                                else if (replyString.Contains(" OK UID FETCH completed\r\n"))
                                {
                                    break;
                                }
                                else if (replyString.Contains("BYE [OVERQUOTA] Account exceeded command or bandwidth limits"))
                                {
                                    m_objLogFile.LogError(CLASS_NAME, "GetDownloadedStringEmailMessage() :: replyString ::  ", replyString);
                                    // Setting isMailProper to false skips the file step below, so
                                    // the raw text goes to DownloadingString instead.
                                    p_param.isMailProper = false;
                                    break;
                                }
                                else if (replyString.Contains("* BYE System Error") || replyString.Contains("NO System Error (Failure)"))
                                {
                                    m_objLogFile.LogError(CLASS_NAME, "GetDownloadedStringEmail() :: replyString ::", replyString);
                                    // Tells the caller to drop this connection, as well as marking
                                    // the mail bad.
                                    p_param.isForceFullyCloseConnection = true;
                                    p_param.isMailProper = false;
                                    break;
                                }
                            }
                            else if (replyString.Contains("$ BAD Invalid Arguments") || replyString.Contains("$ BAD ") || replyString.ToLower().Contains("$ no"))
                            {
                                // Because of ToLower, a tagged NO reply in any case, such as "$ NO
                                // [ALERT]", matches. result false keeps the text out of the file.
                                m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD + " :: replyString ::  ", replyString);
                                p_param.result = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Zero-byte reads count only before any data has arrived. The counter is a
                        // field that persists across calls and is reset here only when the limit
                        // is hit, so zero reads from different mails add up. Below the limit the
                        // loop reads again.
                        if (p_tcpClient.Connected && numberOfBytesRead == 0 && totalBytesRead == 0)
                        {
                            m_NumberOf_Zero_Bytes_occur++;
                            if (m_NumberOf_Zero_Bytes_occur >= DETECT_BAD_DATA_ATTEMPT_COUNT)
                            {
                                m_NumberOf_Zero_Bytes_occur = 0;
                                m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD + "[Mail Skip because of zero bytes read::] ", "");
                                p_param.isMailProper = false;
                                break;
                            }
                        }
                        else if (totalBytesRead >= theNumberOfBytes)
                        {
                            break;
                        }
                        else
                        {
                            break;
                        }
                    }
                    Array.Clear(buffer, 0, buffer.Length);
                    
                } // end of while
                // The file step runs only if the caller wants a file and nothing marked the mail
                // bad or failed. In every other case the unstripped text is returned through
                // DownloadingString.
                if (p_param.bAppendDataTofile && p_param.isMailProper && p_param.result)
                {
                    replyString = sb.ToString();
                    if (
                        (m_hostName == "imap.mail.us-west-2.awsapps.com"
                            || m_hostName == "imap.mail.us-east-1.awsapps.com"
                            || m_hostName == "imap.mail.eu-west-1.awsapps.com")
                        && (replyString != null)
                    )
                    {
                        // For the three regional hosts, a FETCH with BODY[] NIL followed by an
                        // EXPUNGEISSUED tag means the message is gone. The method returns with
                        // nothing written and DownloadingString unset.
                        if (Regex.IsMatch(replyString, @"^\*\s[0-9]*\sFETCH\s\(UID\s[0-9]*\sBODY\[\]\sNIL\)\r\n\$\sOK\s\[EXPUNGEISSUED\]"))
                        {
                            p_param.isMailProper = false;
                            return;
                        }
                        // Removes the literal header at the start of any line and then trims.
                        // Example: "* 3 FETCH (UID 17 BODY[] {512}\r\nFrom: x" becomes "\r\nFrom:
                        // x" and then "From: x".
                        replyString = Regex.Replace(replyString, @"^\*\s[0-9]*\sFETCH\s\(UID\s[0-9]*\sBODY\[\]\s\{[0-9]*\}", "", RegexOptions.Multiline).Trim();
                        RemovetimeStamp(ref replyString);
                        sb.Clear();
                        sb.Append(replyString);
                    }
                    try
                    {
                        // Each trailer is removed only at its last occurrence, so the same text
                        // earlier in the body survives. Of the three ")… $ OK" variants, only the
                        // first one found, in this order, is removed.
                        if (sb.ToString().Contains("$ OK Completed"))
                            sb.Remove(sb.ToString().LastIndexOf("$ OK Completed"), "$ OK Completed".Length);
                        if (sb.ToString().Contains(")$ OK Success"))
                            sb.Remove(sb.ToString().LastIndexOf(")$ OK Success"), ")$ OK Success".Length);
                        else if (sb.ToString().Contains(")\r\n$ OK Success"))
                            sb.Remove(sb.ToString().LastIndexOf(")\r\n$ OK Success"), ")\r\n$ OK Success".Length);
                        else if (sb.ToString().Contains(")\r\n$ OK UID FETCH completed"))
                            sb.Remove(sb.ToString().LastIndexOf(")\r\n$ OK UID FETCH completed"), ")\r\n$ OK UID FETCH completed".Length);


                        // Removes every occurrence of "[THROTTLED]" from sb. The check reads
                        // replyString, which still holds the text from before these removals.
                        if (replyString.Contains("[THROTTLED]"))
                            sb.Replace("[THROTTLED]", "");
                        if (sb.ToString().Contains("$ OK FETCH Completed"))
                            sb.Remove(sb.ToString().LastIndexOf("$ OK FETCH Completed"), "$ OK FETCH Completed".Length);
                        if (sb.ToString().Contains("$ OK Fetch completed"))
                            sb.Remove(sb.ToString().LastIndexOf("$ OK Fetch completed"), "$ OK Fetch completed".Length);
                        if (sb.ToString().Contains("$ OK Fetch completed.\r\n"))
                            sb.Remove(sb.ToString().LastIndexOf("$ OK Fetch completed.\r\n"), ("$ OK Fetch completed.\r\n").Length);
                        if (replyString.EndsWith("$ OK FETCH completed.\r\n"))
                            sb.Replace("$ OK FETCH completed.\r\n", "");
                        // This replacement changes only replyString, not sb, so its only effect is
                        // on the FLAGS check that follows.
                        if (replyString.Contains("$ OK Fetch completed "))
                            replyString = replyString.Replace("$ OK Fetch completed", "");

                        // When a "(\Seen))" flag is present, only the text before the first "UID"
                        // is kept. If there is no "UID", Substring throws, the catch below logs
                        // it, and stringAfterFilterTokens keeps its prior value.
                        if (replyString.Contains("FLAGS (\\Seen))"))
                            stringAfterFilterTokens = sb.ToString().Substring(0, sb.ToString().IndexOf("UID"));
                        else
                            stringAfterFilterTokens = sb.ToString();

                        String strToRemove = null;

                        if (stringAfterFilterTokens.Contains("$ OK Fetch completed"))
                        {
                            // Cuts at the first "$ OK", then drops the header up to and including
                            // the first "}" plus the two characters after it. Example: "* 1 FETCH
                            // (UID 5 BODY[] {4}\r\nabcd)\r\n$ OK Fetch completed" becomes
                            // "abcd)\r\n".
                            stringAfterFilterTokens = sb.ToString().Substring(0, sb.ToString().IndexOf("$ OK"));
                            if (stringAfterFilterTokens.EndsWith(")"))
                                stringAfterFilterTokens = stringAfterFilterTokens.Replace(")", "");
                            if (stringAfterFilterTokens.Contains("}"))
                                strToRemove = stringAfterFilterTokens.ToString().Substring(0, stringAfterFilterTokens.ToString().IndexOf("}") + 1);
                            if (stringAfterFilterTokens.Contains(strToRemove))
                                stringAfterFilterTokens = stringAfterFilterTokens.Remove(stringAfterFilterTokens.LastIndexOf(strToRemove), strToRemove.Length + 2); // two step removal due to characters limitation while removal
                        }
                        else
                            stringAfterFilterTokens = sb.ToString();
                    }
                    catch (Exception ex)
                    {
                        // On any exception in these removals, stringAfterFilterTokens keeps
                        // whatever it last held, which may still be null, and the save step below
                        // runs regardless.
                        m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD + "[Remove Last Success acknowledgemnt Message]", ex);
                    }

                    try
                    {
                        // Creates the target file's parent directory when it is missing. A failure
                        // is only logged, and the save is still attempted.
                        objInfo = new FileInfo(p_param.fileName);
                        if (!objInfo.Directory.Exists)
                            System.IO.Directory.CreateDirectory(objInfo.Directory.FullName);
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD + "[while creating the directory at temporary]", ex);
                    }

                    // SaveEmailToFile opens the file in append mode, so several calls with the
                    // same fileName add to one file. writer comes back null.
                    SaveEmailToFile(p_param.fileName, stringAfterFilterTokens, ref writer);

                    GC.Collect();
                }
                else
                {
                    // The caller receives the full accumulated text, protocol lines included.
                    p_param.DownloadingString = sb.ToString();
                }
                #endregion
            }
            catch (IOException ioex)
            {
                #region IOException
                // Marks the mail bad and failed, and asks the caller to download it again.
                m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD + "__IOException ", ioex);
                p_param.isMailProper = false;
                p_param.result = false;
                p_param.RetryDownloading = true;
                #endregion
            }
            catch (Exception ex)
            {
                #region Catch Block
                // Unlike the IOException path, this leaves isMailProper unchanged and sets only
                // result and RetryDownloading.
                m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD, ex);
                buffer = null;
                p_param.result = false;
                p_ReadMore = false;
                p_param.RetryDownloading = true;
                #endregion
            }
            finally
            {
                sb = null;
                buffer = null;
                replyString = null;
                writer = null;
                objInfo = null;
            }
        }

        /// <summary>
        /// Opens fileName for append, writes the text, flushes and closes. On failure it logs the
        /// error and the finally block disposes any writer that was opened, so f_writer is null on
        /// return in every path. A null string writes nothing and leaves the file unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveEmailToFile(string fileName, string f_objStrBuilder, ref StreamWriter f_writer)
        {
            try
            {
                f_writer = new StreamWriter(fileName, true);
                f_writer.Write(f_objStrBuilder);
                f_writer.Flush();
                f_writer.BaseStream.Flush();
                f_writer.Close();
                f_writer.Dispose();
                f_writer = null;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, " SaveEmailToFile", ex);
            }
            finally
            {
                if (f_writer != null)
                    f_writer.Dispose();
                f_writer = null;
            }
        }

        /// <summary>
        /// Reads short command replies that carry no expected byte count. Any "$ OK" in the
        /// accumulated text ends the loop at once, as do the error and BYE lines. It checks the
        /// internet connection before every read. The file step matches
        /// GetDownloadedStringEmailMessage, except that it has no FLAGS or brace trimming and
        /// writes sb directly rather than through SaveEmailToFile.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetDownloadedStringEmail(ref TcpClient p_tcpClient, ReceiveResponseParams p_param, out bool p_ReadMore)
        {
            string CLASS_METHOD = "[ GetDownloadedStringEmail ] ";
            byte[] buffer;
            string replyString = null;
            System.IO.StreamWriter writer = null;
            int numberOfBytesRead = -1;

            int bufferSize = 0;
            p_ReadMore = false;
            FileInfo objInfo = null;
            bool bFillHeader = false;
            bool bIsReadFromStart = false;
            StringBuilder sb = new StringBuilder();
            try
            {

                #region Try Block
                // Holds the accumulated text from the previous pass, which feeds the exact-match
                // check below.
                String LastString = "";
                bufferSize = 1024000;
                buffer = new byte[bufferSize];
                Decoder l_objDecoder = Encoding.UTF8.GetDecoder();
                char[] l_arrChars = new char[Encoding.UTF8.GetMaxCharCount(bufferSize)];

                while (p_param.ssl.CanRead)
                {
                    bIsReadFromStart = true;
                    replyString = null;
                    replyString = string.Empty;
                    if (m_IsDemo)
                    {
                        if (m_DemoMailCount >= 100)
                        {
                            LastErrorCode = ErrorCode_Messages.DEMO_MODE_OVER;
                            return;
                        }
                    }

                    if (p_param.ssl.CanRead)
                    {
                        // InternetConnectionCheck runs before each read. A false result returns
                        // with the connection error code and discards the text read so far.
                        if (!InternetConnectionCheck())
                        {
                            LastErrorCode = ErrorCode_Messages.WM_CHANGED_INTERNET_CONNECTION_ERROR;
                            return;
                        }
                        if (m_bStopProcess)
                        {
                            LastErrorCode = ErrorCode_Messages.WM_CHANGED_LOGO_PRESSED;
                            return;
                        }
                        // This read has no local catch. An IOException here goes to the outer
                        // catch, which only logs, so p_param is left unchanged.
                        numberOfBytesRead = p_param.ssl.Read(buffer, 0, bufferSize);
                    }

                    if (!p_param.chkforOK_MSG)
                    {
                        break;
                    }

                    if (numberOfBytesRead > 0)
                    {
                        int l_iChars = l_objDecoder.GetChars(buffer, 0, numberOfBytesRead, l_arrChars, 0);
                        replyString = new string(l_arrChars, 0, l_iChars);

                        if (replyString.Contains("charset=UTF-8") || replyString.Contains("charset=\"utf-8\"") || (bFillHeader && bIsReadFromStart))
                        {
                            bFillHeader = true;
                            replyString = new string(l_arrChars, 0, l_iChars);
                        }
                        sb.Append(replyString);
                        replyString = sb.ToString();

                        // An exact match is needed. Example: on the first pass LastString is "",
                        // so a reply of exactly "$ OK Success\r\n" ends the loop here.
                        if (LastString + replyString == "$ OK Success\r\n" || LastString == "$ OK")
                        {
                            break;
                        }


                        LastString = replyString;

                        // The phrase checks below run only when no "$ OK" is present, for example
                        // a reply under another tag such as "A1 OK LOGIN completed\r\n". Error
                        // tags are tested first.
                        if (!replyString.Contains("$ OK"))
                        {
                            if (replyString.Contains("$ BAD Invalid Arguments") || replyString.Contains("$ BAD ") || replyString.ToLower().Contains("$ no"))
                            {
                                m_objLogFile.LogError(CLASS_NAME, "GetDownloadedStringEmail() :: replyString ::  ", replyString);
                                p_param.result = false;
                                break;
                            }

                            if (replyString.Contains(" OK LOGIN completed\r\n"))
                            {
                                break;
                            }
                            else if (replyString.Contains(" OK AUTHENTICATE completed\r\n"))
                            {
                                break;
                            }
                            else if (replyString.Contains(" OK UID FETCH completed\r\n"))
                            {
                                break;
                            }
                            else if (replyString.Contains("BYE [OVERQUOTA] Account exceeded command or bandwidth limits"))
                            {
                                m_objLogFile.LogError(CLASS_NAME, "GetDownloadedStringEmail() :: replyString ::  ", replyString);
                                p_param.isMailProper = false;
                                break;
                            }
                            else if (replyString.Contains("* BYE System Error") || replyString.Contains("NO System Error (Failure)"))
                            {
                                m_objLogFile.LogError(CLASS_NAME, "GetDownloadedStringEmail() :: replyString ::", replyString);
                                p_param.isForceFullyCloseConnection = true;
                                p_param.isMailProper = false;
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        // Unlike the sized reader, any zero-byte read while connected counts
                        // toward DETECT_BAD_DATA_ATTEMPT_COUNT, even after data has arrived. The
                        // else branch is taken when the client is no longer connected.
                        if (p_tcpClient.Connected && numberOfBytesRead == 0)
                        {
                            m_NumberOf_Zero_Bytes_occur++;
                            if (m_NumberOf_Zero_Bytes_occur >= DETECT_BAD_DATA_ATTEMPT_COUNT)
                            {
                                m_NumberOf_Zero_Bytes_occur = 0;
                                m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD + "[Mail Skip because of zero bytes read::] ", "");
                                p_param.isMailProper = false;
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    Array.Clear(buffer, 0, buffer.Length);
                }


                if (p_param.bAppendDataTofile && p_param.isMailProper && p_param.result)
                {
                    replyString = sb.ToString();
                    if (
                        (m_hostName == "imap.mail.us-west-2.awsapps.com"
                            || m_hostName == "imap.mail.us-east-1.awsapps.com"
                            || m_hostName == "imap.mail.eu-west-1.awsapps.com")
                        && (replyString != null)
                    )
                    {
                        // The same expunge check and header stripping as in the sized reader. A
                        // matching NIL reply returns with nothing written.
                        if (Regex.IsMatch(replyString, @"^\*\s[0-9]*\sFETCH\s\(UID\s[0-9]*\sBODY\[\]\sNIL\)\r\n\$\sOK\s\[EXPUNGEISSUED\]"))
                        {
                            p_param.isMailProper = false;
                            return;
                        }
                        replyString = Regex.Replace(replyString, @"^\*\s[0-9]*\sFETCH\s\(UID\s[0-9]*\sBODY\[\]\s\{[0-9]*\}", "", RegexOptions.Multiline).Trim();
                        RemovetimeStamp(ref replyString);
                        sb.Clear();
                        sb.Append(replyString);
                    }
                    // Same trailer removals as in the sized reader: each at its last occurrence,
                    // and only one of the three ")… $ OK" variants.
                    if (sb.ToString().Contains("$ OK Completed"))
                        sb.Remove(sb.ToString().LastIndexOf("$ OK Completed"), ("$ OK Completed").Length);


                    if (sb.ToString().Contains(")$ OK Success"))
                        sb.Remove(sb.ToString().LastIndexOf(")$ OK Success"), (")$ OK Success").Length);
                    else if (sb.ToString().Contains(")\r\n$ OK Success"))
                        sb.Remove(sb.ToString().LastIndexOf(")\r\n$ OK Success"), (")\r\n$ OK Success").Length);
                    else if (sb.ToString().Contains(")\r\n$ OK UID FETCH completed"))
                        sb.Remove(sb.ToString().LastIndexOf(")\r\n$ OK UID FETCH completed"), (")\r\n$ OK UID FETCH completed").Length);


                    if (replyString.Contains("[THROTTLED]"))
                        sb.Replace("[THROTTLED]", "");
                    if (sb.ToString().Contains("$ OK FETCH Completed"))
                        sb.Remove(sb.ToString().LastIndexOf("$ OK FETCH Completed"), ("$ OK FETCH Completed").Length);
                    if (sb.ToString().Contains("$ OK Fetch completed"))
                        sb.Remove(sb.ToString().LastIndexOf("$ OK Fetch completed"), ("$ OK Fetch completed").Length);

                    if (sb.ToString().Contains("$ OK Fetch completed.\r\n"))
                        sb.Remove(sb.ToString().LastIndexOf("$ OK Fetch completed.\r\n"), ("$ OK Fetch completed.\r\n").Length);

                    try
                    {
                        objInfo = new FileInfo(p_param.fileName);
                        if (!objInfo.Directory.Exists)
                            System.IO.Directory.CreateDirectory(objInfo.Directory.FullName);
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD + "[while creating the directory at temporary]", ex);
                    }
                    // Opening the file is not wrapped in its own try. A failure goes to the outer
                    // catches, and the finally block disposes any writer left open.
                    writer = new StreamWriter(p_param.fileName, true);
                    writer.Write(sb.ToString());
                    writer.Flush();
                    writer.BaseStream.Flush();
                    writer.Close();
                    writer.Dispose();
                    objInfo = null;
                    writer = null;
                    GC.Collect();
                }
                else
                {
                    p_param.DownloadingString = sb.ToString();
                }
                #endregion
            }
            catch (IOException ioex)
            {
                #region IOException
                // Only logs: result, isMailProper and RetryDownloading keep their values, so the
                // caller sees no failure flag from this path.
                m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD + "__IOException", ioex);
                #endregion
            }
            catch (Exception ex)
            {
                #region Catch Block
                m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD, ex);
                buffer = null;
                p_param.result = false;
                p_ReadMore = false;
                p_param.RetryDownloading = true;

                #endregion
            }
            finally
            {
                sb = null;
                buffer = null;
                replyString = null;
                if (writer != null)
                    writer.Dispose();
                writer = null;
            }
        }
        /// <summary>
        /// Returns true when the folder entry in m_folderList has a MailList containing p_MailID.
        /// f_ObjEmailEngine_eve_GetSysEmail stores keys from GetUniqueID, so a caller must pass
        /// that same form. Returns false when the folder, its list or the key is missing, or after
        /// a logged exception. Nulling the parameters only clears local copies.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool f_ObjEmailEngine_eve_CheckPreviousMailDownload(string p_MailID, string p_FoldeID)
        {
            string l_Key = null;
            bool l_ret = false;
            try
            {
                l_Key = p_MailID;
                if (m_folderList != null && m_folderList.ContainsKey(p_FoldeID))
                {
                    if (m_folderList[p_FoldeID].MailList != null)
                        if (m_folderList[p_FoldeID].MailList.ContainsKey(l_Key))
                        {
                            l_ret = true;
                        }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "f_ObjEmailEngine_eve_CheckPreviousMailDownload  :", ex);

            }
            p_MailID = null;
            p_FoldeID = null;
            l_Key = null;
            return l_ret;


        }

        /// <summary>
        /// Returns the stop flag, which the read loops above also check between chunks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool f_ObjEmailEngine_eve_CheckLogout()
        {
            return m_bStopProcess;

        }

        /// <summary>
        /// An error code of 0 records an internet connection error. Every code, including 0, is
        /// then forwarded to networkStateChanged subscribers, and an exception thrown by a
        /// subscriber is logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void f_ObjEmailEngine_eve_CheckForConnection(int p_ErrorCode)
        {
            try
            {
                if (p_ErrorCode == 0)
                    LastErrorCode = ErrorCode_Messages.WM_CHANGED_INTERNET_CONNECTION_ERROR;

                if (networkStateChanged != null)
                    networkStateChanged(p_ErrorCode);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "f_ObjEmailEngine_eve_CheckForConnection  :", ex);

            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool f_ObjEmailEngine_eve_CheckPauseStatus()
        {
            // Returns the pause flag. Nothing in these methods sets or reads it otherwise.
            return m_bPauseProcess;
        }



        /// <summary>
        /// When p_isremove is true, the id is removed from m_InvalidMailList if present. Otherwise
        /// the id is added with p_info unless it is already there, so for duplicates the first info
        /// kept wins. A null list is checked only on removal; on add, a null list throws and the
        /// exception is logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void f_ObjEmailEngine_eve_SetInvlidID(string p_MaiId, bool p_isremove, ImproperMailInfo p_info)
        {
            try
            {
                if (p_isremove)
                {
                    if (m_InvalidMailList != null)
                        if (m_InvalidMailList.ContainsKey(p_MaiId))
                        {
                            m_InvalidMailList.Remove(p_MaiId);
                            p_MaiId = null;
                        }
                }
                else
                {
                    if (!m_InvalidMailList.ContainsKey(p_MaiId))
                    {
                        m_InvalidMailList.Add(p_MaiId, p_info);
                        p_MaiId = null;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "f_ObjEmailEngine_eve_SetInvlidID() :", ex);
            }
            p_MaiId = null;
            p_info = null;
        }


        /// <summary>
        /// Checks run in order. A stop request returns false. Reaching the demo limit returns true
        /// without raising the event. Otherwise it raises eGetMail, raises m_DemoMailCount for
        /// every mail, demo or not, and records the entry under its unique id in the folder's
        /// MailList. Every path other than the demo limit returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool f_ObjEmailEngine_eve_GetSysEmail(Mail p_objMail, MailID p_MailID, MailEntry p_MailEntry)
        {
            string l_Key = null;
            try
            {
                if (m_bStopProcess)
                {
                    LastErrorCode = ErrorCode_Messages.WM_CHANGED_LOGO_PRESSED;
                    return false;
                }

                if (m_IsDemo)
                {
                    if (m_DemoMailCount >= 100)
                    {
                        LastErrorCode = ErrorCode_Messages.DEMO_MODE_OVER;
                        p_objMail = null;
                        return true;
                    }
                }

                if (eGetMail != null)
                    eGetMail(p_objMail);
                m_DemoMailCount++;

                l_Key = p_MailID.GetUniqueID();

                // When the folder is not listed, nothing is recorded, although the event has
                // already fired and the count has already risen.
                if (m_folderList.ContainsKey(p_MailID.m_objFolderID.m_strFolderID))
                {
                    if (m_folderList[p_MailID.m_objFolderID.m_strFolderID].MailList == null)
                        m_folderList[p_MailID.m_objFolderID.m_strFolderID].MailList = new Dictionary<string, MailEntry>();
                    if (!m_folderList[p_MailID.m_objFolderID.m_strFolderID].MailList.ContainsKey(l_Key))
                    {
                        m_folderList[p_MailID.m_objFolderID.m_strFolderID].MailList.Add(l_Key, p_MailEntry);
                    }
                    // LastDownloadedUID is updated even when the key was already present.
                    m_folderList[p_MailID.m_objFolderID.m_strFolderID].LastDownloadedUID = p_MailEntry.Mail_Uid;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "f_ObjEmailEngine_eve_GetSysEmail() :", ex);
            }
            p_objMail = null;
            p_MailID = null;
            p_MailEntry = null;
            l_Key = null;
            return false;
        }


        /// <summary>
        /// Returns true when the uid's entry in m_UidList is anything other than the Unread flag
        /// name. Returns false when the entry is Unread, when m_UidList is null, or when the lookup
        /// throws, which is logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool f_ObjEmailEngine_eve_CheckUidList(string p_Uid)
        {
            bool l_ret = false;
            try
            {
                if (m_UidList != null)
                {
                    if (m_UidList[p_Uid].Equals(Flags.Unread.ToString()))
                        l_ret = false;
                    else
                        l_ret = true;
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "f_ObjEmailEngine_eve_CheckUidList() :", ex);

            }
            p_Uid = null;
            return l_ret;
        }


        /// <summary>
        /// Returns true only when the folder's SkippedUids contains p_Id. An exception from the
        /// folder lookup, for example an unknown p_KeyID, is logged and gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool f_ObjEmailEngine_eve_CheckSkipMailID(string p_Id, string p_KeyID)
        {
            bool l_ret = false;
            try
            {
                if (m_folderList != null && m_folderList[p_KeyID].SkippedUids != null)
                {
                    if (m_folderList[p_KeyID].SkippedUids.Contains(p_Id))
                        l_ret = true;
                }


            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "f_ObjEmailEngine_eve_CheckSkipMailID() :", ex);
                l_ret = false;
            }
            p_Id = null;
            p_KeyID = null;
            return l_ret;


        }

        /// <summary>
        /// Forwards to AddUidInvalidList and logs any exception, so the engine never sees a failure
        /// from this call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void f_ObjEmailEngine_eve_AddUidInvalidList(string folderName, FolderID p_folderId, string EmlFileName, MailID mailid, string uid)
        {
            try
            {
                AddUidInvalidList(folderName, p_folderId, EmlFileName, mailid, uid);

            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "f_ObjEmailEngine_eve_AddUidInvalidList() :", ex);

            }
            folderName = null;
            p_folderId = null;
            EmlFileName = null;
            mailid = null;
            uid = null;
        }


        /// <summary>
        /// Adds p_UID to the folder's SkippedUids and returns true. Returns false when m_folderList
        /// or SkippedUids is null, or when the lookup throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool f_ObjEmailEngine_eve_AddSkipMailID(string p_UID, string p_ID)
        {
            bool l_ret = false;
            try
            {
                if (m_folderList != null && m_folderList[p_ID].SkippedUids != null)
                {
                    m_folderList[p_ID].SkippedUids.Add(p_UID);
                    l_ret = true;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "eve_AddInvalidMailID() :", ex);
                l_ret = false;
            }
            p_UID = null;
            p_ID = null;
            return l_ret;
        }


        /// <summary>
        /// Builds a new connection in order: internet check, then CreateTCPForEmails, then the
        /// receive timeout (60000 ms when isUse_Max_Value, else RECEIVE_tIMEOUT), then a new
        /// SslStream with a 120000 ms read timeout, then AuthenticateAndLoginforEmail. Both ref
        /// parameters are replaced, so the caller's variables end up pointing at the new objects.
        /// Returns true only when login succeeds. Any exception is logged with its stack trace and
        /// gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool retryTCPConnectionEmail(ref TcpClient p_TCPClient, ref SslStream p_sslStream)
        {
            bool l_ret = false;
            try
            {
                if (!InternetConnectionCheck())
                {
                    m_objLogFile.LogInformation(CLASS_NAME + "  --RETRY_Connection-- Network not available.");
                    return false;
                }
                m_objLogFile.LogError(CLASS_NAME, "retryTCPConnectionEmail() :", "-----------Inside RETRY_Connection-----------");

                CreateTCPForEmails(ref p_TCPClient);

                if (isUse_Max_Value)
                    p_TCPClient.ReceiveTimeout = 60000;
                else
                    p_TCPClient.ReceiveTimeout = RECEIVE_tIMEOUT;

                p_sslStream = new SslStream(p_TCPClient.GetStream());
                p_sslStream.ReadTimeout = 120000;
                if (AuthenticateAndLoginforEmail(ref p_TCPClient, ref p_sslStream))
                    l_ret = true;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "retryTCPConnectionEmail() :", ex);
                m_objLogFile.LogError(CLASS_NAME, "retryTCPConnectionEmail() Stacktarce:", ex.StackTrace);
            }
            return l_ret;
        }

    }
}
