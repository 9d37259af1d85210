using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using log4net;

namespace TORTEZA.MessagingHelper
{
    /// <summary>
    /// The fields and helpers that the MSG and EML conversions share.
    /// </summary>
    public partial class MailManipulator
    {
        #region Private Fields

        private static readonly ILog m_objLogFile = LogManager.GetLogger("MailManipulator");
        private const string CLASS_NAME = "MailManipulator->";

        /// <summary>
        /// Properties the hash of an item is made of (all public members when empty)
        /// </summary>
        public List<string> MD5PropertyList = null;

        /// <summary>
        /// Temporary files written for attachments, removed after the conversion
        /// </summary>
        private List<string> m_tempPathAttachment = null;

        private static bool IsValidated = false;

        #endregion

        #region Private Methods

        /// <summary>
        /// Removes the characters a file name can't hold
        /// </summary>
        private static string removeInvalidChar(string p_strName)
        {
            if (string.IsNullOrEmpty(p_strName))
                return p_strName;
            foreach (char l_chInvalid in System.IO.Path.GetInvalidFileNameChars())
                p_strName = p_strName.Replace(l_chInvalid.ToString(), "");
            return p_strName.Replace("\\", "").Replace("/", "").Replace(":", "").Replace("*", "").Replace("?", "");
        }

        /// <summary>
        /// Reads the charset that an html body declares, utf-8 when it declares none
        /// </summary>
        private static string getCharSet(string p_strHtml)
        {
            if (!string.IsNullOrEmpty(p_strHtml))
            {
                Match l_objMatch = Regex.Match(p_strHtml, "charset\\s*=\\s*[\"']?([A-Za-z0-9_\\-:.]+)", RegexOptions.IgnoreCase);
                if (l_objMatch.Success)
                    return l_objMatch.Groups[1].Value;
            }
            return "utf-8";
        }

        /// <summary>
        /// Splits a transport message header into its fields, folded lines joined, each name with all its values
        /// </summary>
        private static void getInternetHeaderProps(string p_strHeader, out Dictionary<string, ArrayList> p_dictHeaderProps, bool p_bAddContenTypeToHeader)
        {
            p_dictHeaderProps = new Dictionary<string, ArrayList>();
            string l_strName = null;
            foreach (string l_strLine in p_strHeader.Replace("\r\n", "\n").Split('\n'))
            {
                if (l_strLine.Length == 0)
                    break;
                if ((l_strLine[0] == ' ' || l_strLine[0] == '\t') && l_strName != null)
                {
                    ArrayList l_arrValues = p_dictHeaderProps[l_strName];
                    l_arrValues[l_arrValues.Count - 1] = (string)l_arrValues[l_arrValues.Count - 1] + " " + l_strLine.Trim();
                    continue;
                }
                int l_iColon = l_strLine.IndexOf(':');
                if (l_iColon <= 0)
                    continue;
                l_strName = l_strLine.Substring(0, l_iColon).Trim();
                if (!p_bAddContenTypeToHeader && string.Compare(l_strName, "Content-Type", true) == 0)
                {
                    l_strName = null;
                    continue;
                }
                if (!p_dictHeaderProps.ContainsKey(l_strName))
                    p_dictHeaderProps.Add(l_strName, new ArrayList());
                p_dictHeaderProps[l_strName].Add(l_strLine.Substring(l_iColon + 1).Trim());
            }
        }

        /// <summary>
        /// Adds the header fields to the eml, as addDictValuesToMsgHeader does to the msg
        /// </summary>
        private static bool addDictValuesToEmlHeader(Dictionary<string, ArrayList> p_dictInternetHeadProps, ref Chilkat.Email p_objEmail, bool p_bAddContenTypeToHeader)
        {
            bool l_bAdded = false;
            if (p_objEmail == null || p_dictInternetHeadProps == null)
                return false;
            foreach (KeyValuePair<string, ArrayList> l_objItem in p_dictInternetHeadProps)
            {
                string l_strKey = l_objItem.Key.ToLower();
                if ((!p_bAddContenTypeToHeader && l_strKey == "content-type") || l_strKey == "to" || l_strKey == "from"
                    || l_strKey == "cc" || l_strKey == "bcc" || l_strKey == "subject" || l_strKey == "mime-version"
                    || l_strKey == "content-transfer-encoding")
                    continue;
                if (l_objItem.Value == null || l_objItem.Value.Count == 0 || string.IsNullOrEmpty((string)l_objItem.Value[0]))
                    continue;
                p_objEmail.AddHeaderField(l_objItem.Key, (string)l_objItem.Value[0]);
                l_bAdded = true;
            }
            return l_bAdded;
        }

        /// <summary>
        /// Aspose's licence was applied here; the stand-in needs none
        /// </summary>
        private static void ValidatePSTAspose()
        {
        }

        #endregion
    }
}
