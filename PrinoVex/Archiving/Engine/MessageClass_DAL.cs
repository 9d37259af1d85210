using System;
using System.ComponentModel;
using System.Reflection;
namespace PrinoVex.Archiving.Engine
{
	internal class MessageClass_DAL
    {
        public static string GetEnumDescription(Enum value)
        {
            FieldInfo fi = value.GetType().GetField(value.ToString());
            DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes != null && attributes.Length > 0) return attributes[0].Description;
            else return value.ToString();
        }

        /// <summary>
        /// This class is a list off all the DBTypes to be stored on the master table for filtering
        /// </summary>
        internal static class DB_ColTypes
        {
			internal const string str_Text		= "TEXT";
			internal const string str_Integer	= "INTEGER";
            internal const string str_Real      = "REAL";
            internal const string str_Boolean   = "BOOLEAN";
            internal const string str_Primary   = "PRIMARY KEY";
            internal const string str_TimeStamp = "TIMESTAMP";
            internal const string str_BLOB = "BLOB";
        }

        /// <summary>
        /// This class is a list off all the dotnettypes to be stored on the master table for filtering
        /// </summary>
        internal static class System_ColTypes
        {
			internal const string str_String		= "System.String";
			internal const string str_Integer		= "System.Int32";
			internal const string str_Boolean		= "System.Boolean";
			internal const string str_DateTime		= "System.DateTime";
			internal const string str_Double		= "System.Double";
			internal const string str_Object		= "System.Object";
        }

    }
}
