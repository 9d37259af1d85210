using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Logger;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>
    /// Hash algorithms of HashCodeCalculator
    /// </summary>
    public enum enum_hash
    {
        SHA1,
        SHA256
    }

    /// <summary>
    /// Calculates the hash of an item from the values of its properties
    /// (the listed ones, or all public ones when no list is given)
    /// </summary>
    public class HashCodeCalculator
    {
        private static ExceptionLogger m_objLogFile = new ExceptionLogger("HashCodeCalculator");

        #region Hash of any object
        public string getHash(object p_obj, List<string> p_lstPropertyNames, enum_hash p_enumHash)
        {
            StringBuilder l_strValues = new StringBuilder();
            try
            {
                Type l_objType = p_obj.GetType();
                if (p_lstPropertyNames == null || p_lstPropertyNames.Count == 0)
                {
                    p_lstPropertyNames = new List<string>();
                    foreach (MemberInfo l_objMember in l_objType.GetMembers(BindingFlags.Public | BindingFlags.Instance))
                    {
                        if (l_objMember is FieldInfo || l_objMember is PropertyInfo)
                            p_lstPropertyNames.Add(l_objMember.Name);
                    }
                    p_lstPropertyNames.Sort(StringComparer.Ordinal);
                }
                foreach (string l_strName in p_lstPropertyNames)
                {
                    PropertyInfo l_objProperty = l_objType.GetProperty(l_strName, BindingFlags.Public | BindingFlags.Instance);
                    FieldInfo l_objField = l_objType.GetField(l_strName, BindingFlags.Public | BindingFlags.Instance);
                    object l_objValue = null;
                    if (l_objProperty != null && l_objProperty.GetIndexParameters().Length == 0)
                        l_objValue = l_objProperty.GetValue(p_obj, null);
                    else if (l_objField != null)
                        l_objValue = l_objField.GetValue(p_obj);
                    l_strValues.Append(l_strName).Append('=').Append(Convert.ToString(l_objValue)).Append('\n');
                }
                using (HashAlgorithm l_objHash = p_enumHash == enum_hash.SHA256 ? (HashAlgorithm)SHA256.Create() : SHA1.Create())
                {
                    return BitConverter.ToString(l_objHash.ComputeHash(Encoding.UTF8.GetBytes(l_strValues.ToString()))).Replace("-", string.Empty);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("HashCodeCalculator", "getHash", ex);
            }
            return string.Empty;
        }
        #endregion

        #region Mail
        public string getMailSHA1HashCode(Mail p_objMail, List<string> p_lstPropertyNames = null)
        {
            return getHash(p_objMail, p_lstPropertyNames, enum_hash.SHA1);
        }

        public string getMailSHA256HashCode(Mail p_objMail, List<string> p_lstPropertyNames = null)
        {
            return getHash(p_objMail, p_lstPropertyNames, enum_hash.SHA256);
        }
        #endregion

        #region Calendar
        public string GetCalendarSHA1HashCode(AppointmentItem p_objAppointment, List<string> p_lstPropertyNames)
        {
            return getHash(p_objAppointment, p_lstPropertyNames, enum_hash.SHA1);
        }

        public string GetAppointmentSHA1HashCode(AppointmentItem p_objAppointment)
        {
            return getHash(p_objAppointment, null, enum_hash.SHA1);
        }

        public string GetCalendarSHA256HashCode(AppointmentItem p_objAppointment, List<string> p_lstPropertyNames)
        {
            return getHash(p_objAppointment, p_lstPropertyNames, enum_hash.SHA256);
        }

        public string GetAppointmentSHA256HashCode(AppointmentItem p_objAppointment)
        {
            return getHash(p_objAppointment, null, enum_hash.SHA256);
        }
        #endregion

        #region Document
        public string GetDocumentSHA1HashCode(MetaDataProperties p_objMetaData, List<string> p_lstPropertyNames = null)
        {
            return getHash(p_objMetaData, p_lstPropertyNames, enum_hash.SHA1);
        }

        public string GetDocumentSHA256HashCode(MetaDataProperties p_objMetaData, List<string> p_lstPropertyNames = null)
        {
            return getHash(p_objMetaData, p_lstPropertyNames, enum_hash.SHA256);
        }
        #endregion
    }
}
