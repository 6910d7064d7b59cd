/*
 * Wraps a SQLite database behind helper methods that build SQL text, bind typed parameters and
 * return DataSets, readers or unsigned scalar values. Every CreateConnection overload funnels into
 * the six-argument version, which composes a Data Source string and assigns it to the shared
 * connection dbconn; CreateConnectionString builds the same text without touching dbconn. Most
 * query methods reuse dbconn and the shared comm field: they close any open connection, open it
 * for one statement and close it again, so calls run one after another and must not overlap.
 * FillBlankDataSet and UpdateViaDataSet are a separate pair working on oConnection. Failures are
 * mostly logged through CUtils.WriteToFile and turned into 0, false, empty or null results, though
 * several methods let exceptions reach the caller.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.IO;
using ScanEngine.Utils;

namespace ScanEngine.Data
{
    public class cSQliteFunction
    {
        /// <summary>
        /// Type codes accepted in the byte[] type arrays of the select, insert, update and delete
        /// helpers; a code outside 1 to 3 makes those loops add no parameter for that field.
        /// </summary>
        public enum DataType
        {
            String = 1,
            Number = 2,
            DateTime = 3
        }

        #region Variables
        /// <summary>
        /// Main connection shared by nearly every method; its connection string comes from a
        /// constructor, DatabaseConnectionString or a CreateConnection call.
        /// </summary>
        private SQLiteConnection dbconn = new SQLiteConnection();
        /// <summary>
        /// Shared command slot, replaced by each query method before it runs, so its contents only
        /// reflect the most recent call.
        /// </summary>
        SQLiteCommand comm = new SQLiteCommand();
        private SQLiteCommand syncSQLiteCommand = new SQLiteCommand();
        /// <summary>
        /// Shared result set, overwritten by SelectData, getCount and getSpywareMax; a caller
        /// holding a returned DataSet may see it replaced or cleared by the next such call.
        /// </summary>
        public DataSet ds;
        SQLiteDataAdapter ada = new SQLiteDataAdapter();
        /// <summary>
        /// Floor applied by getSpywareMax when the table already holds a maximum below this value.
        /// </summary>
        public uint uiMinId = 100000;
        private string m_UserName;
        private string m_Password;
        private bool m_IsCompressed;
        private bool m_CreateNew;
        /// <summary>
        /// Second connection used only by FillBlankDataSet and UpdateViaDataSet; it starts without
        /// a connection string, so a caller has to configure it through this public field before
        /// that pair can run.
        /// </summary>
        public SQLiteConnection oConnection = new SQLiteConnection();
        public SQLiteCommand oCommand;
        public SQLiteCommandBuilder oCommandBuilder;
        public SQLiteDataAdapter oAdatpter;
        public DataSet oDsUpdate;
        private CUtils oUtils = new CUtils();

        #endregion

        #region Constructor/Destructor
        /// <summary>
        /// Sets the default flags and credentials used by the shorter CreateConnection and
        /// CreateConnectionString overloads; the connection itself has no usable data source until
        /// one of those calls or DatabaseConnectionString supplies it.
        /// </summary>
        public cSQliteFunction()
        {
            m_UserName = "DB_USER_PLACEHOLDER";
            m_Password = "DB_PASSWORD_PLACEHOLDER";
            m_IsCompressed = true;
            m_CreateNew = true;
            string s = string.Empty;
            this.dbconn = new SQLiteConnection(s);
        }

        /// <summary>
        /// Uses the given string as-is for dbconn; the default flags and credentials stay unset
        /// here, so the shorter overloads that read them get false and null.
        /// </summary>
        public cSQliteFunction(string connectionString)
        {
            this.dbconn = new SQLiteConnection(connectionString);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Reads and writes the connection string of dbconn directly; ADO.NET connections refuse a
        /// new connection string while open, so set it only while dbconn is closed.
        /// </summary>
        public string DatabaseConnectionString
        {
            get { return this.dbconn.ConnectionString; }
            set { this.dbconn.ConnectionString = value; }
        }

        public SQLiteConnection DatabaseConnection
        {
            get { return this.dbconn; }
            set { this.dbconn = value; }
        }

        public bool IsCompressed
        {
            get { return this.m_IsCompressed; }
            set { this.m_IsCompressed = value; }
        }

        public bool CreateNew
        {
            get { return this.m_CreateNew; }
            set { this.m_CreateNew = value; }
        }
        #endregion

        #region Create Database Connection

        /// <summary>
        /// Uses cGlobal.DATABASE_PATH as the folder and the stored credentials, passing the two
        /// flags through.
        /// </summary>
        public void CreateConnection(string databaseName, bool IsCompressed, bool CreateNew)
        {
            CreateConnection(cGlobal.DATABASE_PATH, databaseName, IsCompressed, CreateNew, this.m_UserName, this.m_Password);
        }

        public void CreateConnection(string DatabasePath, string databaseName, bool IsCompressed, bool CreateNew)
        {
            CreateConnection(DatabasePath, databaseName, IsCompressed, CreateNew, this.m_UserName, this.m_Password);
        }

        public void CreateConnection(string DatabasePath, string databaseName)
        {
            CreateConnection(DatabasePath, databaseName, this.m_IsCompressed, this.m_CreateNew, this.m_UserName, this.m_Password);
        }

        /// <summary>
        /// Splits a full path at its last backslash into folder and file name; for example
        /// "C:\db\scan.db" gives folder "C:\db" and name "scan.db". A bare name without any
        /// backslash is placed under cGlobal.DATABASE_PATH instead.
        /// </summary>
        public void CreateConnection(string DatabaseFullPath)
        {
            string sDbPath;
            string sDbName;

            sDbPath = sDbName = string.Empty;

            if (DatabaseFullPath.Contains("\\"))
            {
                sDbPath = DatabaseFullPath.Substring(0, DatabaseFullPath.LastIndexOf("\\"));
                sDbName = DatabaseFullPath.Substring(DatabaseFullPath.LastIndexOf(@"\") + 1);
            }
            else
            {
                sDbPath = cGlobal.DATABASE_PATH;
                sDbName = DatabaseFullPath;
            }

            CreateConnection(sDbPath, sDbName, this.m_IsCompressed, this.m_CreateNew, this.m_UserName, this.m_Password);
        }

        public void CreateConnection(string DatabasePath, string databaseName, bool IsCompressed, bool CreateNew,
            string sUserName, string sPassword)
        {
            string sConnection = string.Empty;

            sConnection = string.Format("Data Source={0};PRAGMA legacy_file_format=True;Compressed={1};", 
                            System.IO.Path.Combine(DatabasePath, databaseName), 
                            (CreateNew ? "True" : "False"),
                            (IsCompressed ? "True" : "False"));

            if (this.dbconn == null)
            {
                this.dbconn = new SQLiteConnection(sConnection);
            }
            else
            {
                // An open connection is closed first, because changing ConnectionString on an open
                // ADO.NET connection throws.
                if (this.dbconn.State == ConnectionState.Open)
                {
                    this.dbconn.Close();
                }
                this.dbconn.ConnectionString = sConnection;
            }
        }
        #endregion

        /// <summary>
        /// Same string-building as the CreateConnection overloads, but the result is only returned;
        /// dbconn is left unchanged.
        /// </summary>
        public string CreateConnectionString(string databaseName, bool IsCompressed, bool CreateNew)
        {
            return CreateConnectionString(cGlobal.DATABASE_PATH, databaseName, IsCompressed, CreateNew,
                this.m_UserName, this.m_Password);
        }

        public string CreateConnectionString(string DatabasePath, string databaseName, bool IsCompressed, bool CreateNew)
        {
            return CreateConnectionString(DatabasePath, databaseName, IsCompressed, CreateNew, this.m_UserName, this.m_Password);
        }


        public string CreateConnectionString(string DatabasePath, string databaseName)
        {
            return CreateConnectionString(DatabasePath, databaseName, this.m_IsCompressed, this.m_CreateNew, this.m_UserName, this.m_Password);
        }

        /// <summary>
        /// Splits the path exactly as CreateConnection(string) does, so both produce the same text
        /// for the same input.
        /// </summary>
        public string CreateConnectionString(string DatabaseFullPath)
        {
            string sDbPath;
            string sDbName;

            sDbPath = sDbName = string.Empty;

            if (DatabaseFullPath.Contains("\\"))
            {
                sDbPath = DatabaseFullPath.Substring(0, DatabaseFullPath.LastIndexOf("\\"));
                sDbName = DatabaseFullPath.Substring(DatabaseFullPath.LastIndexOf(@"\") + 1);
            }
            else
            {
                sDbPath = cGlobal.DATABASE_PATH;
                sDbName = DatabaseFullPath;
            }

            return CreateConnectionString(sDbPath, sDbName, this.m_IsCompressed, this.m_CreateNew, this.m_UserName, this.m_Password);
        }

        public string CreateConnectionString(string DatabasePath, string databaseName, bool IsCompressed, bool CreateNew,
            string sUserName, string sPassword)
        {
            string sConnection = "";

            sConnection = string.Format("Data Source={0};PRAGMA legacy_file_format=True;Compressed={1};",
                            System.IO.Path.Combine(DatabasePath, databaseName),
                            (CreateNew ? "True" : "False"),
                            (IsCompressed ? "True" : "False"));
            return sConnection;
        }

        #region Fill Blank Dataset
        /// <summary>
        /// Loads the result of sQuery into a fresh oDsUpdate through oAdatpter, and attaches a
        /// SQLiteCommandBuilder so the adapter can generate insert, update and delete commands from
        /// the select. Callers edit oDsUpdate.Tables[0] afterwards and then call UpdateViaDataSet;
        /// errors are only logged, leaving oDsUpdate empty.
        /// </summary>
        public void FillBlankDataSet(String sQuery)
        {
            try
            {
                oDsUpdate = new DataSet();

                oCommand = new SQLiteCommand(sQuery, oConnection);
                oAdatpter = new SQLiteDataAdapter(oCommand);

                // The builder registers itself on the adapter; without it Update in
                // UpdateViaDataSet would have no commands for changed rows. The query therefore
                // has to be a single-table select that includes a key column.
                oCommandBuilder = new SQLiteCommandBuilder(oAdatpter);
                oAdatpter.Fill(oDsUpdate);
            }
            catch (Exception Ex)
            {
                oUtils.WriteToFile("Error While Creating Blank DataSet : " + Ex.Message);
            }
        }
        #endregion
        #region Update Table Via Dataset

        /// <summary>
        /// Writes the changes held in oDsUpdate back through the adapter that FillBlankDataSet
        /// built, inside one transaction, and returns true only after the commit.
        /// </summary>
        public bool UpdateViaDataSet()
        {
            bool bSuccess = false;
            try
            {
                if (oDsUpdate == null)
                {
                    return false;
                }

                // A DataSet that never received a table makes Tables[0] throw; that case is caught
                // below and reported as false.
                if (oDsUpdate.Tables[0].Rows.Count == 0)
                {
                    return false;
                }

                oConnection.Open();
                using (SQLiteTransaction DbTrans = oConnection.BeginTransaction())
                {
                    oAdatpter.Update(oDsUpdate.Tables[0]);
                    DbTrans.Commit();
                    // The DataSet is disposed after a successful commit, so a fresh
                    // FillBlankDataSet is needed before the next update.
                    oDsUpdate.Dispose();
                    bSuccess = true;
                }

                oConnection.Close();

            }
            catch (Exception Ex)
            {
                oUtils.WriteToFile("Error While Updating Table : " + Ex.Message);
            }
            return bSuccess;
        }
        #endregion

        #region Select
        /// <summary>
        /// Runs a query and returns a new DataSet, which is also stored in ds. The data adapter
        /// opens and closes a closed connection by itself, so no explicit Open is needed here. On
        /// error the query and exception are logged and the empty or partly filled DataSet is
        /// returned, never null.
        /// </summary>
        public DataSet SelectData(string sSqlQuery)
        {
            this.ds = new DataSet();
            try
            {
                this.ds.Clear();
                SQLiteDataAdapter da = new SQLiteDataAdapter();
                this.comm = new SQLiteCommand(sSqlQuery, this.dbconn);
                SQLiteDataAdapter ada = new SQLiteDataAdapter(this.comm);
                ada.Fill(this.ds);
                this.comm.Dispose();
                return this.ds;
            }
            catch (Exception err)
            {
                oUtils.WriteToFile(string.Format("Could not say \n{0}\n Error :\n{1}", sSqlQuery, err));
                return this.ds;
            }
        }

        /// <summary>
        /// Opens dbconn if it is closed and returns a live reader over it, leaving the connection
        /// open; the caller owns the reader and must dispose it. On failure the error is logged and
        /// null is returned.
        /// </summary>
        public SQLiteDataReader SelectDataReader(string sSqlQuery)
        {
            SQLiteDataReader reader = null;

            try
            {
                this.comm = new SQLiteCommand(sSqlQuery, this.dbconn);

                if (this.dbconn.State == ConnectionState.Closed)
                    this.dbconn.Open();

                reader = this.comm.ExecuteReader();
                return reader;
            }
            catch (Exception err)
            {
                oUtils.WriteToFile(string.Format("Could not say \n{0}\n Error :\n{1}", sSqlQuery, err));
                return reader;
            }
        }

        /// <summary>
        /// Appends sWhere to sSqlQuery and binds one parameter per entry, named "@" plus the field
        /// name, so sWhere must use those placeholders. The three arrays must have the same length;
        /// otherwise an empty DataSet is returned without running anything.
        /// </summary>
        public DataSet SelectData(string sSqlQuery, string sWhere, string[] sFieldName, byte[] byFieldType, string[] sFieldValue)
        {
            ds = new DataSet();
            ds.Clear();

            String s = "";
            try
            {
                if (sFieldName.Length == byFieldType.Length && byFieldType.Length == sFieldValue.Length)
                {
                    s = sSqlQuery + " " + sWhere;

                    this.comm = new SQLiteCommand(s, this.dbconn);

                    // Type codes are matched against DataType: 1 binds the value as text, 2
                    // converts it with Convert.ToInt32 (for example "42" gives 42, while "4.5"
                    // throws and lands in the catch), 3 parses it with Convert.ToDateTime.
                    for (byte i = 0; i < sFieldValue.Length; i++)
                    {
                        if (byFieldType[i] == (byte)DataType.String)
                        {
                            this.comm.Parameters.Add("@" + sFieldName[i], DbType.AnsiStringFixedLength, 4000).Value = System.Convert.ToString(sFieldValue[i]);
                        }
                        else if (byFieldType[i] == (byte)DataType.Number)
                        {
                            this.comm.Parameters.Add("@" + sFieldName[i], DbType.Double).Value = System.Convert.ToInt32(sFieldValue[i]);
                        }
                        else if (byFieldType[i] == (byte)DataType.DateTime)
                        {
                            this.comm.Parameters.Add("@" + sFieldName[i], DbType.Currency).Value = System.Convert.ToDateTime(sFieldValue[i]);
                        }
                    }
                    this.ada = new SQLiteDataAdapter(this.comm);
                    this.ada.Fill(ds);
                    return ds;
                }
                else
                {
                    return ds;
                }
            }
            catch (Exception err)
            {
                oUtils.WriteToFile(string.Format("Could not say \n{0}\n{1}\n Error :\n{2}", sSqlQuery, sWhere, err));
                return ds;
            }
        }

        /// <summary>
        /// Counts values of one column with count(field), which skips NULLs, or all rows when the
        /// field is "*". Table and field are pasted into the SQL text, and there is no try block,
        /// so SQL errors reach the caller.
        /// </summary>
        public uint getCount(string sTableName, string sFieldName)
        {
            ds = new DataSet();
            uint uiTotalRecords = 0;

            new SQLiteDataAdapter(new SQLiteCommand("SELECT count(" + sFieldName + ") as CNT FROM " + sTableName, this.dbconn)).Fill(this.ds);
            if (ds.Tables[0].Rows.Count > 0)
            {
                uiTotalRecords = System.Convert.ToUInt32(ds.Tables[0].Rows[0]["CNT"]);
            }
            ds.Clear();
            return uiTotalRecords;
        }

        /// <summary>
        /// Adds a WHERE clause only when sWhere is not the empty string, then runs the count on a
        /// freshly reopened connection. Errors are not caught here.
        /// </summary>
        public uint getCount(string sTableName, string sFieldName, string sWhere)
        {
            String s = "";
            s = "SELECT count(" + sFieldName + ") as CNT FROM " + sTableName;
            if (sWhere != string.Empty)
            {
                s += " where " + sWhere;
            }
            this.comm = new SQLiteCommand(s, this.dbconn);

            if (this.dbconn.State == ConnectionState.Open)
            {
                this.dbconn.Close();
            }

            this.dbconn.Open();
            uint uiTotalRecords = System.Convert.ToUInt32(this.comm.ExecuteScalar());
            this.dbconn.Close();
            return uiTotalRecords;
        }

        /// <summary>
        /// Binds each extra argument as an unnamed parameter in order, so the command text uses
        /// positional ? placeholders; for example ("select count(*) from t where a=? and b=?", 5,
        /// "x") fills them left to right.
        /// </summary>
        public uint getScalar(string Command, params object[] aValues)
        {
            uint u = 0;
            try
            {
                this.comm = new SQLiteCommand(Command, this.dbconn);
                foreach (object oValue in aValues) this.comm.Parameters.AddWithValue(null, oValue);
                if (this.dbconn.State == ConnectionState.Open)
                {
                    this.dbconn.Close();
                }
                this.dbconn.Open();
                // A NULL result, such as max() over no rows, makes Convert.ToUInt32 throw on
                // DBNull; the catch then returns 0, as it does for a negative or non-numeric
                // value.
                u = System.Convert.ToUInt32(this.comm.ExecuteScalar());
                this.dbconn.Close();
                comm.Dispose();
                return u;
            }
            catch (Exception err)
            {
                oUtils.WriteToFile(string.Format("Error While executing getScalar Query \n{0}\nError :{1}", Command, err.Message));
                if (this.dbconn.State == ConnectionState.Open)
                {
                    this.dbconn.Close();
                }
                return u;
            }
        }

        /// <summary>
        /// Same reopen-run-close sequence as getScalar but without parameters; Convert.ToString
        /// turns a NULL or missing result into an empty string, so an empty string can mean either
        /// no value or an error.
        /// </summary>
        public string getScalarString(string Command)
        {
            string u = string.Empty;
            try
            {
                this.comm = new SQLiteCommand(Command, this.dbconn);
                if (this.dbconn.State == ConnectionState.Open)
                {
                    this.dbconn.Close();
                }
                this.dbconn.Open();
                u = Convert.ToString(this.comm.ExecuteScalar());
                this.dbconn.Close();
                comm.Dispose();
                return u;
            }
            catch (Exception err)
            {
                if (this.dbconn.State == ConnectionState.Open)
                {
                    this.dbconn.Close();
                }

                oUtils.WriteToFile(string.Format("Error While executing getScalar Query \n{0}\nError :{1}", Command, err.Message));
                return u;
            }
        }

        /// <summary>
        /// Returns max(field) of the table; an empty table yields NULL, which fails the conversion
        /// and is reported as 0 through the catch, so 0 does not tell an empty table from a real
        /// error.
        /// </summary>
        public uint getMax(string sTableName, string sFieldName)
        {
            uint u = 0;
            try
            {
                string q = "SELECT max(" + sFieldName + ") as MAX FROM " + sTableName;
                this.comm = new SQLiteCommand(q, this.dbconn);
                if (this.dbconn.State == ConnectionState.Open)
                {
                    this.dbconn.Close();
                }
                this.dbconn.Open();
                u = System.Convert.ToUInt32(this.comm.ExecuteScalar());
                this.dbconn.Close();
                return u;
            }
            catch (Exception err)
            {
                if (this.dbconn.State == ConnectionState.Open)
                {
                    this.dbconn.Close();
                }

                oUtils.WriteToFile(string.Format("Error While executing getMax(1) Query \n{0}\nError :{1}", sTableName, err.Message));
                return u;
            }
        }

        /// <summary>
        /// Like the two-argument getMax with an optional WHERE clause added when sWhere is not
        /// empty, but without a try block, so a NULL maximum or SQL error throws to the caller.
        /// </summary>
        public uint getMax(string sTableName, string sFieldName, string sWhere)
        {
            string s = "SELECT max(" + sFieldName + ") as MAX FROM " + sTableName;
            if (sWhere != "")
            {
                s = s + " where " + sWhere;
            }
            this.comm = new SQLiteCommand(s, this.dbconn);
            if (this.dbconn.State == ConnectionState.Open)
            {
                this.dbconn.Close();
            }
            this.dbconn.Open();
            uint u = System.Convert.ToUInt32(this.comm.ExecuteScalar());
            this.dbconn.Close();
            return u;
        }

        /// <summary>
        /// Returns the column maximum raised to at least uiMinId, or 200000 when the table has no
        /// non-NULL value. With the default floor of 100000: a maximum of 5 gives 100000, a maximum
        /// of 150000 gives 150000, and an empty table gives 200000.
        /// </summary>
        public uint getSpywareMax(string sTableName, string sFieldName)
        {
            this.ds = new DataSet();
            string s;
            uint uiSpywareID = 0;
            s = "SELECT max(" + sFieldName + ") as MAX FROM " + sTableName;
            this.comm = new SQLiteCommand(s, this.dbconn);
            this.ada = new SQLiteDataAdapter(comm);
            this.ada.Fill(this.ds);
            if (ds.Tables[0].Rows[0]["MAX"] != System.DBNull.Value)
            {
                uiSpywareID = System.Convert.ToUInt32(ds.Tables[0].Rows[0]["Max"]);
                if (uiSpywareID < this.uiMinId)
                {
                    uiSpywareID = this.uiMinId;
                }
            }
            else
            {
                uiSpywareID = 200000;
            }
            ds.Clear();
            return uiSpywareID;
        }
        #endregion

        #region Insert
        public uint insertData(string sTableName, string[] sFieldName,
            byte[] sFieldType, string[] sFieldValue)
        {
            try
            {

                String s = "";
                String b = "";
                String sFields = "";

                // Every name except the last gets a trailing comma, so for {Name, Size} the lists
                // become "Name,Size" and "@Name,@Size".
                for (int i = 0; i < sFieldValue.Length; i++)
                {
                    if (i != (sFieldValue.Length - 1))
                    {
                        sFields = sFields + System.Convert.ToString(sFieldName[i]) + ",";
                        b = b + "@" + System.Convert.ToString(sFieldName[i]) + ",";
                    }
                    else
                    {
                        sFields = sFields + System.Convert.ToString(sFieldName[i]);
                        b = b + "@" + System.Convert.ToString(sFieldName[i]);
                    }

                }

                if (b != "" && b != null && sTableName != "")
                {
                    s = "insert into " + sTableName + " (" + sFields + ") values (" + b + ")";
                    this.comm = this.dbconn.CreateCommand();
                    this.comm.CommandText = s;
                    for (byte i = 0; i < sFieldValue.Length; i++)
                    {
                        // The type byte is compared through its string form, so a code of 1
                        // matches "1"; the effect is the same as comparing the numbers.
                        if (System.Convert.ToString(sFieldType[i]) == ((byte)DataType.String).ToString())
                        {
                            this.comm.Parameters.Add("@" + System.Convert.ToString(sFieldName[i]), DbType.AnsiStringFixedLength, 5000).Value = System.Convert.ToString(sFieldValue[i]);
                        }
                        else if (System.Convert.ToString(sFieldType[i]) == ((byte)DataType.Number).ToString())
                        {
                            // Numeric fields accept "true" and "false" in any case as 1 and 0, an
                            // empty string as NULL, and anything else through Convert.ToInt32; a
                            // non-integer text throws and the catch returns 0.
                            if (sFieldValue[i].ToString() != string.Empty)
                            {
                                if (sFieldValue[i].ToString().ToLower() == "true")
                                {
                                    this.comm.Parameters.Add("@" + System.Convert.ToString(sFieldName[i]), DbType.Double).Value = 1;
                                }
                                else if (sFieldValue[i].ToString().ToLower() == "false")
                                {
                                    this.comm.Parameters.Add("@" + System.Convert.ToString(sFieldName[i]), DbType.Double).Value = 0;
                                }
                                else
                                {
                                    this.comm.Parameters.Add("@" + System.Convert.ToString(sFieldName[i]), DbType.Double).Value = System.Convert.ToInt32(sFieldValue[i]);
                                }
                            }
                            else
                            {
                                this.comm.Parameters.Add("@" + System.Convert.ToString(sFieldName[i]), DbType.Double).Value = System.DBNull.Value;
                            }
                        }
                        else if (System.Convert.ToString(sFieldType[i]) == ((byte)DataType.DateTime).ToString())
                        {
                            this.comm.Parameters.Add("@" + System.Convert.ToString(sFieldName[i]), DbType.Currency).Value = System.Convert.ToDateTime(sFieldValue[i]);
                        }

                    }
                    if (this.dbconn.State == ConnectionState.Open)
                    {
                        this.dbconn.Close();
                    }
                    this.dbconn.Open();
                    uint rowsAffected = (uint)this.comm.ExecuteNonQuery();
                    this.dbconn.Close();
                    comm.Dispose();
                    return (rowsAffected);
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception err)
            {
                // The full exception, not only its message, is logged here, and the connection and
                // command are released before returning 0.
                oUtils.WriteToFile(string.Format("Error Occured while Inserting from table : {0} \n {1}", sTableName, err.ToString()));

                this.dbconn.Close();

                if (this.comm != null)
                {
                    this.comm.Dispose();
                }
                return 0;
            }
        }
        #endregion

        #region doesTableExist
        /// <summary>
        /// Returns true when sqlite_master lists a table with exactly this name. When the
        /// connection string names a data source file that does not exist, false is returned before
        /// any connection is opened.
        /// </summary>
        public bool doesTableExist(string tableName)
        {
            bool found = false;

            try
            {
                // If the sqlite database exists on disk ...
                string databaseFile = this.dbconn.ConnectionString;
                if (databaseFile.ToLower().IndexOf("data source") != -1)
                {
                    // DbConnectionStringBuilder parses the key case-insensitively, so "Data
                    // Source=..." is found here under "data source".
                    databaseFile = Convert.ToString(new DbConnectionStringBuilder { ConnectionString = databaseFile }["data source"]);

                    if (File.Exists(databaseFile) == false)
                    {
                        return false;
                    }
                }

                using (SQLiteCommand sqlCommand = new SQLiteCommand(dbconn))
                {
                    if (dbconn.State == ConnectionState.Open)
                        dbconn.Close();

                    dbconn.Open();

                    sqlCommand.CommandText =
                       "SELECT * FROM sqlite_master WHERE type ='table' AND name = @name";
                    // The table name is bound as a parameter rather than pasted into the SQL, so
                    // quotes in it do not change the query.
                    sqlCommand.Parameters.AddWithValue("@name", tableName);

                    SQLiteDataReader sqlReader = sqlCommand.ExecuteReader();

                    if (sqlReader.HasRows)
                    {
                        found = true;
                    }
                    else
                    {
                        found = false;
                    }
                    sqlReader.Dispose();
                    dbconn.Close();
                    sqlCommand.Dispose();
                }
            }
            catch (Exception err)
            {
                oUtils.WriteToFile(string.Format("Could not exec Table Exists {0}\nError :{1}", tableName, err.Message));
                found = false;
            }
            return found;
        }
        #endregion

        #region Update
        public uint updateData(string sTableName, string[] aFieldNames,
            byte[] aFieldTypes, string[] aFieldValues, string sWhere,
            string[] aWhereFieldNames, byte[] aWhereFieldTypes,
            string[] aWhereFieldValues)
        {
            string query = "";
            string f = "";

            // Each SET entry pairs a column with a placeholder of the same name, for example
            // {Name, Size} gives "Name=@Name,Size=@Size".
            for (byte i = 0; i < aFieldValues.Length; i++)
            {
                if (i != (aFieldValues.Length - 1))
                {
                    f = f + aFieldNames[i] + "=@" + aFieldNames[i] + ",";
                }
                else
                {
                    f = f + aFieldNames[i] + "=@" + aFieldNames[i];
                }
            }

            query = "UPDATE " + sTableName + " SET " + f + " WHERE " + sWhere;

            this.comm = this.dbconn.CreateCommand();
            this.comm.CommandText = query;

            for (byte i = 0; i < aFieldValues.Length; i++)
            {
                if (aFieldTypes[i] == (byte)DataType.String)
                {
                    this.comm.Parameters.Add("@" + aFieldNames[i], DbType.AnsiStringFixedLength).Value = System.Convert.ToString(aFieldValues[i]);
                }
                else if (aFieldTypes[i] == (byte)DataType.Number)
                {
                    // Same boolean mapping as insertData: "true" gives 1, "false" gives 0, other
                    // text goes through Convert.ToInt32; unlike insertData an empty string is not
                    // turned into NULL here and makes the conversion throw.
                    if (aFieldValues[i].ToString().ToLower() == "true")
                    {
                        this.comm.Parameters.Add("@" + System.Convert.ToString(aFieldNames[i]), DbType.Double).Value = 1;
                    }
                    else if (aFieldValues[i].ToString().ToLower() == "false")
                    {
                        this.comm.Parameters.Add("@" + System.Convert.ToString(aFieldNames[i]), DbType.Double).Value = 0;
                    }
                    else
                        this.comm.Parameters.Add("@" + System.Convert.ToString(aFieldNames[i]), DbType.Double).Value = System.Convert.ToInt32(aFieldValues[i]);
                }
                else if (aFieldTypes[i] == (byte)DataType.DateTime)
                {
                    this.comm.Parameters.Add("@" + aFieldNames[i], DbType.Currency).Value = System.Convert.ToDateTime(aFieldValues[i]);
                }
            }

            // WHERE values are bound as the raw strings without the Convert calls used above,
            // leaving SQLite to compare them against the column values.
            for (byte i = 0; i < aWhereFieldValues.Length; i++)
            {
                if (aWhereFieldTypes[i] == (byte)DataType.String)
                {
                    this.comm.Parameters.Add("@" + aWhereFieldNames[i], DbType.AnsiStringFixedLength).Value = aWhereFieldValues[i];
                }
                else if (aWhereFieldTypes[i] == (byte)DataType.Number)
                {
                    this.comm.Parameters.Add("@" + aWhereFieldNames[i], DbType.Double).Value = aWhereFieldValues[i];
                }
                else if (aWhereFieldTypes[i] == (byte)DataType.DateTime)
                {
                    this.comm.Parameters.Add("@" + aWhereFieldNames[i], DbType.Currency).Value = aWhereFieldValues[i];
                }
            }
            // The table name is checked only after the command has been built; an empty name
            // returns 0 without executing.
            if (sTableName != "")
            {
                if (this.dbconn.State != ConnectionState.Closed)
                {
                    this.dbconn.Close();
                }
                this.dbconn.Open();
                uint rowsAffected = (uint)this.comm.ExecuteNonQuery();
                this.dbconn.Close();
                return (rowsAffected);
            }
            else
            {
                return 0;
            }
        }
        #endregion

        #region Delete

        /// <summary>
        /// Deletes with "DELETE FROM T WHERE " plus sWhere verbatim, binding each value by type
        /// code under the name "@" plus the field name, and returns the affected row count.
        /// Conversion and SQL errors are not caught.
        /// </summary>
        public uint deleteData(string sTableName, string sWhere,
            string[] aFieldNames, byte[] aFieldTypes, string[] aFieldValues)
        {
            string query = "";

            query = "DELETE FROM " + sTableName + " WHERE " + sWhere;

            this.comm = this.dbconn.CreateCommand();
            this.comm.CommandText = query;

            for (byte i = 0; i < aFieldValues.Length; i++)
            {
                if (aFieldTypes[i] == (byte)DataType.String)
                {
                    this.comm.Parameters.Add("@" + System.Convert.ToString(aFieldNames[i]), DbType.AnsiStringFixedLength, 4000).Value = System.Convert.ToString(aFieldValues[i]);
                }
                else if (aFieldTypes[i] == (byte)DataType.Number)
                {
                    this.comm.Parameters.Add("@" + System.Convert.ToString(aFieldNames[i]), DbType.Double).Value = System.Convert.ToInt32(aFieldValues[i]);
                }
                else if (aFieldTypes[i] == (byte)DataType.DateTime)
                {
                    this.comm.Parameters.Add("@" + System.Convert.ToString(aFieldNames[i]), DbType.Currency).Value = System.Convert.ToDateTime(aFieldValues[i]);
                }
            }

            if (sTableName != "")
            {
                if (this.dbconn.State != ConnectionState.Closed)
                {
                    this.dbconn.Close();
                }
                this.dbconn.Open();
                uint rowsAffected = (uint)this.comm.ExecuteNonQuery();
                this.dbconn.Close();
                return (rowsAffected);
            }
            else
            {
                return 0;
            }
        }

        #endregion

        #region IsFieldExists
        /// <summary>
        /// Loads every row of the table into a DataTable just to read its column set, then checks
        /// whether sFieldName is among the columns. Any failure, such as a missing table, returns
        /// false.
        /// </summary>
        public bool IsFieldExists(string sTableName, string sFieldName)
        {
            System.Data.CommandType oldCommandType;
            bool bfound = false;
            // The command type is saved from the shared comm so it can be restored at the end;
            // this line runs outside the try block.
            oldCommandType = this.comm.CommandType;

            try
            {
                if (this.dbconn.State != ConnectionState.Closed)
                {
                    this.dbconn.Close();
                }
                this.dbconn.Open();
                
                SQLiteDataAdapter oAdapter = new SQLiteDataAdapter("Select * from " + sTableName, this.dbconn);
                DataTable dt = new DataTable();
                
                oAdapter.Fill(dt);
                oAdapter.Dispose();
               if (dt != null && dt.Columns != null && dt.Columns.Contains(sFieldName))
                {
                    bfound = true;
                }
               dt.Dispose();
               dt = null;
            }
            catch (Exception)
            {
                return false;
            }
            this.comm.CommandType = oldCommandType;
            return bfound;
        }
#endregion

        /// <summary>
        /// Runs an arbitrary statement with positional ? parameters bound in argument order, as
        /// getScalar does, and returns the affected row count; an empty query returns 0. Errors are
        /// not caught.
        /// </summary>
        public uint deleteData(string sQuery, params object[] aValues)
        {
            if (sQuery != "")
            {
                this.comm = this.dbconn.CreateCommand();
                this.comm.CommandText = sQuery;
                foreach (object oValue in aValues) this.comm.Parameters.AddWithValue(null, oValue);

                if (this.dbconn.State != ConnectionState.Closed)
                {
                    this.dbconn.Close();
                }
                this.dbconn.Open();
                uint rowsAffected = (uint)this.comm.ExecuteNonQuery();
                this.dbconn.Close();
                comm.Dispose();

                return (rowsAffected);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// SQLite's 'now' is UTC and time() returns only HH:MM:SS, so Convert.ToDateTime gives
        /// today's local date combined with that UTC clock time, for example "14:03:22" becomes
        /// today at 14:03:22.
        /// </summary>
        public DateTime getDateTime()
        {
            this.ds = this.SelectData(@"SELECT time(datetime('now')) Time");
            return System.Convert.ToDateTime(this.ds.Tables[0].Rows[0]["Time"]);
        }
        /// <summary>
        /// The byte is written into the SQL as a date() modifier, and the result column is read
        /// back by the same expression text, because SQLite names an unaliased column after its
        /// expression. A SQLiteException falls back to the local DateTime.Now.
        /// </summary>
        public DateTime getDateTime(byte byDateFormat)
        {
            try
            {
                this.ds = this.SelectData(@"SELECT date(datetime('now'),'" + byDateFormat + "')");
                return System.Convert.ToDateTime(this.ds.Tables[0].Rows[0]["date(datetime('now'),'" + byDateFormat + "')"]);
            } 
            catch(SQLiteException)
            {
                return DateTime.Now;
            }
        }


    }
}
