/*
 * Wraps ADO.NET access to one of four stores (SQL Server, Oracle, SQLite through Finisar, or
 * Access through OLE DB). It picks the provider classes from DatabaseType and opens a fresh
 * connection for every call. Callers build SQL text with the Prepare* and prepareFilter helpers,
 * which splice values into the string with single quotes doubled, then run it through
 * ExecuteQuery, ExecuteRead, ExecuteReader, ExecuteScalar, DeleteRecord or Run_TransAction. Most
 * runners wrap a private worker that reports errors through an out message, and when the store is
 * SQLite and that message says the file is locked or cannot be opened, the wrapper waits a few
 * milliseconds and calls the worker again. Other failures are logged to the shared log4net logger
 * and surface only as false, null or an empty result.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.OracleClient;
using System.Text;
using System.Collections.Generic;
using System.Threading;
using Finisar.SQLite;


namespace PrinoVex.Archiving.Engine
{
    /// <summary>
    /// One instance targets one database. The store type selects the provider classes in
    /// getConnection, getParameter, getCommand and getDataAdapter, and the connection string is
    /// handed to each new connection. No connection is held between calls, so every method that
    /// touches the database opens and closes its own.
    /// </summary>
    public class DataAccessLayer
    {
        /// <summary>
        /// Static and shared by every instance. Each catch block writes here, while the SQLite lock
        /// and open errors that trigger retries are mostly kept out of it.
        /// </summary>
        public static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("DAL_Logger");

        /// <summary>
        /// Defaults to SQLite for the parameterless constructor. It decides both the provider
        /// classes and whether the lock/open retry logic applies, since every retry check also
        /// requires SQLite.
        /// </summary>
        private DataAccessLayer.StoreType m_DatabaseType = DataAccessLayer.StoreType.SQLite;
        /// <summary>
        /// Stays null after the parameterless constructor until ConnectionString or createDatabase
        /// sets it; getConnection passes it unchanged to the provider's connection constructor.
        /// </summary>
        private string m_ConnectionString = null;
        /// <summary>
        /// Bounds the attempts for the SQLite "unable to open database file" error: the retry
        /// counter is pre-incremented and compared with this, so with 100 the worker is called at
        /// most 100 times for that error. The "database is locked" loops do not count against it
        /// and repeat until the message changes.
        /// </summary>
        private const int m_iMaxOpenRetry = 100;

        #region Public Section

        /// <summary>
        /// Each member maps to one ADO.NET provider: SqlClient, OracleClient, Finisar SQLite, or
        /// OLE DB for Access.
        /// </summary>
        public enum StoreType
        {
            SqlServer,
            Oracle,
            SQLite,
            MSAccess
        }

        /// <summary>
        /// For file stores ConnectString is the database file path, which CreateConnectionString
        /// wraps into a full connection string; for example "arch.db3" with SQLite becomes "Data
        /// Source=arch.db3;Version=3;New=false;". For SqlServer and Oracle that helper returns an
        /// empty string, so the raw ConnectString is kept as the complete connection string.
        /// </summary>
        public DataAccessLayer(string ConnectString, string PassWord, StoreType Database)
        {
            this.m_ConnectionString = ConnectString;
            this.m_DatabaseType = Database;
            this.m_ConnectionString = CreateConnectionString(ConnectString, PassWord, Database);
            if (string.IsNullOrEmpty(this.m_ConnectionString))
                this.m_ConnectionString = ConnectString;
            // Loads log4net settings from the application configuration; both constructors do
            // this, so creating any instance reconfigures the shared logger.
            log4net.Config.XmlConfigurator.Configure();
        }

        /// <summary>
        /// Leaves SQLite as the store type and the connection string null, so ConnectionString must
        /// be set, or createDatabase called, before any query.
        /// </summary>
        public DataAccessLayer()
        {
            log4net.Config.XmlConfigurator.Configure();
        }

        /// <summary>
        /// Gets or Sets the Database Type
        /// </summary>
        public StoreType DatabaseType
        {
            get
            {
                return m_DatabaseType;
            }
            // Changing the type does not rebuild the connection string; the string already stored
            // must suit the new provider.
            set
            {
                m_DatabaseType = value;
            }
        }

        /// <summary>
        /// Gets or Sets the Connection String
        /// </summary>
        public string ConnectionString
        {
            get
            {
                return m_ConnectionString;
            }
            // Takes a complete provider connection string; unlike the constructor, no
            // path-to-connection-string conversion happens here.
            set
            {
                m_ConnectionString = value;
            }
        }

        /// <summary>
        /// Creates
        /// </summary>
        /// <returns></returns>
        private IDbConnection getConnection()
        {
            // Returns a new, unopened connection of the provider selected by m_DatabaseType, and
            // the caller opens, closes and disposes it. A type outside the four cases leaves
            // dbConn null, as does a constructor failure after logging, and callers then meet that
            // null as a NullReferenceException in their own catch blocks.
            try
            {
                IDbConnection dbConn = null;
                switch (m_DatabaseType)
                {
                    case StoreType.SqlServer:
                        {
                            dbConn = new SqlConnection(m_ConnectionString);
                            break;
                        }
                    case StoreType.SQLite:
                        {
                            //Connection string for SQLite
                            //Data Source=c:\\mydb.db;Version=3;
                            dbConn = new SQLiteConnection(m_ConnectionString);
                            break;
                        }
                    case StoreType.Oracle:
                        {
                            dbConn = new OracleConnection(m_ConnectionString);
                            break;
                        }
                    case StoreType.MSAccess:
                        {
                            dbConn = new OleDbConnection(m_ConnectionString);
                            break;
                        }
                }
                return dbConn;
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer    ->  getConnection    ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
            }
            return null;
        }

        /// <summary>
        /// Builds a provider-specific parameter that binds Name to value. Only the SQLite branch
        /// uses p_objType, while the other providers infer the type from the value. Both shown
        /// callers pass DbType.Binary, so their SQLite parameters are bound as binary.
        /// </summary>
        private IDataParameter getParameter(string Name, Object value, DbType p_objType)
        {
            try
            {
                IDataParameter Param = null;
                switch (m_DatabaseType)
                {
                    case StoreType.SqlServer:
                        {
                            Param = new SqlParameter(Name, value);
                            break;
                        }
                    case StoreType.SQLite:
                        {
                            Param = new SQLiteParameter(Name, p_objType);
                            // Finisar's constructor here takes the type rather than the value, so
                            // the value is assigned separately.
                            Param.Value = value;
                            break;
                        }
                    case StoreType.Oracle:
                        {
                            Param = new OracleParameter(Name, value);
                            break;
                        }

                    case StoreType.MSAccess:
                        {
                            Param = new OleDbParameter(Name, value);
                            break;
                        }
                }
                return Param;
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer    ->  getConnection    ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
            }
            return null;
        }

        /// <summary>
        /// Creates Command Object
        /// </summary>
        /// <param name="CmdText">Command Text</param>
        /// <param name="Connection">Connection</param>
        /// <returns>Command</returns>
        private IDbCommand getCommand(string CmdText, IDbConnection Connection)
        {
            // Casts the connection to the provider class matching m_DatabaseType, so it must come
            // from getConnection under the same store type. A mismatch raises
            // InvalidCastException, which is logged and turns into a null command.
            try
            {
                IDbCommand Command = null;
                switch (m_DatabaseType)
                {
                    case StoreType.SqlServer:
                        {
                            Command = new SqlCommand(CmdText, (SqlConnection)Connection);
                            break;
                        }
                    case StoreType.SQLite:
                        {
                            Command = new SQLiteCommand(CmdText, (SQLiteConnection)Connection);
                            break;
                        }
                    case StoreType.Oracle:
                        {
                            Command = new OracleCommand(CmdText, (OracleConnection)Connection);
                            break;
                        }
                    case StoreType.MSAccess:
                        {
                            Command = new OleDbCommand(CmdText, (OleDbConnection)Connection);
                            break;
                        }
                }
                return Command;
            }

            catch (Exception exp)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer -> getCommand()->  " + exp.StackTrace + Environment.NewLine + exp.Message);
            }
            return null;
        }

        /// <summary>
        /// Returns Data Adapter
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        private IDataAdapter getDataAdapter(IDbCommand command)
        {
            // The command must be the provider class for m_DatabaseType, as built by getCommand;
            // the adapter is used only for Fill, which runs the command's SELECT.
            try
            {
                IDataAdapter Adapter = null;
                switch (m_DatabaseType)
                {
                    case StoreType.SqlServer:
                        {
                            Adapter = new SqlDataAdapter((SqlCommand)command);
                            break;
                        }
                    case StoreType.SQLite:
                        {
                            Adapter = new SQLiteDataAdapter((SQLiteCommand)command);
                            break;
                        }
                    case StoreType.Oracle:
                        {
                            Adapter = new OracleDataAdapter((OracleCommand)command);
                            break;
                        }
                    case StoreType.MSAccess:
                        {
                            Adapter = new OleDbDataAdapter((OleDbCommand)command);
                            break;
                        }
                }
                return Adapter;
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer    ->  getDataAdapter    ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
            }
            return null;
        }

        /// <summary>
        /// /make values null if the values are unknown
        /// ex       CREATE TABLE test (would BLOB , recieved BLOB , binary_data BLOB, clientdata BLOB , process BLOB , nomedia BLOB )
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="columnInfo"></param>
        /// <returns></returns>
        private StringBuilder PrepareCreateTableQuery(string tableName, ArrayList columnInfo)
        {
            //CREATE TABLE test (would BLOB , recieved BLOB , binary_data BLOB, 
            //clientdata BLOB , process BLOB , nomedia BLOB )
            StringBuilder createTableQuery = new StringBuilder();
            // Each columnInfo item is a whole column definition such as "a BLOB", joined with
            // commas and no spaces. ["a BLOB","b TEXT"] with tableName "test" gives "CREATE TABLE
            // TEST(a BLOB,b TEXT)", and an empty list gives "CREATE TABLE TEST()".
            string columns = string.Empty;
            try
            {
                for (int i = 0; i < columnInfo.Count; i++)
                {
                    // The comma goes before every item except the first, so no trailing separator
                    // needs trimming.
                    if (i != 0)
                        columns = columns + "," + columnInfo[i];
                    else
                        columns = columns + columnInfo[i];
                }
                // The table name is upper-cased, as in the insert, update, delete and read
                // builders, so those statements name the table the same way.
                createTableQuery.Append("CREATE TABLE " + tableName.ToUpper() + "(" + columns + ")");
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer -> PrepareCreateTableQuery() ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
            }
            // On an exception, such as a null tableName failing ToUpper, the builder returned is
            // empty and the log entry is the only trace.
            return createTableQuery;
        }
        #endregion

        #region Create Table & Database

        #region Creating database and table

        /// <summary>
        /// generates a connection string for an MS Access or SQLite file
        /// </summary>
        /// <param name="FilePath">source of file</param>
        /// <param name="PassWord">Database password</param>
        /// <param name="_StoreType">Database type</param>
        /// <returns>connection string</returns>
        internal static string CreateConnectionString(String FilePath, string PassWord, StoreType _StoreType)
        {
            // Static and reads no instance state. Only MSAccess and SQLite produce a string, and
            // every other store returns empty, which the constructor and createSQLitedb treat as
            // the cue for their own fallback. For Access the password goes into the Jet database
            // password property, while the SQLite form leaves PassWord out.
            string ConnectionString = string.Empty;
            try
            {
                switch (_StoreType)
                {
                    case StoreType.MSAccess:
                        ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;" + "Data Source=" + FilePath + ";Jet OLEDB:Database Password=" + PassWord + ";";
                        break;
                    case StoreType.SQLite:
                        // New=false makes the SQLite provider open an existing file rather than
                        // create one; createSQLitedb uses New=True only on its creating
                        // connection.
                        ConnectionString = "Data Source=" + FilePath + ";Version=3;New=false;";
                        break;
                    default:
                        ConnectionString = string.Empty;
                        break;
                }

            }
            catch (Exception exp)
            {
                m_objLogFile.Fatal("StorageBusiness Class -> CreateConnectionString()"); m_objLogFile.Fatal(exp.Message); m_objLogFile.Fatal(exp.StackTrace);
            }
            return ConnectionString;
        }

        /// <summary>
        /// creates SQLite database at file system
        /// </summary>
        /// <param name="dbPath">path to the database</param>
        /// <returns></returns>
        private bool createSQLitedb(string dbPath, string PassWord)
        {
            // Opening a connection with New=True creates the database file at dbPath, and
            // Compress=True appears only on that creating connection. The connection is closed at
            // once, and m_ConnectionString is then switched to the New=false form so later
            // connections open the file instead of recreating it. DatabaseType is not changed
            // here, so it must already be SQLite for the new string to work.
            bool blnresult = false;
            try
            {
                string connString = "Data Source=" + dbPath + ";Version=3;New=True;Compress=True;";
                SQLiteConnection conn = new SQLiteConnection(connString);
                conn.Open();
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                    conn = null;
                }
                connString = CreateConnectionString(dbPath, PassWord, StoreType.SQLite);

                // CreateConnectionString returns the SQLite form unless it throws; the literal
                // below is the same string, used for that case.
                if (string.IsNullOrEmpty(connString))
                    m_ConnectionString = "Data Source=" + dbPath + ";Version=3;New=false;";
                else
                    m_ConnectionString = connString;

                // Reaching here means the file was created and opened once; an exception earlier
                // leaves false and the previous connection string in place.
                blnresult = true;
            }
            catch (Exception exp)
            {
                m_objLogFile.Fatal("Class : DataAccessLayer , Fun : createSQLitedb");
                m_objLogFile.Fatal(exp.Message);
                m_objLogFile.Fatal(exp.StackTrace);
            }
            return blnresult;
        }

        /// <summary>
        /// creates MS Access Data base to target path
        /// </summary>
        /// <param name="p_strDatabasePath"></param>
        /// <param name="DBPassword"></param>
        /// <returns></returns>
        private bool CreateAccessDatabase(string p_strDatabasePath, string DBPassword)
        {

            // Uses the ADOX COM catalog to create the Access file at p_strDatabasePath protected
            // by DBPassword. Unlike createSQLitedb it does not set m_ConnectionString, so the
            // instance must be pointed at the new file separately, for example through the
            // constructor's path form.
            bool bRet = true;
            try
            {
                ADOX.CatalogClass cat = new ADOX.CatalogClass();
                
                // The catalog keeps its ActiveConnection open after Create; closing it right after
                // releases the new file for the OLE DB connections later calls open.
                cat.Create("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + p_strDatabasePath + ";" + "Jet OLEDB:Database Password=" + DBPassword + ";" + "Jet OLEDB:Engine Type  =   5");
                ((ADODB.Connection)cat.ActiveConnection).Close();
                
                m_objLogFile.Debug("Class : DatabaseAccessLayer , Fun : CreateDataBase , Msg : DataBase created successfully");

            }
            catch (Exception exp)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer    ->  CreateDatabase    ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
                bRet = false;

            }

            return bRet;
        }

        /// <summary>
        /// Creates a database in the specified path
        /// </summary>
        /// <param name="p_sDbPath"> with *.db3/*.mdb extension</param>
        /// <param name="PassWord">Database password</param>
        /// <param name="storeType"></param>
        /// <returns></returns>
        public bool createDatabase(string p_sDbPath, string PassWord, StoreType storeType)
        {
            // Dispatches on storeType, not on DatabaseType. SqlServer, Oracle and unknown values
            // create nothing and return false. The SQLite path also switches this instance's
            // connection string to the new file, while the Access path leaves it as it was.
            bool bRet = false;
            try
            {
                switch (storeType)
                {
                    case StoreType.SQLite:
                        bRet = createSQLitedb(p_sDbPath, PassWord);
                        break;
                    case StoreType.SqlServer:
                        break;
                    case StoreType.Oracle:
                        break;
                    case StoreType.MSAccess:
               
                        bRet = CreateAccessDatabase(p_sDbPath, PassWord);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Fatal("Class : DataAccessLayer , Fun : createSQLitedb");
                m_objLogFile.Fatal(exp.Message);
                m_objLogFile.Fatal(exp.StackTrace);
            }
            return bRet;
        }

        /// <summary>
        /// creates a table with the param columnInfo
        /// </summary>
        /// <param name="tableName">stores data of that table</param>
        /// <param name="columnInfo">dynamic (make values null if the values are unknown) ex CREATE TABLE test (would BLOB , recieved BLOB , binary_data BLOB, 
        /// clientdata BLOB , process BLOB , nomedia BLOB )</param>
        /// <returns></returns>
        public bool CreateTable(string tableName, ArrayList columnInfo)
        {
            bool retValue = false;
            try
            {
                // ExecuteQuery reports success for this statement even though it changes no rows,
                // so true here means the table was created and false that the statement failed.
                StringBuilder createTableQuery = PrepareCreateTableQuery(tableName, columnInfo);
                retValue = ExecuteQuery(createTableQuery);
                createTableQuery = null;
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer -> CreateTable() :" + exp.StackTrace + Environment.NewLine + exp.Message);
            }
            return retValue;

        }
        #endregion

        #region Create Data
        /// <summary>
        /// Exceute the insert sql command against the respective table name.
        /// </summary>
        /// <param name="tableName">The name of the table to be executed.</param>
        /// <param name="fields">The column names for the data which should be inserted.</param>
        /// <param name="data">The values for the corresponding columns which should be inserted.</param>
        /// <returns>Returns true if the insert command is success or false</returns>
        public bool CreateRecord(string tableName, String[] fields, string[] data)
        {
            // True only when the INSERT reports at least one affected row; SQLite lock and open
            // errors are retried inside ExecuteQuery before this returns.
            bool retValue = false;
            try
            {
                StringBuilder insertCmd = PrepareInsertQuery(tableName, fields, data);
                retValue = ExecuteQuery(insertCmd);
                insertCmd = null;
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer    ->  CreateRecord    ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
            }

            return retValue;
        }

        /// <summary>
        /// Prepare the correct insert sql command based on the data type for the particular table.
        /// </summary>
        /// <param name="tableName">The name of the table to be executed.</param>
        /// <param name="fields">The column names for the data which should be inserted.</param>
        /// <param name="data">The values for the corresponding columns which should be inserted.</param>
        /// <returns>Returns string builder which contains the sql command</returns>
        public StringBuilder PrepareInsertQuery(string tableName, String[] fields, string[] data)
        {
            // fields and data are parallel arrays read by the same index, so data must be at least
            // as long as fields. Each value is typed by its text: anything int.TryParse accepts is
            // written bare, and everything else becomes a quoted literal with single quotes
            // doubled. Example: fields {"Name","Size"}, data {"O'Neil","42"}, table "docs" gives
            // INSERT INTO DOCS([Name],[Size]) values('O''Neil' ,42).
            StringBuilder createInsert = new StringBuilder();
            string fieldsString = null;
            string dataString = null;
            int intValue = 0;
            try
            {
                for (int i = 0; i < fields.Length; i++)
                {
                    //If column does not have value. Skip the column in insert command
                    if (fields[i] == null)
                        continue;

                    // Column names are wrapped in square brackets and keep a trailing comma, which
                    // is removed after the loop.
                    fieldsString = fieldsString + "[" + fields[i] + "],";

                    //Checking whether the value is an integer, if so it is an Integer datatype
                    if (int.TryParse(data[i], out intValue) == true)
                    {
                        // Values like "42", "-7" or "007" pass int.TryParse and are written
                        // without quotes; values outside the Int32 range, such as "3000000000",
                        // fail it and are quoted as text.
                        dataString = dataString + data[i] + ",";
                    }
                    //Otherwise it is a string datatype
                    else
                    {
                        #region String Value

                        string strValues = null;
                        // A null value fails int.TryParse and lands here; strValues stays null and
                        // the literal becomes '', an empty string rather than SQL NULL.
                        if (data[i] != null)
                        {
                            strValues = data[i].Replace("'", "''");
                        }
                        // The space before the comma is harmless inside the value list; only the
                        // final comma is trimmed afterwards.
                        dataString = dataString + "'" + strValues + "' ,";


                        #endregion
                    }
                }
                // Drops the trailing comma. If every field was null, fieldsString is still null,
                // this call throws, and the catch leaves the builder empty.
                fieldsString = fieldsString.Substring(0, fieldsString.Length - 1);
                fieldsString = fieldsString + ") values(";
                dataString = dataString.Substring(0, dataString.Length - 1);

                createInsert.Append("INSERT INTO " + tableName.ToUpper() + "(");
                createInsert.Append(fieldsString + dataString + ")");
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer ->  prepareInsertQuery    ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
            }
            return createInsert;
        }

        public StringBuilder PrepareInsertQuery(string tableName, String[] fields, string[] data, List<string> p_CmdParam)
        {
            StringBuilder createInsert = new StringBuilder();
            string fieldsString = null;
            string dataString = null;
            int intValue = 0;
            try
            {
                for (int i = 0; i < fields.Length; i++)
                {
                    //If column does not have value. Skip the column in insert command
                    if (fields[i] == null)
                        continue;

                    fieldsString = fieldsString + "[" + fields[i] + "],";

                    //Checking whether the value is an integer, if so it is an Integer datatype
                    if (int.TryParse(data[i], out intValue) == true)
                    {
                        dataString = dataString + data[i] + ",";
                    }
                    //Otherwise it is a command parameter or a string datatype
                    else
                    {
                        #region String Value

                        string strValues = null;
                        if (data[i] != null)
                        {
                            strValues = data[i].Replace("'", "''");
                        }

                        // Compared after quote doubling. With a null p_CmdParam this throws on the
                        // first non-integer value, and the catch returns an empty builder.
                        if (p_CmdParam.Contains(strValues))
                        {
                            dataString = dataString + strValues + ",";
                        }
                        else
                        {
                            dataString = dataString + "'" + strValues + "' ,";
                        }


                        #endregion
                    }
                }
                fieldsString = fieldsString.Substring(0, fieldsString.Length - 1);
                fieldsString = fieldsString + ") values(";
                dataString = dataString.Substring(0, dataString.Length - 1);

                createInsert.Append("INSERT INTO " + tableName.ToUpper() + "(");
                createInsert.Append(fieldsString + dataString + ")");
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer ->  prepareInsertQuery    ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
            }
            return createInsert;
        }
        /// <summary>
        /// Table "docs", index "IX_Name" and columns {"Name","Size"} give "CREATE INDEX IX_Name ON
        /// docs (Name, Size)". Unlike the other builders the table name is used as given, not
        /// upper-cased, and the statement is only returned, not run.
        /// </summary>
        internal StringBuilder PrepareIndexQuery(string TableName, string p_IndexName, string[] ColumnName)
        {
            StringBuilder _objbuilder = null;
            try
            {
                _objbuilder = new StringBuilder();
                _objbuilder.Append("CREATE INDEX ");
                _objbuilder.Append(p_IndexName);
                _objbuilder.Append(" ON " + TableName + " (");
                _objbuilder.Append(string.Join(", ", ColumnName) + ")");
            }
            catch (Exception exp)
            {
                m_objLogFile.Error("DataAccessLayer -> PrepareIndexQuery() :: " + exp.Message);
                m_objLogFile.Error("DataAccessLayer -> PrepareIndexQuery() :: " + exp.StackTrace);
            }
            return _objbuilder;
        }
        #endregion

        #region Update Data
        /// <summary>
        /// Builds the UPDATE with PrepareUpdateQuery and runs it through the retrying ExecuteQuery;
        /// true means at least one row changed, so a WHERE that matches nothing returns false. If
        /// building fails, PrepareUpdateQuery returns null, and the inner ExecuteQuery catches the
        /// NullReferenceException from query.ToString(), logs it and returns false.
        /// </summary>
        public bool UpdateRecord(string tableName, String[] fields, string[] data, string p_strWhereExpr)
        {
            StringBuilder _objcom = null;
            bool bRet = false;
            try
            {
                _objcom = PrepareUpdateQuery(tableName, fields, data, p_strWhereExpr);
                bRet = ExecuteQuery(_objcom);
                _objcom = null;
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer ->  UpdateRecord ->  " + exp.StackTrace + Environment.NewLine + exp.Message + Environment.NewLine + _objcom);
            }
            finally
            {
                _objcom = null;
            }
            return bRet;
        }

        internal bool UpdateParamRecord(string tableName, String[] fields, string[] data, ParamProperties p_objParamProp, string p_strWhereExpr)
        {
            StringBuilder _objcom = null;
            bool bRet = false;
            List<ParamProperties> _objcmdList = null;
            try
            {
                _objcom = PrepareUpdateQuery(tableName, fields, data, p_objParamProp.strParamName, p_strWhereExpr);
                p_objParamProp.Query = _objcom.ToString();


                _objcmdList = new List<ParamProperties>();
                _objcmdList.Add(p_objParamProp);

                // The transaction runner retries the whole list on SQLite lock and open errors and
                // returns true once Commit succeeds, regardless of how many rows changed.
                bRet = Run_TransAction(_objcmdList);

                _objcom = null;

            }
            catch (Exception exp)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer -> UpdateParamRecord() ->  " + exp.StackTrace + Environment.NewLine + exp.Message + Environment.NewLine + _objcom);
            }
            return bRet;
        }
        #endregion

        #endregion

        /// <summary>
        /// /Exceute the insert sql command against the respective table name.
        /// </summary>
        /// <param name="tableName">The name of the table to be executed.</param>
        /// <param name="fields">The column names for the data which should be inserted.</param>
        /// <param name="data">The values for the corresponding columns which should be inserted</param>
        /// <param name="id">Returns the inserted record id</param>
        /// <returns>true/false</returns>
        public bool CreateRecord(string tableName, String[] fields, string[] data, out int id)
        {
            // The id comes from the same connection that ran the INSERT, via last_insert_rowid()
            // for SQLite or @@Identity otherwise; it stays 0 when the insert affects no rows or
            // fails.
            bool retValue = false;
            id = 0;
            try
            {
                StringBuilder insertCmd = PrepareInsertQuery(tableName, fields, data);
                retValue = ExecuteQuery(insertCmd, out id);
                insertCmd = null;
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer    ->  CreateRecord    ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
            }

            return retValue;
        }

        /// <summary>
        /// ListDictionary getDataTypes
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public ListDictionary getDataTypes(string tableName)
        {
            // Retries the out-message overload up to m_iMaxOpenRetry calls while SQLite cannot
            // open the file, and for as long as it reports the database locked, pausing about 5 ms
            // each time. The inner overload reports a message only when it exactly equals one of
            // those two SQLite messages, so any other failure ends the loop with an empty
            // dictionary.
            string p_ErrorMsg = string.Empty;
            ListDictionary _objListDictionary = null;
            try
            {
                int _iRetry = 0;
                while (true)
                {
                    _objListDictionary = getDataTypes(tableName, out p_ErrorMsg);

                    if (DatabaseType == StoreType.SQLite && p_ErrorMsg.Contains("unable to open database file") && ++_iRetry < m_iMaxOpenRetry)
                    {
                        // An event created unset is never signalled, so WaitOne simply blocks for
                        // its timeout, here about 5 ms.
                        ManualResetEvent evt = new ManualResetEvent(false);
                        evt.WaitOne(5);
                        continue;
                    }

                    // Reached after the open-error budget is spent or for any other message; only
                    // "database is locked" keeps the loop going.
                    if (!(DatabaseType == StoreType.SQLite && p_ErrorMsg.Contains("database is locked")))
                    {
                        break;
                    }
                    ManualResetEvent evt1 = new ManualResetEvent(false);
                    evt1.WaitOne(5);

                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer -> getDataTypes -> " + exp.StackTrace + Environment.NewLine + exp.Message);
            }
            return _objListDictionary;
        }

        /// <summary>
        /// ListDictionary getDataTypes(string tableName, out string p_ErrorMsg)
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="p_ErrorMsg"></param>
        /// <returns></returns>
        public ListDictionary getDataTypes(string tableName, out string p_ErrorMsg)
        {
            // Reads the column schema of tableName by filling a DataSet from a one-row SELECT and
            // maps each column name to its CLR type's full name, e.g. {"Name": "System.String",
            // "Size": "System.Int64"}. prepareFilter uses this map to decide how to quote filter
            // values. The dictionary is returned even on failure, then empty or partly filled.
            ListDictionary AliasList = new ListDictionary();
            IDbConnection conn = null;
            IDbCommand command = null;
            IDataAdapter adapter = null;
            DataSet ds = new DataSet();
            DataTable table = null;
            string commandText = null;
            p_ErrorMsg = string.Empty;
            try
            {
                //To limit the record output to 1 for giving SELECT * FROM can consume much time/memory. 
                //So that we will retrieve schema of first record.
                if (m_DatabaseType == StoreType.MSAccess || m_DatabaseType == StoreType.SqlServer)
                {
                    // TOP 1 for Access and SQL Server, ROWNUM for Oracle and LIMIT for SQLite each
                    // cap the result at one row, since only the column types are wanted.
                    commandText = "SELECT TOP 1 * FROM " + tableName;
                }
                else if (m_DatabaseType == StoreType.Oracle)
                {
                    commandText = "SELECT * FROM " + tableName + " WHERE ROWNUM <= 1";
                }
                else
                {
                    commandText = "SELECT * FROM " + tableName + " Limit 1";
                }
                // The connection is not opened here: Fill opens a closed connection itself and
                // closes it again, so the finally's Open check normally finds nothing to close.
                conn = getConnection();
                command = getCommand(commandText, conn);
                adapter = getDataAdapter(command);

                adapter.Fill(ds);
                table = ds.Tables[0];
                foreach (DataColumn col in table.Columns)
                {
                    // ListDictionary.Add throws on a duplicate key and its lookups compare keys
                    // exactly, so prepareFilter's field names must match these column names in
                    // case as well.
                    AliasList.Add(col.ColumnName, col.DataType.FullName);
                }
            }
            catch (Exception exp)
            {
                // p_ErrorMsg is set here and then replaced by the out value of
                // ChecDatabaseLockedOrOpen, which keeps it only for the two SQLite messages
                // matched exactly; every other failure is logged and reported with an empty
                // message.
                p_ErrorMsg = exp.Message;
                if (!ChecDatabaseLockedOrOpen(exp, out p_ErrorMsg))
                {
                    m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer -> getDataTypes [With Out message] -> " + exp.StackTrace + Environment.NewLine + exp.Message);
                }
            }
            finally
            {
                try
                {
                    if (conn != null && conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                        conn.Dispose();
                    }
                    if (command != null)
                    {
                        command.Dispose();
                    }

                }
                catch (Exception exp)
                {
                    // A failure while closing also rewrites p_ErrorMsg, so a lock error at close
                    // time can still trigger the caller's retry.
                    ChecDatabaseLockedOrOpen(exp, out p_ErrorMsg);
                }
            }
            return AliasList;
        }

        /// <summary>
        /// This function will prepare the database specified filters
        /// </summary>
        public string prepareFilter(Filter[] filters, ListDictionary ColumnDataTypes, Logical_Operator p_objLogicalOpr)
        {
            // Turns each Filter into "FieldName op value" and joins them with the name of
            // p_objLogicalOpr, so the enum member's name is written into the SQL as is. Quoting
            // follows ColumnDataTypes[FieldName] from getDataTypes: Int32 and Double go in bare,
            // DateTime uses #...# for Access and quotes elsewhere, and everything else gets quotes
            // with single quotes doubled. Example: Size GREATERTHAN 10 (Int32) and Name EQUALTO
            // O'Neil (String), joined by a member named AND, give Size > 10 AND Name = 'O''Neil'.
            string filterString = string.Empty;
            try
            {
                // A null array gives an empty filter; an empty array does too, because the loop
                // never runs.
                if (filters == null)
                    return string.Empty;
                foreach (Filter fr in filters)
                {
                    // The logical operator is added before every filter but the first, so nothing
                    // trails the last condition.
                    if (!string.IsNullOrEmpty(filterString))
                    {
                        filterString = filterString + " " + p_objLogicalOpr.ToString() + " ";
                    }
                    try
                    {
                        string temp = null;
                        temp = temp + fr.FieldName + " ";
                        string strValue;
                        // The value becomes text through ToString before any quoting, so a
                        // DateTime is written in its culture-dependent string form.
                        if (fr.Value != null)
                        {
                            strValue = fr.Value.ToString();
                        }
                        else
                        {
                            strValue = null;
                        }
                        switch (fr.Operator)
                        {
                            case Operator.EQUALTO:
                                temp += "= ";
                                break;
                            case Operator.GREATERTHAN:
                                temp += "> ";
                                break;
                            case Operator.GREATERTHANEQUALTO:
                                temp += ">= ";
                                break;
                            case Operator.LESSTHAN:
                                temp += "< ";
                                break;
                            case Operator.LESSTHANEQUALTO:
                                temp += "<= ";
                                break;
                            case Operator.NOTEQUALTO:
                                // NOTEQUALTO has no trailing space, so the value follows directly,
                                // as in Size <>10.
                                temp += "<>";
                                break;
                            case Operator.LIKE:
                                // LIKE brings its own spaces; only the value's quoting comes from
                                // ColumnDataTypes, and no % wildcards are added in this overload.
                                temp += " LIKE ";
                                break;
                            default:
                                // Unknown operators fall back to equality.
                                temp += "= ";
                                break;
                        }//end of filter string mapping

                        // A null Value becomes the SQL keyword null, written without quotes and
                        // without a type lookup.
                        if (strValue == null)
                        {
                            strValue = "null";
                        }

                        else
                        {
                            // A field missing from the map gives a null type string, which falls
                            // to the default branch and is quoted like text.
                            string strDataType = (string)ColumnDataTypes[fr.FieldName];
                            switch (strDataType)
                            {
                                case "System.String":
                                    strValue = "'" + strValue.Replace("'", "''") + "'";
                                    break;
                                case "System.DateTime":
                                    // Access delimits dates with #...#; the other stores get a
                                    // quoted string, and in both cases the text comes from the
                                    // value's ToString.
                                    if (DatabaseType == StoreType.MSAccess)
                                        strValue = "#" + strValue + "#";
                                    else
                                        strValue = "'" + strValue.Replace("'", "''") + "'";
                                    break;
                                case "System.Int32":
                                    // Only System.Int32 and System.Double are written unquoted;
                                    // other numeric types, such as System.Int64 or System.Decimal,
                                    // reach the default branch and are quoted.
                                    break;
                                case "System.Double":
                                    break;
                                default:
                                    strValue = "'" + strValue.Replace("'", "''") + "'";
                                    break;
                            }
                        }
                
                        // Equality with a null value becomes "Name Is null", because "= null"
                        // never matches a row in SQL; the default operator also ends in " = " and
                        // is rewritten the same way.
                        if (temp.EndsWith(" = ") && strValue == "null")
                        {
                            filterString = filterString + temp.Replace(" = "," Is ") + strValue;
                        }
                        else
                        {
                            filterString = filterString + temp + strValue;

                        }
                    }
                    catch (Exception exp)
                    {
                        // A filter that throws is logged and left out, and the loop continues with
                        // the next one.
                        m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer -> prepareFilter -> " + exp.StackTrace + Environment.NewLine + exp.Message);
                    }
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer -> prepareFilter ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
            }
            return filterString;
        }

        /// <summary>
        /// Builds p_ColumnName IN ('a','b''c') from ["a","b'c"]: every item is quoted as text with
        /// single quotes doubled, and a null item becomes ''. A null or empty list returns an empty
        /// string instead of an empty IN ().
        /// </summary>
        public string prepareFilter(List<string> p_objFilters, string p_ColumnName)
        {
            string filterString = string.Empty;
            try
            {
                if (p_objFilters == null || p_objFilters.Count == 0)
                {
                    return string.Empty;
                }
                
                filterString = p_ColumnName + " IN (";
                foreach (string _strValue in p_objFilters)
                {
                    if (!string.IsNullOrEmpty(filterString))
                    {
                        filterString = filterString + "'" + (_strValue ?? string.Empty).Replace("'", "''") + "'" + ",";
                    }
                }
                // TrimEnd removes the comma left after the last item before the closing
                // parenthesis is added.
                filterString = filterString.TrimEnd(',');
                filterString = filterString + ")";



            }
            catch (Exception exp)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer -> prepareFilter [InClause] ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
            }
            return filterString;

        }

        /// <summary>
        /// This function will prepare the like filters
        /// </summary>
        public string prepareFilter(Filter[] filters, Logical_Operator p_objLogicalOpr, Like_Placeholder p_objPlaceHold)
        {
            // Builds LIKE conditions joined by the name of p_objLogicalOpr, treating every value
            // as text with no type lookup. Like_Placeholder decides where % goes: BOTH on both
            // sides, END after the value for a starts-with match, START before it for an ends-with
            // match. For example field Name, value ab and END give Name  LIKE 'ab%'.
            string filterString = string.Empty;
            try
            {
                if (filters == null)
                    return string.Empty;
                foreach (Filter fr in filters)
                {
                    if (!string.IsNullOrEmpty(filterString))
                    {
                        filterString = filterString + " " + p_objLogicalOpr.ToString() + " ";
                    }
                    try
                    {
                        string temp = null;
                        temp = temp + fr.FieldName + " ";
                        string strValue;
                        // Convert.ToString turns a null value into an empty string, so BOTH then
                        // yields '%%'. Quotes are doubled before the wildcards are added, and any
                        // % or _ already inside the value still acts as a wildcard.
                        strValue = Convert.ToString(fr.Value).Replace("'", "''");

                        temp += " LIKE ";

                        switch (p_objPlaceHold)
                        {
                            case Like_Placeholder.BOTH:
                                strValue = "'%" + strValue + "%'";
                                break;
                            case Like_Placeholder.END:
                                strValue = "'" + strValue + "%'";
                                break;
                            case Like_Placeholder.START:
                                strValue = "'%" + strValue + "'";
                                break;
                        }
                        filterString = filterString + temp + strValue;
                    }
                    catch (Exception exp)
                    {
                        m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer -> prepareFilter [Like Filter] -> " + exp.StackTrace + Environment.NewLine + exp.Message);
                    }
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer -> prepareFilter [Like Filter] ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
            }
            return filterString;
        }

        /// <summary>
        /// ExecuteQuery(StringBuilder query, out string p_ErrorMsg)
        /// </summary>
        /// <param name="query"></param>
        /// <param name="p_ErrorMsg"></param>
        /// <returns></returns>
        private bool ExecuteQuery(StringBuilder query, out string p_ErrorMsg)
        {
            // Runs one non-query statement on a new connection and reports errors through
            // p_ErrorMsg for the retry wrapper. SQLite lock and open failures return quietly with
            // their message, while all others are logged with the query text. The connection and
            // command are released in finally whether or not the statement ran.
            IDbConnection conn = null;
            IDbCommand command = null;
            bool bret = false;
            p_ErrorMsg = string.Empty;
            try
            {
                conn = getConnection();
                command = getCommand(query.ToString(), conn);

                // getConnection hands back a closed connection, so it is opened here, after the
                // command is attached to it.
                conn.Open();

                // a CREATE TABLE or CREATE INDEX statement changes no rows
                if (command.ExecuteNonQuery() > 0 || query.ToString().TrimStart().StartsWith("CREATE", StringComparison.OrdinalIgnoreCase))
                    bret = true;
                else
                    bret = false;
            }
            catch (Exception exp)
            {
                p_ErrorMsg = exp.Message;
                // Contains is used here, so a message with extra text still counts as a lock or
                // open error; ChecDatabaseLockedOrOpen, used in finally, needs an exact match.
                if (DatabaseType == StoreType.SQLite && (exp.Message.Contains("unable to open database file") || exp.Message.Contains("database is locked")))
                {
                    bret = false;
                }
                else
                {
                    bret = false;
                    m_objLogFile.Error(" DataAccessLayer -> ExecuteQuery() [StringBuilder query, out string p_ErrorMsg]: " + exp.StackTrace);
                    m_objLogFile.Error(exp.Message + Environment.NewLine + query);
                }
            }
            finally
            {
                try
                {
                    if (conn != null && conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                        conn.Dispose();
                        conn = null;
                    }
                    if (command != null)
                    {
                        command.Dispose();
                        command = null;
                    }

                }
                catch (Exception ex)
                {
                    // A close failure replaces p_ErrorMsg with the SQLite lock or open message, or
                    // with an empty string, and the wrapper's retry decision rests on that value.
                    ChecDatabaseLockedOrOpen(ex, out p_ErrorMsg);
                }
            }
            return bret;
        }

        /// <summary>
        /// Executes the adhoc queries against the table. Queries such as UpdateQuery,DeleteQuery and CreateQuery.
        /// </summary>
        /// <param name="query">The Query which should be executed.</param>
        /// <returns>Returns true or false</returns>
        public bool ExecuteQuery(StringBuilder query)
        {
            // Repeats the worker until it stops failing with SQLite's transient errors: "unable to
            // open database file" is retried up to m_iMaxOpenRetry calls in all, and "database is
            // locked" for as long as it persists, each after a pause of about 5 ms. The result is
            // that of the last attempt.
            string p_ErrorMsg = string.Empty;
            bool bret = false;
            try
            {
                int _iRetry = 0;
                while (true)
                {
                    bret = ExecuteQuery(query, out p_ErrorMsg);
                    // The counter is pre-incremented, so the 100th open failure is not retried; it
                    // falls through, fails the locked check and ends the loop with false.
                    if (DatabaseType == StoreType.SQLite && p_ErrorMsg.Contains("unable to open database file") && ++_iRetry < m_iMaxOpenRetry)
                    {
                        ManualResetEvent evt = new ManualResetEvent(false);
                        evt.WaitOne(5);
                        continue;
                    }
                    if (!((DatabaseType == StoreType.SQLite) && (p_ErrorMsg.Contains("database is locked"))))
                    {
                        break;
                    }
                    ManualResetEvent evt1 = new ManualResetEvent(false);
                    evt1.WaitOne(5);

                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(" DataAccessLayer -> ExecuteQuery() : " + exp.StackTrace);
                m_objLogFile.Error(exp.Message + Environment.NewLine + query);
            }
            return bret;
        }

        #region Execute Query (int id)
        private bool ExecuteQuery(StringBuilder query, out int id, out string p_ErrorMsg)
        {
            bool retValue = false;
            id = 0;
            p_ErrorMsg = string.Empty;
            IDbConnection conn = null;
            IDbCommand command = null;
            try
            {
                conn = getConnection();
                command = getCommand(query.ToString(), conn);

                conn.Open();
                if (command.ExecuteNonQuery() > 0)
                {
                    // The key query is picked from the runtime connection type rather than from
                    // DatabaseType.
                    string strGetRowIDQry = GetLastRowIDQuery_ViaConn(conn.GetType());
                    command.CommandText = strGetRowIDQry;
                    // Convert.ToInt32 turns a null scalar into 0 and throws for a key above
                    // Int32.MaxValue, which the catch logs and reports as false after the row is
                    // already written.
                    id = Convert.ToInt32(command.ExecuteScalar());
                    retValue = true;
                }
                else
                    retValue = false;
            }
            catch (Exception exp)
            {
                p_ErrorMsg = exp.Message;
                if (DatabaseType == StoreType.SQLite && (exp.Message.Contains("unable to open database file") || exp.Message.Contains("database is locked")))
                {
                    retValue = false;
                }
                else
                {
                    m_objLogFile.Error(" DataAccessLayer -> ExecuteQuery() [Execute and out Row Id] -> " + exp.StackTrace);
                    m_objLogFile.Error(exp.Message + Environment.NewLine + query);
                    retValue = false;
                }
            }
            finally
            {
                try
                {
                    if (conn != null && conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                        conn.Dispose();
                        conn = null;
                    }
                    if (command != null)
                    {
                        command.Dispose();
                        command = null;
                    }

                }
                catch (Exception ex)
                {
                    ChecDatabaseLockedOrOpen(ex, out p_ErrorMsg);
                }
            }
            return retValue;
        }

        /// <summary>
        /// Same retry loop as ExecuteQuery(StringBuilder), around the worker that also returns the
        /// new row id; id is that of the last attempt and 0 after a failure.
        /// </summary>
        public bool ExecuteQuery(StringBuilder query, out int id)
        {
            string p_ErrorMsg = string.Empty;
            bool bret = false;
            id = 0;
            try
            {
                int _iRetry = 0;
                while (true)
                {
                    bret = ExecuteQuery(query, out id, out p_ErrorMsg);
                    if (DatabaseType == StoreType.SQLite && p_ErrorMsg.Contains("unable to open database file") && ++_iRetry < m_iMaxOpenRetry)
                    {
                        ManualResetEvent evt = new ManualResetEvent(false);
                        evt.WaitOne(5);
                        continue;
                    }
                    if (!((DatabaseType == StoreType.SQLite) && (p_ErrorMsg.Contains("database is locked"))))
                    {
                        break;
                    }
                    ManualResetEvent evt1 = new ManualResetEvent(false);
                    evt1.WaitOne(5);

                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(" DataAccessLayer -> ExecuteQuery() [StringBuilder query, out int id] -> " + exp.StackTrace);
                m_objLogFile.Error(exp.Message + Environment.NewLine + query);
                bret = false;
            }
            return bret;
        }

        /// <summary>
        /// Runs a scalar query such as SELECT COUNT(*) through ExecuteScalar(query, out id) and
        /// returns its first value as an int in id. True means the query ran, even when no row came
        /// back and id is 0.
        /// </summary>
        public bool getTableRecordCount(StringBuilder query, out int id)
        {
            string p_ErrorMsg = string.Empty;
            bool bret = false;
            id = 0;
            try
            {
                while (true)
                {
                    bret = ExecuteScalar(query, out id);
                    if (DatabaseType == StoreType.SQLite && p_ErrorMsg.Contains("unable to open database file"))
                    {
                        ManualResetEvent evt = new ManualResetEvent(false);
                        evt.WaitOne(5);
                        continue;
                    }
                    if (!((DatabaseType == StoreType.SQLite) && (p_ErrorMsg.Contains("database is locked"))))
                    {
                        break;
                    }
                    ManualResetEvent evt1 = new ManualResetEvent(false);
                    evt1.WaitOne(5);

                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(" DataAccessLayer -> ExecuteQuery() [StringBuilder query, out int id] -> " + exp.StackTrace);
                m_objLogFile.Error(exp.Message + Environment.NewLine + query);
                bret = false;
            }
            return bret;
        }
        #endregion

        #region ExecuteQuery Id, second version
        /// <summary>
        /// Returns the first column of the first row converted with Convert.ToInt32: no row gives
        /// null, hence 0 with true, while DBNull or non-numeric text throws and gives false. Unlike
        /// the other workers it reports no message, and errors while closing are ignored.
        /// </summary>
        private bool ExecuteScalar(StringBuilder query, out int id)
        {
            bool retValue = false;
            id = 0;
            IDbConnection conn = null;
            IDbCommand command = null;
            try
            {
                conn = getConnection();
                command = getCommand(query.ToString(), conn);

                conn.Open();
                id = Convert.ToInt32(command.ExecuteScalar());
                retValue = true;
            }
            catch (Exception exp)
            {
                if (DatabaseType == StoreType.SQLite && (exp.Message.Contains("unable to open database file") || exp.Message.Contains("database is locked")))
                {
                    retValue = false;
                }
                else
                {
                    m_objLogFile.Error(" DataAccessLayer -> ExecuteQuery() [Execute and out Row Id] -> " + exp.StackTrace);
                    m_objLogFile.Error(exp.Message + Environment.NewLine + query);
                    retValue = false;
                }
            }
            finally
            {
                try
                {
                    if (conn != null && conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                        conn.Dispose();
                        conn = null;
                    }

                    if (command != null)
                    {
                        command.Dispose();
                        command = null;
                    }

                }
                catch (Exception)
                {
                }
            }
            return retValue;
        }

        #endregion

        #region Execute Query (DataSet)

        /// <summary>
        /// Opens a connection and fills a new DataSet through the provider adapter, one table per
        /// result set of the SELECT. On SQLite lock or open errors it returns null with the message
        /// so the wrapper can retry.
        /// </summary>
        private DataSet ExecuteRead(StringBuilder selectQuery, out string p_ErrorMsg)
        {
            DataSet retValue = null;
            IDbConnection conn = null;
            IDataAdapter adapter = null;
            IDbCommand command = null;
            p_ErrorMsg = string.Empty;
            try
            {
                conn = getConnection();
                conn.Open();
                command = getCommand(selectQuery.ToString(), conn);
                #region AdapterCreation
                adapter = getDataAdapter(command);
                retValue = new DataSet();
                adapter.Fill(retValue);
                #endregion
            }

            catch (Exception exp)
            {
                p_ErrorMsg = exp.Message;
                // SQLite raises "database schema has changed" when the schema changed after the
                // statement was prepared; the query is re-run at once, recursively, and that run's
                // result and message replace this attempt's.
                if (exp.Message.Contains("database schema has changed"))
                {
                    return ExecuteRead(selectQuery, out p_ErrorMsg);
                }
                if (DatabaseType == StoreType.SQLite && (exp.Message.Contains("unable to open database file") || exp.Message.Contains("database is locked")))
                {
                    // Returning from the catch still runs finally, so the connection is closed
                    // before the wrapper retries.
                    return null;

                }
                m_objLogFile.Error(" DataAccessLayer -> ExecuteRead : [StringBuilder selectQuery, out string p_ErrorMsg] -> " + exp.StackTrace);
                m_objLogFile.Error(exp.Message + Environment.NewLine + selectQuery);


            }
            finally
            {

                try
                {
                    if (command != null)
                    {
                        command.Dispose();
                        command = null;
                    }
                    if (conn != null && conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                        conn.Dispose();
                        conn = null;
                    }

                }
                catch (Exception ex)
                {
                    ChecDatabaseLockedOrOpen(ex, out p_ErrorMsg);
                }
            }
            return retValue;
        }

        /// <summary>
        /// Execute the standard queries such as Select Queries
        /// </summary>
        /// <param name="selectQuery">The Query which should be executed.</param>
        /// <returns>Returns table object</returns>
        public DataSet ExecuteRead(StringBuilder selectQuery)
        {
            // Checks the errors in the opposite order from ExecuteQuery: "database is locked"
            // first, retried with pauses of about 5 ms and no limit, then "unable to open database
            // file", retried with pauses of about 10 ms up to m_iMaxOpenRetry times. After other
            // errors the DataSet returned may be null.
            string p_ErrorMsg = string.Empty;
            DataSet retValue = null;
            try
            {
                int _iRetry = 0;
                while (true)
                {
                    retValue = ExecuteRead(selectQuery, out p_ErrorMsg);
                    if (!((DatabaseType == StoreType.SQLite) && (p_ErrorMsg.Contains("database is locked"))))
                    {
                        // With the open budget spent or any other message the loop ends, and the
                        // last result, possibly null, is returned.
                        if (!((DatabaseType == StoreType.SQLite) && (p_ErrorMsg.Contains("unable to open database file")) && ++_iRetry < m_iMaxOpenRetry))
                        {
                            break;

                        }
                        ManualResetEvent evt = new ManualResetEvent(false);
                        evt.WaitOne(10);
                        continue;
                    }
                    ManualResetEvent evt1 = new ManualResetEvent(false);
                    evt1.WaitOne(5);

                }
            }

            catch (Exception exp)
            {
                m_objLogFile.Error(" DataAccessLayer -> ExecuteRead : [StringBuilder selectQuery] -> " + exp.StackTrace);
                m_objLogFile.Error(exp.Message);
            }
            return retValue;
        }
        #endregion

        #region Execute Query (Object)

        /// <summary>
        /// 
        /// </summary>
        /// <param name="selectQuery"></param>
        /// <param name="p_ErrorMsg"></param>
        /// <returns></returns>
        private object ExecuteReader(StringBuilder selectQuery, out string p_ErrorMsg)
        {
            // Opens a connection and returns the provider's IDataReader typed as object; SingleRow
            // lets the provider return only the first row. On SQLite lock or open errors it
            // returns null with the message for the wrapper.
            IDbConnection conn = null;
            IDbCommand command = null;
            p_ErrorMsg = string.Empty;
            object retValue = null;
            try
            {
                conn = getConnection();
                conn.Open();
                command = getCommand(selectQuery.ToString(), conn);
                retValue = command.ExecuteReader(CommandBehavior.SingleRow | CommandBehavior.CloseConnection);
            }
            catch (Exception exp)
            {
                p_ErrorMsg = exp.Message;
                // The null return happens before any reader exists, so finally still closes the
                // connection.
                if (DatabaseType == StoreType.SQLite && (exp.Message.Contains("unable to open database file") || exp.Message.Contains("database is locked")))
                {
                    return null;
                }
                m_objLogFile.Error(" DataAccessLayer -> ExecuteReader : [StringBuilder selectQuery, out string p_ErrorMsg] -> " + exp.StackTrace);
                m_objLogFile.Error(exp.Message + Environment.NewLine + selectQuery);
            }
            finally
            {
                try
                {
                    // the reader returned keeps its command and connection open
                    if (retValue == null && conn != null && conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                        conn.Dispose();
                        conn = null;
                    }
                    if (retValue == null && command != null)
                    {
                        command.Dispose();
                        command = null;
                    }

                }
                catch (Exception ex)
                {
                    ChecDatabaseLockedOrOpen(ex, out p_ErrorMsg);
                }
            }
            return retValue;
        }

        /// <summary>
        /// This function will execute function for select query which gets single row only
        /// The caller closes the returned reader, which closes its connection
        /// </summary>
        /// <param name="selectQuery"></param>
        /// <returns></returns>
        public object ExecuteReader(StringBuilder selectQuery)
        {
            // Same retry order as ExecuteRead: locked retried indefinitely with pauses of about 5
            // ms, unable-to-open up to m_iMaxOpenRetry times with pauses of about 10 ms. The
            // caller casts the result to IDataReader, and null means the read failed.
            string p_ErrorMsg = string.Empty;
            object retValue = null;
            try
            {
                int _iRetry = 0;
                while (true)
                {
                    retValue = ExecuteReader(selectQuery, out p_ErrorMsg);
                    if (!((DatabaseType == StoreType.SQLite) && (p_ErrorMsg.Contains("database is locked"))))
                    {
                        if (!((DatabaseType == StoreType.SQLite) && (p_ErrorMsg.Contains("unable to open database file")) && ++_iRetry < m_iMaxOpenRetry))
                        {
                            break;
                        }
                        ManualResetEvent evt = new ManualResetEvent(false);
                        evt.WaitOne(10);
                        continue;
                    }
                    ManualResetEvent evt1 = new ManualResetEvent(false);
                    evt1.WaitOne(5);

                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(" DataAccessLayer -> ExecuteReader : [StringBuilder selectQuery] -> " + exp.StackTrace);
                m_objLogFile.Error(exp.Message);
            }
            return retValue;
        }

        #endregion

        #region ExecuteScalar (Read Single Value)

        /// <summary>
        /// Returns the first column of the first row in p_obj. True means a value came back: no row
        /// gives null and false, while a SQL NULL arrives as DBNull.Value and still gives true.
        /// </summary>
        private Boolean ExecuteScalar(StringBuilder selectQuery, out object p_obj, out string p_ErrorMsg)
        {
            IDbConnection conn = null;
            IDbCommand command = null;
            Boolean Values = false;
            p_obj = null;
            p_ErrorMsg = string.Empty;
            try
            {
                conn = getConnection();
                conn.Open();
                command = getCommand(selectQuery.ToString(), conn);

                p_obj = command.ExecuteScalar();
                if (p_obj != null)
                    Values = true;
            }
            catch (Exception exp)
            {
                p_ErrorMsg = exp.Message;
                if (DatabaseType == StoreType.SQLite && (exp.Message.Contains("unable to open database file") || exp.Message.Contains("database is locked")))
                {
                    Values = false;
                }
                else
                {
                    Values = false;
                    m_objLogFile.Error(" DataAccessLayer -> ExecuteScalar() [Read Single Value out errormsg] -> " + exp.StackTrace);
                    m_objLogFile.Error(exp.Message + Environment.NewLine + selectQuery);
                }
            }
            finally
            {
                try
                {
                    if (conn != null && conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                        conn.Dispose();
                        conn = null;
                    }
                    if (command != null)
                    {
                        command.Dispose();
                        command = null;
                    }

                }
                catch (Exception ex)
                {
                    ChecDatabaseLockedOrOpen(ex, out p_ErrorMsg);
                }
            }
            return Values;
        }

        /// <summary>
        /// This function will execute function for select query which gets single value only
        /// </summary>
        /// <param name="selectQuery"></param>
        /// <param name="p_obj"></param>
        /// <returns></returns>
        public Boolean ExecuteScalar(StringBuilder selectQuery, out object p_obj)
        {
            // Same locked-then-open retry order as ExecuteRead; the out value and the result are
            // those of the last attempt.
            string p_ErrorMsg = string.Empty;
            Boolean Values = false;
            p_obj = null;
            try
            {
                int _iRetry = 0;
                while (true)
                {
                    Values = ExecuteScalar(selectQuery, out p_obj, out p_ErrorMsg);
                    if (!((DatabaseType == StoreType.SQLite) && (p_ErrorMsg.Contains("database is locked"))))
                    {
                        if (!((DatabaseType == StoreType.SQLite) && (p_ErrorMsg.Contains("unable to open database file")) && ++_iRetry < m_iMaxOpenRetry))
                        {
                            break;
                        }
                        ManualResetEvent evt = new ManualResetEvent(false);
                        evt.WaitOne(10);
                        continue;
                    }
                    ManualResetEvent evt1 = new ManualResetEvent(false);
                    evt1.WaitOne(5);

                }
            }
            catch (Exception exp)
            {
                Values = false;
                m_objLogFile.Error(" DataAccessLayer -> ExecuteScalar() [Read Single Value GoTo Loop] -> " + exp.StackTrace);
                m_objLogFile.Error(exp.Message + Environment.NewLine + selectQuery);
            }
            return Values;
        }

        #endregion

        #region ExecuteParamQuery

        #region ExecuteParamQuery(ParamProperties p_objParam, out string p_ErrorMsg)
        /// <summary>
        /// Runs p_objParam.Query with one parameter per value, binding strParamName[i] to
        /// objParamValues[i], so strParamName needs at least as many names as there are values.
        /// Every parameter is created with DbType.Binary, which only the SQLite branch of
        /// getParameter uses. No transaction is opened, unlike Run_TransAction.
        /// </summary>
        private bool ExecuteParamQuery(ParamProperties p_objParam, out string p_ErrorMsg)
        {
            IDbConnection _objcon = null;
            IDbCommand _objcom = null;
            IDataParameter _objparam = null;
            bool bret = false;
            p_ErrorMsg = string.Empty;
            try
            {
                _objcon = getConnection();
                // CreateCommand returns the provider's own command type, so no cast through
                // getCommand is needed.
                _objcom = _objcon.CreateCommand();
                _objcom.CommandText = p_objParam.Query;

                for (int _i = 0; _i < p_objParam.objParamValues.Length; _i++)
                {
                    _objparam = getParameter(p_objParam.strParamName[_i], p_objParam.objParamValues[_i], System.Data.DbType.Binary);
                    _objcom.Parameters.Add(_objparam);
                }

                // Opened only after all parameters are attached, so a failing parameter stops the
                // call before a connection is held open.
                _objcon.Open();
                if (_objcom.ExecuteNonQuery() > 0)
                    bret = true;
                else
                    bret = false;
            }
            catch (Exception exp)
            {
                p_ErrorMsg = exp.Message;
                if (DatabaseType == StoreType.SQLite && (exp.Message.Contains("unable to open database file") || exp.Message.Contains("database is locked")))
                {
                    bret = false;
                }
                else
                {
                    bret = false;
                    m_objLogFile.Error(" DataAccessLayer -> ExecuteQuery() [StringBuilder query, out string p_ErrorMsg]: " + exp.StackTrace);
                    m_objLogFile.Error(exp.Message + Environment.NewLine + p_objParam.Query);
                }
            }
            finally
            {
                try
                {
                    if (_objcon != null && _objcon.State == ConnectionState.Open)
                    {
                        _objcon.Close();
                        _objcon.Dispose();
                        _objcon = null;
                    }
                    if (_objcom != null)
                    {
                        _objcom.Dispose();
                        _objcom = null;
                    }

                }
                catch (Exception ex)
                {
                    ChecDatabaseLockedOrOpen(ex, out p_ErrorMsg);
                }
            }
            return bret;
        }
        #endregion

        #region ExecuteParamQuery(ParamProperties p_objParamProp)
        /// <summary>
        /// Retries the parameterised statement like ExecuteQuery: unable-to-open up to
        /// m_iMaxOpenRetry calls, locked indefinitely, about 5 ms apart. True needs at least one
        /// affected row.
        /// </summary>
        internal bool ExecuteParamQuery(ParamProperties p_objParamProp)
        {
            string p_ErrorMsg = string.Empty;
            bool bret = false;
            try
            {
                int _iRetry = 0;
                while (true)
                {
                    bret = ExecuteParamQuery(p_objParamProp, out p_ErrorMsg);
                    if (DatabaseType == StoreType.SQLite && p_ErrorMsg.Contains("unable to open database file") && ++_iRetry < m_iMaxOpenRetry)
                    {
                        ManualResetEvent evt = new ManualResetEvent(false);
                        evt.WaitOne(5);
                        continue;
                    }
                    if (!((DatabaseType == StoreType.SQLite) && (p_ErrorMsg.Contains("database is locked"))))
                    {
                        break;
                    }
                    ManualResetEvent evt1 = new ManualResetEvent(false);
                    evt1.WaitOne(5);

                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(" DataAccessLayer -> ExecuteQuery() : " + exp.StackTrace);
                m_objLogFile.Error(exp.Message + Environment.NewLine + p_objParamProp.Query);
            }
            return bret;
        }
        #endregion

        #endregion

        /// <summary>
        /// keep received input in connection. this function will prepare correct insert id select query
        /// </summary>
        /// <param name="p_objType"></param>
        /// <returns></returns>
        private string GetLastRowIDQuery_ViaConn(Type p_objType)
        {
            // Chooses by the connection's runtime type name: SQLiteConnection gets SELECT
            // last_insert_rowid(), and any other name gets Select @@Identity. Both read the last
            // key generated on the connection they run on, so they must run on the connection that
            // did the insert.
            string strQuery = string.Empty;
            try
            {
                switch (p_objType.Name)
                {
                    case ("SQLiteConnection"):
                        strQuery = "SELECT last_insert_rowid()";
                        break;
                    default:
                        strQuery = "Select @@Identity";
                        break;
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(" DataAccessLayer -> GetLastRowIDQuery_ViaConn -> " + exp.StackTrace);
                m_objLogFile.Error(exp.Message);

            }
            return strQuery;
        }

        #region RunTransaction

        /// <summary>
        /// This function will Run all the write operations with in single transaction
        /// </summary>
        private bool Run_TransAction(List<string> p_objList, out string p_ErrorMsg)
        {
            // Runs every statement of p_objList in list order on one connection, one transaction
            // and one reused command, and commits only after all of them succeed. An empty list
            // commits an empty transaction and returns true, and the result never depends on
            // affected rows.
            IDbConnection _objconn = null;
            IDbCommand _objcom = null;
            IDbTransaction _objtrans = null;
            bool bret = false;
            p_ErrorMsg = string.Empty;
            try
            {
                _objconn = getConnection();
                _objconn.Open();
                _objtrans = _objconn.BeginTransaction();
                _objcom = _objconn.CreateCommand();

                for (int _i = 0; _i < p_objList.Count; _i++)
                {
                    try
                    {
                        string _strQuery = p_objList[_i];
                        _objcom.CommandText = _strQuery;
                        _objcom.ExecuteNonQuery();
                    }
                    catch (Exception exp)
                    {
                        // A SQLite lock or open error matched exactly returns at once with the
                        // message, so the wrapper reruns the whole list from the start; no
                        // explicit Rollback is made, and the finally only closes the connection.
                        // Any other failure is logged, rolls back the statements already run and
                        // returns false.
                        if (DatabaseType == StoreType.SQLite && (exp.Message.Equals("database is locked") || exp.Message.Equals("unable to open database file")))
                        {
                            p_ErrorMsg = exp.Message;
                            return bret;
                        }
                        m_objLogFile.Error(" DataAccessLayer -> Run_TransAction() :: [For Loop]-> " + exp.StackTrace);
                        m_objLogFile.Error(exp.Message);
                        _objtrans.Rollback();
                        return bret;
                    }
                }

                // Reached only when every statement ran; the commit makes them visible together.
                _objtrans.Commit();
                bret = true;
            }
            catch (Exception exp)
            {
                // Failures outside the loop, such as opening the connection or beginning the
                // transaction, match the SQLite messages with Contains rather than exact equality.
                if (DatabaseType == StoreType.SQLite && (exp.Message.Contains("unable to open database file") || exp.Message.Contains("database is locked")))
                {
                    p_ErrorMsg = exp.Message;
                    bret = false;
                }
                else
                {
                    bret = false;
                    m_objLogFile.Error(" DataAccessLayer -> Run_TransAction() ->: Out Param" + exp.StackTrace);
                    m_objLogFile.Error(exp.Message);
                }
            }
            finally
            {
                try
                {
                    if (_objcom != null)
                    {
                        _objcom.Dispose();
                    }
                    if (_objconn != null && _objconn.State == ConnectionState.Open)
                    {
                        _objconn.Close();
                        _objconn.Dispose();
                    }
                }
                catch (Exception exp)
                {
                    ChecDatabaseLockedOrOpen(exp, out p_ErrorMsg);
                }
            }
            return bret;
        }

        /// <summary>
        /// Retries the whole batch: unable-to-open up to m_iMaxOpenRetry calls about 5 ms apart,
        /// locked indefinitely about 7 ms apart. Each attempt starts a fresh transaction, so a
        /// retried batch reruns its statements from the beginning.
        /// </summary>
        public bool Run_TransAction(List<string> p_objList)
        {
            bool bRet = false;
            string p_ErrorMsg = string.Empty;
            try
            {
                int _iRetry = 0;
                while (true)
                {
                    bRet = Run_TransAction(p_objList, out p_ErrorMsg);
                    if (DatabaseType == StoreType.SQLite && p_ErrorMsg.Contains("unable to open database file") && ++_iRetry < m_iMaxOpenRetry)
                    {
                        ManualResetEvent evt = new ManualResetEvent(false);
                        evt.WaitOne(5);
                        continue;
                    }
                    if (!((DatabaseType == StoreType.SQLite) && (p_ErrorMsg.Contains("database is locked"))))
                    {
                        break;
                    }
                    ManualResetEvent evt1 = new ManualResetEvent(false);
                    evt1.WaitOne(7);

                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(" DataAccessLayer -> Run_TransAction() -> " + exp.StackTrace);
                m_objLogFile.Error(exp.Message);
            }
            return bRet;
        }

        /// <summary>
        /// This function will Run all the write operations with in single transaction
        /// </summary>
        private bool Run_TransAction(List<ParamProperties> p_objList, out string p_ErrorMsg)
        {
            // Same batch rules as the string version, but each ParamProperties item carries its
            // own Query plus the names and values to bind, paired by index as in
            // ExecuteParamQuery.
            IDbConnection _objconn = null;
            IDbCommand _objcom = null;
            IDbTransaction _objtrans = null;
            IDataParameter _objparam = null;
            bool bret = false;
            p_ErrorMsg = string.Empty;
            try
            {
                _objconn = getConnection();
                _objconn.Open();
                _objtrans = _objconn.BeginTransaction();
                _objcom = _objconn.CreateCommand();

                for (int _i = 0; _i < p_objList.Count; _i++)
                {
                    try
                    {
                        ParamProperties _objprop = p_objList[_i];
                        // The command is reused, so the previous item's parameters are cleared;
                        // otherwise names bound for an earlier statement would be sent again.
                        _objcom.Parameters.Clear();
                        _objcom.CommandText = _objprop.Query;
                        for (int _j = 0; _j < _objprop.objParamValues.Length; _j++)
                        {
                            _objparam = getParameter(_objprop.strParamName[_j], _objprop.objParamValues[_j], System.Data.DbType.Binary);
                            _objcom.Parameters.Add(_objparam);
                        }
                        _objcom.ExecuteNonQuery();
                    }
                    catch (Exception exp)
                    {
                        if (DatabaseType == StoreType.SQLite && (exp.Message.Equals("database is locked") || exp.Message.Equals("unable to open database file")))
                        {
                            p_ErrorMsg = exp.Message;
                            return bret;
                        }
                        m_objLogFile.Error(" DataAccessLayer -> Run_TransAction() :: [For Loop]-> " + exp.StackTrace);
                        m_objLogFile.Error(exp.Message);
                        _objtrans.Rollback();
                        return bret;
                    }
                }

                _objtrans.Commit();
                bret = true;
            }
            catch (Exception exp)
            {
                if (DatabaseType == StoreType.SQLite && (exp.Message.Contains("unable to open database file") || exp.Message.Contains("database is locked")))
                {
                    p_ErrorMsg = exp.Message;
                    bret = false;
                }
                else
                {
                    bret = false;
                    m_objLogFile.Error("DataAccessLayer -> Run_TransAction() -> [ParamProperties] 'Out' Param" + exp.StackTrace);
                    m_objLogFile.Error(exp.Message);
                }
            }
            finally
            {
                try
                {
                    if (_objconn != null && _objconn.State == ConnectionState.Open)
                    {
                        _objconn.Close();
                        _objconn.Dispose();
                    }
                    if (_objcom != null)
                    {
                        _objcom.Dispose();
                    }
                }
                catch (Exception exp)
                {
                    ChecDatabaseLockedOrOpen(exp, out p_ErrorMsg);
                }
            }
            return bret;
        }
        /// <summary>
        /// Same retry policy as the string overload, with pauses of about 5 ms for both errors;
        /// UpdateParamRecord relies on it with a one-item list.
        /// </summary>
        internal bool Run_TransAction(List<ParamProperties> p_objList)
        {
            string p_ErrorMsg = string.Empty;

            bool bRet = false;
            try
            {
                int _iRetry = 0;
                while (true)
                {
                    bRet = Run_TransAction(p_objList, out p_ErrorMsg);
                    if (DatabaseType == StoreType.SQLite && p_ErrorMsg.Contains("unable to open database file") && ++_iRetry < m_iMaxOpenRetry)
                    {
                        ManualResetEvent evt = new ManualResetEvent(false);
                        evt.WaitOne(5);
                        continue;
                    }
                    if (!((DatabaseType == StoreType.SQLite) && (p_ErrorMsg.Contains("database is locked"))))
                    {
                        break;
                    }
                    ManualResetEvent evt1 = new ManualResetEvent(false);
                    evt1.WaitOne(5);

                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(" DataAccessLayer -> Run_TransAction() -> : [ParamProperties]" + exp.StackTrace);
                m_objLogFile.Error(exp.Message);
            }
            return bRet;
        }

        #endregion

        #region UpdateData

        /// <summary>
        /// This function will prepare the update query
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="fields"></param>
        /// <param name="data"></param>
        /// <param name="p_strWhereExpr"></param>
        /// <returns></returns>
        public StringBuilder PrepareUpdateQuery(string tableName, String[] fields, string[] data, string p_strWhereExpr)
        {
            // Builds an UPDATE from parallel fields and data arrays, skipping null field names and
            // null or empty values, so an empty value leaves its column unchanged rather than
            // clearing it. Integer text is written bare; other text is quoted with single quotes
            // doubled and a NUL character written as the two characters \0. Example: fields
            // {"Name","Size"}, data {"a'b","42"}, table "docs", where "Id=3" gives UPDATE DOCS SET
            // Name = 'a''b' ,Size = 42 WHERE Id=3, spacing aside.
            StringBuilder UpdateQuery = new StringBuilder(100);
            int result;

            try
            {
                UpdateQuery.Append("UPDATE " + tableName.ToUpper() + " SET ");

                for (int i = 0; i < fields.Length; i++)
                {
                    //If column does not have value. Skip the column in update command
                    if (null == fields[i])
                        continue;

                    if (!String.IsNullOrEmpty(data[i]))
                    {
                        if (Int32.TryParse(data[i], out result) == true)
                        {
                            UpdateQuery.Append(fields[i] + " =  " + data[i] + "  ,");
                        }
                        else
                        {
                            UpdateQuery.Append(fields[i] + " = '" + (data[i])
                                .Replace("'", "''").Replace("\0", "\\0") + "' ,");
                        }
                    }
                }

                // Rebuilds the text without its last character, the comma left by the final
                // assignment.
                string query = UpdateQuery.ToString();
                UpdateQuery = new StringBuilder("");
                UpdateQuery.Append(query.Substring(0, query.Length - 1));

                // Without a where expression every row of the table is updated; p_strWhereExpr is
                // appended as given.
                if (!string.IsNullOrEmpty(p_strWhereExpr))
                {
                    UpdateQuery.Append(" WHERE ");
                    UpdateQuery.Append(p_strWhereExpr);
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer -> PrepareUpdateQuery -> " + exp.StackTrace + Environment.NewLine + exp.Message);
                // This overload returns null on failure, while the parameter-name overload returns
                // whatever it had built.
                return null; ;
            }
            return UpdateQuery;
        }

        /// <summary>
        /// This function will prepare the update Queryfirst param
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="fields"></param>
        /// <param name="data"></param>
        /// <param name="p_CmdParam"></param>
        /// <param name="p_WhereExpr"></param>
        /// <returns></returns>
        public StringBuilder PrepareUpdateQuery(string tableName, String[] fields, string[] data, List<string> p_CmdParam, string p_WhereExpr)
        {
            // Builds the same statement as the four-argument PrepareUpdateQuery, except that a
            // non-integer value equal to a name in p_CmdParam is written bare as a parameter
            // placeholder, and the NUL replacement is applied after quote doubling.
            StringBuilder UpdateQuery = new StringBuilder();

            int result = 0;
            try
            {
                UpdateQuery.Append("UPDATE " + tableName.ToUpper() + " SET ");

                for (int i = 0; i < fields.Length; i++)
                {
                    //If column does not have value. Skip the column in update command
                    if (null == fields[i])
                        continue;

                    //Skip empty values
                    if (!String.IsNullOrEmpty(data[i]))
                    {
                        if (Int32.TryParse(data[i], out result) == true)
                        {
                            UpdateQuery.Append(fields[i] + " =  " + data[i] + "  ,");
                        }
                        else
                        {
                            string strValues = null;
                            if (data[i] != null)
                            {
                                strValues = data[i].Replace("'", "''");
                            }

                            // Compared after quote doubling; UpdateParamRecord passes its
                            // parameter names here so that values naming them stay unquoted.
                            if (p_CmdParam.Contains(strValues))
                            {
                                UpdateQuery.Append(fields[i] + " =  " + strValues + "  ,");
                            }
                            else
                            {
                                UpdateQuery.Append(fields[i] + " = '" + (strValues)
                                .Replace("\0", "\\0") + "' ,");
                            }
                        }
                    }
                }

                string query = UpdateQuery.ToString();
                UpdateQuery = new StringBuilder("");
                UpdateQuery.Append(query.Substring(0, query.Length - 1));

                if (!string.IsNullOrEmpty(p_WhereExpr))
                {
                    UpdateQuery.Append(" WHERE ");
                    UpdateQuery.Append(p_WhereExpr);
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer -> PrepareUpdateQuery() -> " + exp.StackTrace + Environment.NewLine + exp.Message);
            }
            return UpdateQuery;
        }

        #endregion

        #region DeleteData
        /// <summary>
        /// This function will delete the specified record
        /// </summary>
        private bool DeleteRecord(string tableName, string id, out string p_ExceptionMsg)
        {
            // The id argument is appended after WHERE as a complete expression, so "ID = 5" gives
            // DELETE FROM  DOCS WHERE ID = 5, and a null or empty id targets every row. True only
            // when at least one row was removed.
            StringBuilder DeleteQuery = new StringBuilder(100);
            IDbConnection conn = null;
            IDbCommand command = null;
            p_ExceptionMsg = string.Empty;
            try
            {
                DeleteQuery.Append("DELETE FROM  " + tableName.ToUpper());
                if (!string.IsNullOrEmpty(id))
                    DeleteQuery.Append(" WHERE " + id);
                conn = getConnection();
                command = getCommand(DeleteQuery.ToString(), conn);
                conn.Open();
                if (command.ExecuteNonQuery() > 0)
                    return true;
                return false;
            }
            catch (Exception exp)
            {
                p_ExceptionMsg = exp.Message;
                // Only the locked message returns quietly for a retry; "unable to open database
                // file" is logged and ends the call.
                if (DatabaseType == StoreType.SQLite && exp.Message.Contains("database is locked"))
                {
                    return false;
                }
                m_objLogFile.Error(" DataAccessLayer -> DeleteRecord [2] -> " + exp.StackTrace);
                m_objLogFile.Error(exp.Message + Environment.NewLine + DeleteQuery);
            }
            finally
            {
                // This finally has no try of its own, so an exception while closing leaves the
                // method.
                if (conn != null && conn.State == ConnectionState.Open)
                {
                    conn.Close();
                    conn.Dispose();
                    conn = null;
                }
                if (command != null)
                {
                    command.Dispose();
                    command = null;
                }
            }
            return false;
        }

        /// <summary>
        /// Retries only while SQLite reports the database locked, without a limit, about 5 ms
        /// apart; any other failure returns false after one attempt.
        /// </summary>
        public bool DeleteRecord(string tableName, string id)
        {
            bool bret = false;
            string p_ErrorMsg = string.Empty;
            try
            {
                while (true)
                {
                    bret = DeleteRecord(tableName, id, out p_ErrorMsg);
                    if (!(DatabaseType == StoreType.SQLite && p_ErrorMsg.Contains("database is locked")))
                    {
                        break;
                    }
                    ManualResetEvent evt = new ManualResetEvent(false);
                    evt.WaitOne(5);

                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(" DataAccessLayer -> DeleteRecord [1] -> " + exp.StackTrace);
                m_objLogFile.Error(exp.Message);
            }
            return bret;
        }
        #endregion

        #region ReadData
        /// <summary>
        /// This function will read the specified records or all records
        /// </summary>
        public DataSet ReadRecords(string tableName, string[] fields, string filter)
        {
            // Builds SELECT fields FROM TABLE with an optional WHERE through prepareReadQuery and
            // fills a DataSet through the retrying ExecuteRead. An empty tableName throws
            // ArgumentNullException in prepareReadQuery, which is logged here and gives null.
            StringBuilder query = null;
            DataSet results;
            try
            {
                query = prepareReadQuery(tableName, fields, filter);
                results = ExecuteRead(query);
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(" DataAccessLayer -> ReadRecords() [Read DtaSet] -> " + exp.StackTrace);
                m_objLogFile.Error(exp.Message + Environment.NewLine + query);
                return null;
            }
            return results;
        }

        /// <summary>
        /// This function will read single value
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="fields"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public Boolean ReadRecord(string tableName, string[] fields, string filter, out object p_objValue)
        {
            // Reads the first column of the first row of the built SELECT, so with several fields
            // only the first comes back. The result follows ExecuteScalar: false when no row
            // matched.
            StringBuilder query = null;
            p_objValue = null;
            Boolean Values = false;

            try
            {
                query = prepareReadQuery(tableName, fields, filter);
                Values = ExecuteScalar(query, out p_objValue);

            }
            catch (Exception exp)
            {
                m_objLogFile.Error(" DataAccessLayer -> ReadRecord() [Read Single Value] -> " + exp.StackTrace);
                m_objLogFile.Error(exp.Message + Environment.NewLine + query);
            }
            return Values;
        }
        /// <summary>
        /// This function will read only the single record
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="fields"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public object ReadRecord(string tableName, string[] fields, string filter)
        {
            // Returns the single-row reader from ExecuteReader, or null on failure; the reader
            // starts before its row, so the caller calls Read before taking values.
            StringBuilder query = null;
            object results = null;

            try
            {
                query = prepareReadQuery(tableName, fields, filter);
                results = ExecuteReader(query);

            }
            catch (Exception exp)
            {
                m_objLogFile.Error(" DataAccessLayer -> ReadRecord() [Read Single Row] -> " + exp.StackTrace);
                m_objLogFile.Error(exp.Message + Environment.NewLine + query);
            }
            return results;
        }
        #endregion      
        #region ChecDatabaseLockedOrOpen
        private bool ChecDatabaseLockedOrOpen(Exception p_objEx, out string p_Message)
        {
                // Returns true and copies the message only for a SQLite store whose exception
                // message is exactly "database is locked" or "unable to open database file";
                // otherwise p_Message is empty and false is returned. Callers pass their own
                // p_ErrorMsg as the out argument, so this call also clears any earlier message.
                bool bRet = false;
                p_Message = string.Empty;
            try
            {
                if (DatabaseType == StoreType.SQLite && (p_objEx.Message.Equals("database is locked") || p_objEx.Message.Equals("unable to open database file")))
                {
                    p_Message = p_objEx.Message;
                    bRet = true;
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer -> ChecDatabaseLockedOrOpen ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
            }
            return bRet;
        }
        #endregion

        #region prepareReadQuery

        /// <summary>
        /// This function will prepare the read query
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="fields"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        private StringBuilder prepareReadQuery(string tableName, string[] fields, string filter)
        {
            // Checked before the try, so this exception reaches the caller instead of the null
            // return used for other failures.
            if (string.IsNullOrEmpty(tableName))
            {
                throw new ArgumentNullException("tableName");
            }

            try
            {
                StringBuilder readQuery = new StringBuilder(100);
                readQuery.Append("SELECT ");

                // Null or empty fields select every column with *; otherwise the names are joined
                // with commas as given, e.g. {"Name","Size"} gives SELECT Name,Size.
                if (fields != null)
                {
                    if (fields.Length > 0)
                    {
                        readQuery.Append(string.Join(",", fields));
                    }
                    else
                    {
                        readQuery.Append("*");
                    }
                }
                else
                {
                    readQuery.Append("*");
                }
                // tableName is already known to be non-empty; it is upper-cased like in the insert
                // and update builders.
                if (tableName != null)
                    readQuery.Append(" FROM " + tableName.ToUpper());

                if (filter != null && filter != "")
                {
                    // A filter made only of spaces trims to empty and adds no WHERE.
                    filter = filter.Trim();
                    if (filter != "")
                    {
                        // A filter that already starts with WHERE, checked case-sensitively, is
                        // appended as is; anything else gets WHERE in front, so "Id=3" on table
                        // docs gives SELECT * FROM DOCS WHERE Id=3.
                        if (!filter.StartsWith("WHERE") == true)
                            readQuery.Append(" WHERE " + filter);
                        else
                            readQuery.Append(" " + filter);
                    }
                }
                return readQuery;
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer -> PrepareReadQuery ->  " + exp.StackTrace + Environment.NewLine + exp.Message);
                return null;
            }

        }
        #endregion
    }
}
