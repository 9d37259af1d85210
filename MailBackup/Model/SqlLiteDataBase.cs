/*
 * Wraps a SQLite database file behind one shared instance that builds and opens connections, runs
 * SQL text supplied by callers and maps result rows into strings, History lists, Folder lists and
 * HistoryDetails records. A caller gets the instance from GetInstance, creates a connection with
 * GetConnection, which also stores it in m_oSQLiteConnection, and opens it with OpenConnection.
 * GetUserNamePass, GetRecentHistory, GetFolderIdFromDB, GetSerialisePath and UpdateDateTime then
 * work through that stored connection, while ExecuteQuery and GetUserNames take the connection as
 * an argument. Apart from GetInstance, every method catches its own exceptions, logs them through
 * MessageConst.m_ExceptionLogger and carries on with a fallback result instead of throwing.
 */
using TORTEZA.SysMessagingItems;
using MailBackup.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Runtime.InteropServices;

namespace MailBackup.Model
{
    class SqlLiteDataBase
    {
        /// <summary>
        /// Overwritten by each successful GetConnection call, so the methods that read it always
        /// use the most recently created connection. Until then it is null, and those methods fail
        /// inside their try blocks and only log.
        /// </summary>
        internal SQLiteConnection m_oSQLiteConnection = null;

        /// <summary>
        /// Direct bindings to the SQLite C API in sqlite3.dll, declared alongside the
        /// System.Data.SQLite provider that the methods below use for all their database work.
        /// </summary>
        [DllImport("sqlite3.dll")]
        private static extern int sqlite3_open(string filename, out IntPtr db);

        [DllImport("sqlite3.dll")]
        private static extern int sqlite3_close(IntPtr db);

        [DllImport("sqlite3.dll")]
        static extern int sqlite3_prepare_v2(IntPtr db, string zSql, int nByte, out IntPtr ppStmpt, IntPtr pzTail);

        [DllImport("sqlite3.dll")]
        private static extern int sqlite3_step(IntPtr stmHandle);

        [DllImport("sqlite3.dll")]
        static extern int sqlite3_finalize(IntPtr stmHandle);        

        [DllImport("sqlite3.dll")]
        static extern string sqlite3_errmsg(IntPtr db);

        [DllImport("sqlite3.dll")]
        static extern int sqlite3_column_count(IntPtr stmHandle);

        [DllImport("sqlite3.dll")]
        static extern string sqlite3_column_origin_name(IntPtr stmHandle, int iCol);

        [DllImport("sqlite3.dll")]
        static extern int sqlite3_column_type(IntPtr stmHandle, int iCol);

        [DllImport("sqlite3.dll")]
        static extern int sqlite3_column_int(IntPtr stmHandle, int iCol);

        [DllImport("sqlite3.dll")]
        static extern string sqlite3_column_text(IntPtr stmHandle, int iCol);


        [DllImport("sqlite3.dll")]
        static extern double sqlite3_column_double(IntPtr stmHandle, int iCol);

        


        /// <summary>
        /// The "if not exists" clause makes running this against a file that already has the table
        /// a no-op. The declared types decide what the provider returns, and the readers below cast
        /// them directly: INT columns come back as int, FLOAT as double, BOOL as bool and DATETIME
        /// as DateTime.
        /// </summary>
        internal string m_CreateHistoryTable = "create table if not exists History(" + 
                                        "Username TEXT," + 
                                        "DestinationPath TEXT," + 
                                        "DateTime DATETIME," + 
                                        "Percentage INT," + 
                                        "EmailCount INT," + 
                                        "CalendarCount INT," +
                                        "ContactCount INT," +
                                        "DocumentCount INT," +
                                        "DESERIALISE TEXT," +
                                        "ExportType INT," +
                                        "LastCalenderID TEXT," +
                                        "LastContactID TEXT," +
                                        "LastDocumentID TEXT," +
                                        "IsEmailSelect BOOL," +
                                        "IsCalenderSelect BOOL," +
                                        "IsContactSelect BOOL," +
                                        "IsDocumentSelect BOOL," +
                                        "IncrementVal FLOAT," +
                                        "IsDeleteAfterDownload BOOL)";        
        /// <summary>
        /// The table has no key or unique constraint, so inserted rows accumulate until they are
        /// cleared with m_DeleteFromLogin.
        /// </summary>
        internal string m_CreateLoginTable = "create table if not exists Login(" +
                                        "Username TEXT, " +
                                        "Password TEXT)";

        /// <summary>
        /// Has no WHERE clause, so it removes every Login row.
        /// </summary>
        internal string m_DeleteFromLogin = "delete from Login";

        /// <summary>
        /// Created lazily by GetInstance and then shared for the life of the process.
        /// </summary>
        private static SqlLiteDataBase m_SqlLiteDataBase;

        private static readonly object m_InstanceLock = new object();

        /// <summary>
        /// Private so that GetInstance is the only way to obtain an object.
        /// </summary>
        private SqlLiteDataBase()
        {
        }

        public static SqlLiteDataBase GetInstance()
        {
            try 
            {

                if (null == m_SqlLiteDataBase)
                {
                    // Double-checked locking: the outer check skips the lock once the instance
                    // exists. The inner check stops two threads that both passed the outer check
                    // from each creating an instance.
                    lock (m_InstanceLock)
                    {
                        if (null == m_SqlLiteDataBase)
                        {
                            m_SqlLiteDataBase = new SqlLiteDataBase();
                        }
                    }
                }           
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
 
            return m_SqlLiteDataBase;
        }

        /// <summary>
        /// Only builds the connection; OpenConnection must be called before use. For example,
        /// p_path "C:\data\backup.db" gives "Data
        /// Source=C:\data\backup.db;Version=3;New=True;Compress=True;". If construction throws, the
        /// error is logged and null is returned, and m_oSQLiteConnection keeps its previous value
        /// because the assignment never runs.
        /// </summary>
        public SQLiteConnection GetConnection(string p_path)
        {
            SQLiteConnection sqliteConnection = null;

            try
            {
                string strConn = "Data Source=" + p_path + ";Version=3;New=True;Compress=True;";

                m_oSQLiteConnection = sqliteConnection = new SQLiteConnection(strConn);

            }
            catch (Exception Ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SqlLiteDataBase", "GetConnection", Ex);
            }


            return sqliteConnection;

        }

        /// <summary>
        /// A null connection is ignored, and a failed Open is only logged. The caller therefore
        /// cannot tell from this method whether the connection actually opened.
        /// </summary>
        public void OpenConnection(SQLiteConnection p_oConn)
        {
            try
            {
                if (p_oConn != null) p_oConn.Open();
            }
            catch (Exception Ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SqlLiteDataBase", "OpenConnection", Ex);
            }
            
        }

        /// <summary>
        /// Mirrors OpenConnection: null is ignored, and failures are logged rather than raised.
        /// </summary>
        public void CloseConnection(SQLiteConnection p_oConn)
        {
            try
            {
                if (p_oConn != null) p_oConn.Close();
            }
            catch (Exception Ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SqlLiteDataBase", "CloseConnection", Ex);
            }

        }

        public bool ExecuteQuery(string Query, SQLiteConnection p_conn, params object[] p_objArrValues)
        {
            bool blnRet = false;
            SQLiteCommand oCmd = null;

            try
            {
                oCmd = p_conn.CreateCommand();
                oCmd.CommandText = Query;
                for (int i = 0; i < p_objArrValues.Length; i++)
                {
                    oCmd.Parameters.AddWithValue("@p" + i, p_objArrValues[i]);
                }

                // The inner catch handles database errors raised while executing. The outer catch
                // covers failures before that, such as a null p_conn in CreateCommand; both paths
                // leave blnRet false.
                try
                {
                    oCmd.ExecuteNonQuery();
                    blnRet = true;
                }
                catch (SQLiteException soe)
                {
                    MessageConst.m_ExceptionLogger.LogError("SqlLiteDataBase", "ExecuteQuery", soe);
                }
            }
            catch (Exception Ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SqlLiteDataBase", "ExecuteQuery", Ex);
            }
            finally
            {
                if (oCmd != null) oCmd.Dispose();
            }
            return blnRet;
        }

        /// <summary>
        /// The query must return a column named Username. Each row adds one name. If a row's value
        /// is not a string, for example a NULL that comes back as DBNull, the cast throws, and the
        /// names read before that row are still returned.
        /// </summary>
        public List<string> GetUserNames(string Query, SQLiteConnection p_conn)
        {
            IDataReader objDataReader = null;
            SQLiteCommand oCmd = null;
            List<string> strUserDetails = new List<string>();

            try
            {
                oCmd = p_conn.CreateCommand();
                oCmd.CommandText = Query;

                objDataReader = oCmd.ExecuteReader();

                while (objDataReader.Read())
                {
                    strUserDetails.Add((string)objDataReader["Username"]);
                }

            }
            catch (Exception Ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SqlLiteDataBase", "GetUserNames", Ex);
            }
            finally
            {
                if (objDataReader != null) objDataReader.Dispose();
                if (oCmd != null) oCmd.Dispose();
            }
            return strUserDetails;
        }

        /// <summary>
        /// Reads only the first row and returns [Username, Password] in that order, or an empty
        /// list when there are no rows or an error occurs. It uses the stored connection, so
        /// GetConnection and OpenConnection must have run first.
        /// </summary>
        public List<string> GetUserNamePass(string p_Query)
        {
            IDataReader objDataReader = null;
            SQLiteCommand oCmd = null;

            List<string> strUserDetails = new List<string>();

            try
            {
                oCmd = m_oSQLiteConnection.CreateCommand();
                oCmd.CommandText = p_Query;

               objDataReader = oCmd.ExecuteReader();

               if (objDataReader.Read())
                {
                    strUserDetails.Add((string)objDataReader["Username"]);
                    strUserDetails.Add((string)objDataReader["Password"]);
                }
                // Closes the reader once the row is read; the finally block still disposes it and
                // the command.
                objDataReader.Close();

            }
            catch (Exception Ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SqlLiteDataBase", "GetUserNamePass", Ex);
            }
            finally
            {
                if (objDataReader != null) objDataReader.Dispose();
                if (oCmd != null) oCmd.Dispose();
            }

            return strUserDetails;
        }

        /// <summary>
        /// Returns null if the command or reader fails before the list is created. After that
        /// point, an error leaves whatever rows were already read. The rows are returned in reverse
        /// query order, so rows A, B, C come back as C, B, A.
        /// </summary>
        internal List<MailBackup.Common.History> GetRecentHistory(string p_Query)
        {
            List<MailBackup.Common.History> lstHistoryDetails = null;
            IDataReader objDataReader = null;
            SQLiteCommand oCmd = null;            

            try
            {
                oCmd = this.m_oSQLiteConnection.CreateCommand();
                oCmd.CommandText = p_Query;

                objDataReader = oCmd.ExecuteReader();

                int i = 0;
                lstHistoryDetails = new List<History>();
                

                while (objDataReader.Read())
                {
                    // The counter i always equals the index of the History just added, because
                    // exactly one element is added per row before i is incremented.
                    lstHistoryDetails.Add(new History());

                    lstHistoryDetails[i].UserName = (string)objDataReader["Username"];
                    lstHistoryDetails[i].DestinationPath = (string)objDataReader["DestinationPath"];
                    lstHistoryDetails[i].DateTime = (DateTime)objDataReader["DateTime"];
                    lstHistoryDetails[i].Percentage = (int)objDataReader["Percentage"];
                    lstHistoryDetails[i].EmailCount = (int)objDataReader["EmailCount"];
                    lstHistoryDetails[i].CalendarCount = (int)objDataReader["CalendarCount"];
                    lstHistoryDetails[i].ContactCount = (int)objDataReader["ContactCount"];
                    lstHistoryDetails[i].DocumentCount = (int)objDataReader["DocumentCount"];
                    // The provider returns FLOAT as a boxed double. It must be unboxed as double
                    // before narrowing, because a direct (float) cast on the boxed value throws
                    // InvalidCastException.
                    lstHistoryDetails[i].IncrementVal = (float)(double) objDataReader["IncrementVal"];

                    i++;
                }              

            }
            catch (Exception Ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SqlLiteDataBase", "GetRecentHistory", Ex);
            }
            finally
            {
                if (objDataReader != null) objDataReader.Dispose();
                if (oCmd != null) oCmd.Dispose();
            }

            // Runs on a partial list too, so a failure midway still yields the rows that were
            // read, newest first relative to the query order.
            if (lstHistoryDetails != null) lstHistoryDetails.Reverse();
            return lstHistoryDetails;
        }

        /// <summary>
        /// The query must return FolderID, MailBoxId, ReaderID, FolderName and Status columns. Rows
        /// with Status 2 are skipped. Because i advances only for rows that are kept, it keeps
        /// pointing at the last added folder: for rows with Status 1, 2, 0, two folders are built
        /// and i goes 0, 1, 2.
        /// </summary>
        internal List<Folder> GetFolderIdFromDB(string p_SelectQuery)
        {
            List<Folder> lstFolders = null;
            IDataReader objDataReader = null;
            SQLiteCommand Cmd = null;            

            try
            {
                Cmd = this.m_oSQLiteConnection.CreateCommand();
                Cmd.CommandText = p_SelectQuery;

                objDataReader = Cmd.ExecuteReader();
                
                int i = 0;

                lstFolders = new List<Folder>();

                while (objDataReader.Read())
                {
                    if(2 != (int)objDataReader["Status"])
                    {
                        
                        lstFolders.Add(new Folder());
                        // The nested FolderID and MailboxID objects are created explicitly before
                        // their fields are set.
                        lstFolders[i].m_objFolderID = new FolderID();
            
                        lstFolders[i].m_objFolderID.m_strFolderID = (string)objDataReader["FolderID"];

                        lstFolders[i].m_objFolderID.m_objMailboxId = new MailboxID();
                        lstFolders[i].m_objFolderID.m_objMailboxId.m_strMailboxID = (string)objDataReader["MailBoxId"];
                        lstFolders[i].m_objFolderID.m_objMailboxId.m_strReaderID = (string)objDataReader["ReaderID"];
                        lstFolders[i].m_strFolderName = (string)objDataReader["FolderName"];

                        int status = (int)objDataReader["Status"];

                        i++;
                        }
                    }  
                }
                
            

            catch (Exception Ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SqlLiteDataBase", "GetFolderIdFromDB", Ex);
            }
            finally
            {
                if (objDataReader != null) objDataReader.Dispose();
                if (Cmd != null) Cmd.Dispose();
            }

            return lstFolders;
        }
        


        

        /// <summary>
        /// Always returns a non-null HistoryDetails, typed as object, so callers must cast. It is
        /// created before the query runs: with no rows its fields stay at their defaults (null
        /// strings, zero counts, false flags, DateTime.MinValue). With several rows each row
        /// overwrites the fields, so the last row wins. An error leaves the fields partly filled.
        /// </summary>
        internal object GetSerialisePath(string p_SelectQuery)
        {
            IDataReader objDataReader = null;
            SQLiteCommand oCmd = null;            
            HistoryDetails objHistoryDetails = null;

            try
            {
                objHistoryDetails = new HistoryDetails();

                oCmd = m_oSQLiteConnection.CreateCommand();
                oCmd.CommandText = p_SelectQuery;

                objDataReader = oCmd.ExecuteReader();

                while (objDataReader.Read())
                {
                    objHistoryDetails.m_strUserName = (string)objDataReader["Username"];
                    objHistoryDetails.m_strDestPath = (string)objDataReader["DestinationPath"];
                    objHistoryDetails.m_DateTime = (DateTime)objDataReader["DateTime"];
                    objHistoryDetails.m_iPer = (int)objDataReader["Percentage"];
                    objHistoryDetails.m_iEmailCount = (int)objDataReader["EmailCount"];
                    objHistoryDetails.m_iCalCount = (int)objDataReader["CalendarCount"];
                    objHistoryDetails.m_iContCount = (int)objDataReader["ContactCount"];
                    objHistoryDetails.m_iDocCount = (int)objDataReader["DocumentCount"];
                    objHistoryDetails.m_strDeserializePath = (string)objDataReader["DESERIALISE"];
                    // Unboxed as double first for the same reason as in GetRecentHistory.
                    objHistoryDetails.m_fIncrementVal = (float)(double)objDataReader["IncrementVal"];
                    objHistoryDetails.m_IsMailSelect = (bool)objDataReader["IsEmailSelect"];
                    objHistoryDetails.m_IsContactSelect = (bool)objDataReader["IsContactSelect"];
                    objHistoryDetails.m_IsCalendarSelect = (bool)objDataReader["IsCalenderSelect"];
                    objHistoryDetails.m_IsDocSelect = (bool)objDataReader["IsDocumentSelect"];
                    objHistoryDetails.m_LastCalendarId = (string)objDataReader["LastCalenderID"];
                    objHistoryDetails.m_LastContactId = (string)objDataReader["LastContactID"];
                    objHistoryDetails.m_LastDocumentId = (string)objDataReader["LastDocumentID"];
                    objHistoryDetails.m_ExportType = (int)objDataReader["ExportType"];
                    objHistoryDetails.m_IsDeleteAfterDownload = (bool)objDataReader["IsDeleteAfterDownload"];
                }

            }
            catch (Exception Ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SqlLiteDataBase", "GetSerialisePath", Ex);
            }
            finally
            {
                if (objDataReader != null) objDataReader.Dispose();
                if (oCmd != null) oCmd.Dispose();
            }
            return objHistoryDetails;
        }

        /// <summary>
        /// Runs any non-query text on the stored connection. Nothing is returned, and a failure is
        /// only logged, so callers cannot tell whether the update happened.
        /// </summary>
        internal void UpdateDateTime(string p_UpdateQuery)
        {
            SQLiteCommand oCmd = null;

            try
            {
                oCmd = this.m_oSQLiteConnection.CreateCommand();
                oCmd.CommandText = p_UpdateQuery;

                oCmd.ExecuteNonQuery();

            }
            catch (Exception Ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SqlLiteDataBase", "UpdateDateTime", Ex);
            }            
            finally
            {
                if (oCmd != null) oCmd.Dispose();
            }
        }
    }

    /// <summary>
    /// One field for each History table column, filled by GetSerialisePath. Unread fields keep
    /// their C# defaults.
    /// </summary>
    class HistoryDetails
    {
        internal string m_strUserName;
        internal string m_strDestPath;
        internal DateTime m_DateTime;
        internal int m_iPer;
        internal int m_iEmailCount;
        internal int m_iCalCount;
        internal int m_iContCount;
        internal int m_iDocCount;
        internal string m_strDeserializePath;
        internal float m_fIncrementVal;
        internal bool m_IsMailSelect;
        internal bool m_IsContactSelect;
        internal bool m_IsCalendarSelect;
        internal bool m_IsDocSelect;
        internal string m_LastCalendarId;
        internal string m_LastContactId;
        internal string m_LastDocumentId;
        internal int m_ExportType;
        internal bool m_IsDeleteAfterDownload;
    }
}
