/*
 * Wraps one SQLite database file in a cData object that owns a single connection and a single
 * command, and every query method reuses that command by changing its text, parameters or type for
 * a while. Callers set DatabasePath and DatabaseName, call CreateDatabase to make the folder and
 * file, then OpenDatabase to leave the connection open; IsTableExists, IsFieldExists and
 * CreateTable need that open connection. cTableField and cTableFieldList describe columns that
 * CreateTable joins into a CREATE TABLE statement. Failures come back as false rather than as
 * exceptions, and CloseDatabase or Dispose releases and nulls the objects so a later OpenDatabase
 * builds new ones.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SQLite;
using System.IO;

namespace BrowserCleaner
{
    #region Table Fields Info Classes

    /// <summary>
    /// One column definition, used only as text: CreateTable joins Name, Type and Constraint with
    /// spaces, so Name "nID", Type "INTEGER" and Constraint "PRIMARY KEY" become "nID INTEGER
    /// PRIMARY KEY", and a null Constraint adds nothing.
    /// </summary>
    public class cTableField
    {
        private string m_Name;
        private string m_Type;
        private string m_Constraint;

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public string Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public string Constraint
        {
            get { return m_Constraint; }
            set { m_Constraint = value; }
        }
    }

    /// <summary>
    /// Ordered column list whose order becomes the column order of the created table.
    /// </summary>
    public class cTableFieldList : IDisposable
    {
        public List<cTableField> FieldList;

        public cTableFieldList()
        {
            FieldList = new List<cTableField>();
        }

        #region Dispose
        //Implement IDisposable.
        public void Dispose()
        {
            // The null check makes a second Dispose do nothing; after disposal FieldList is null,
            // so passing this list to CreateTable fails inside its try and returns false.
            if (FieldList != null)
            {
                FieldList.Clear();
                FieldList = null;
            }
        }
        #endregion
    }

    #endregion

    public class cData : IDisposable
    {
        #region Variable Declarations
        /// <summary>
        /// The one connection behind all database methods; CreateDatabase's failure path and
        /// CloseDatabase set it to null, and the two-path OpenDatabase overloads rebuild it.
        /// </summary>
        private SQLiteConnection m_oSQLiteConnection;
        /// <summary>
        /// Shared command bound to the connection it was created from; IsTableExists, IsFieldExists
        /// and CreateTable all overwrite its CommandText.
        /// </summary>
        private SQLiteCommand m_oSQLitecommand;

        /// <summary>
        /// These c-prefixed defaults are read only by the constructor, which copies them into the
        /// m_ fields.
        /// </summary>
        private string cDefaultConnectionString;
        private string cDefaultDatabaseName;
        private string cDefaultDatabasePath; 
        private string cDatabaseUserName;
        private string cDatabasePassword;
        /// <summary>
        /// The transaction, adapter and command builder are never created here; they arrive only
        /// through the property setters, and this class disposes them.
        /// </summary>
        private SQLiteTransaction m_SQLiteTransaction;
        private SQLiteCommandBuilder m_oSQLiteCommandBuilder;
        private SQLiteDataAdapter m_oSQLiteDataAdapter;

        private string m_ConnectionString;
        private string m_UserName;
        private string m_Password;
        private string m_DatabaseName;
        private string m_DatabasePath;
        #endregion

        #region Initialize Connection
        /// <summary>
        /// Changes only the defaults; the m_ fields keep whatever was copied earlier, so calling
        /// this after construction has no effect on connections.
        /// </summary>
        public void InitializeConnection()
        {
            cDefaultConnectionString = ";Read Only=False;";
            cDefaultDatabaseName = string.Empty;
            cDefaultDatabasePath = string.Empty;
            cDatabaseUserName = string.Empty;
            cDatabasePassword = string.Empty;
        }
        #endregion

        #region Properties

        public string ConnectionString
        {
            get { return m_ConnectionString; }
            set { m_ConnectionString = value; }
        }

        public string UserName
        {
            get { return m_UserName; }
            set { m_UserName = value; }
        }

        public string Password
        {
            get { return m_Password; }
            set { m_Password = value; }
        }

        public string DatabasePath
        {
            get { return m_DatabasePath; }
            set 
            {
                m_DatabasePath = value;

                // Appends a trailing backslash, e.g. "C:\Data" becomes "C:\Data\"; a null or empty
                // path is stored unchanged.
                if (!String.IsNullOrEmpty(m_DatabasePath) && m_DatabasePath[m_DatabasePath.Length - 1].ToString() != "\\")
                {
                    m_DatabasePath += "\\";
                }
            }
        }

        public string DatabaseName
        {
            get { return m_DatabaseName; }
            set { m_DatabaseName = value; }
        }
        #endregion

        #region Constructors
        public cData()
        {
            cDefaultConnectionString = string.Empty;
            cDefaultDatabaseName = string.Empty;
            cDefaultDatabasePath = string.Empty;
            cDatabaseUserName = string.Empty;
            cDatabasePassword = string.Empty;

            try
            {
                // Must run before the copies below, otherwise m_ConnectionString would get the
                // empty default instead of ";Read Only=False;".
                InitializeConnection();

                m_ConnectionString = cDefaultConnectionString;
                m_DatabaseName = cDefaultDatabaseName;
                m_DatabasePath = cDefaultDatabasePath;
                m_UserName = cDatabaseUserName;
                m_Password = cDatabasePassword;

                // The connection starts without a connection string; the Create and Open methods
                // set it later. Any exception here is swallowed, leaving the connection or command
                // null.
                m_oSQLiteConnection = new SQLiteConnection();
                m_oSQLitecommand = m_oSQLiteConnection.CreateCommand();
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// Replacing the connection through this setter does not rebind m_oSQLitecommand, which
        /// stays attached to the connection it was created from.
        /// </summary>
        public SQLiteConnection oSQLiteConnection
        {
            get
            {
                return this.m_oSQLiteConnection;
            }
            set
            {
                this.m_oSQLiteConnection = value;
            }
        }

        /// <summary>
        /// Only Dispose releases the transaction; CloseDatabase leaves it untouched.
        /// </summary>
        public SQLiteTransaction oSQLiteTransaction
        {
            get
            {
                return this.m_SQLiteTransaction;
            }
            set
            {
                this.m_SQLiteTransaction = value;
            }
        }

        public SQLiteDataAdapter oSQLiteDataAdapter
        {
            get
            {
                return this.m_oSQLiteDataAdapter;
            }
            set
            {
                this.m_oSQLiteDataAdapter = value;
            }
        }

        public SQLiteCommandBuilder oSQLiteCommandBuilder
        {
            get
            {
                return this.m_oSQLiteCommandBuilder;
            }
            set
            {
                this.m_oSQLiteCommandBuilder = value;
            }
        }

        public SQLiteCommand oSQLitecommand
        {
            get
            {
                return this.m_oSQLitecommand;
            }
            set
            {
                m_oSQLitecommand = value;
            }
        }

        #region Check Table
        /// <summary>
        /// Looks the name up in sqlite_master through a parameter and returns true only when the
        /// returned name equals sTableName exactly; a closed connection or any error yields false.
        /// The command's previous CommandText is saved first and restored at the end.
        /// </summary>
        public bool IsTableExists(string sTableName)
        {
            bool bRetVal = false;

            string sCommandText = m_oSQLitecommand.CommandText;
            SQLiteParameter oTableNameParam = new SQLiteParameter("@sTableName", sTableName);

            try
            {
                m_oSQLitecommand.CommandText = "SELECT name FROM sqlite_master WHERE type='table' and name = @sTableName;";
                m_oSQLitecommand.Parameters.Add(oTableNameParam);
                object oObject = m_oSQLitecommand.ExecuteScalar();

                if (oObject != null && oObject.ToString() == sTableName)
                {
                    bRetVal = true;
                }
            }
            catch (Exception)
            {
                bRetVal = false;
            }

            // Runs outside the try so the parameter is removed after a failure as well, keeping
            // the shared command free of a stale @sTableName.
            if (m_oSQLitecommand.Parameters.Contains(oTableNameParam))
            {
                m_oSQLitecommand.Parameters.Remove(oTableNameParam);
            }

            m_oSQLitecommand.CommandText = sCommandText;

            return bRetVal;
        }
        #endregion

        #region Check Field In Table
        /// <summary>
        /// Runs "select * from &lt;table&gt;" through FillSchema, which reads column metadata
        /// without loading rows, then checks the column names. A missing table throws and gives
        /// false.
        /// </summary>
        public bool IsFieldExists(string sTableName, string sFieldName)
        {
            bool bRetVal = false;

            CommandType commandType = m_oSQLitecommand.CommandType;

            try
            {
                m_oSQLitecommand.CommandText = "select * from " + sTableName;
                // Only CommandType is restored afterwards; CommandText is left holding this select
                // statement.
                m_oSQLitecommand.CommandType = CommandType.Text;

                SQLiteDataAdapter dataAdapter = new SQLiteDataAdapter(m_oSQLitecommand);
                DataTable schemaTable = new DataTable();
                dataAdapter.FillSchema(schemaTable, SchemaType.Source);
                dataAdapter.Dispose();

                if (schemaTable != null && schemaTable.Columns != null)
                {
                    if (schemaTable.Columns.Contains(sFieldName))
                    {
                        bRetVal = true;
                    }                    
                }

                schemaTable.Dispose();
                schemaTable = null;
            }
            catch (Exception)
            {

            }

            m_oSQLitecommand.CommandType = commandType;

            return bRetVal;
        }
        #endregion

        #region Check Database
        /// <summary>
        /// To check whether the database file exists.
        /// </summary>
        /// <returns>True if the database file exists.</returns>
        public bool IsDatabaseExists()
        {
            bool result = true;
            try
            {
                // With DatabasePath "C:\Data\" and DatabaseName "bc.db" this yields
                // "C:\Data\bc.db".
                string dataSource = Path.Combine(m_DatabasePath, m_DatabaseName);
                result = IsDatabaseExists(dataSource);
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// To check whether the database file exists.
        /// </summary>
        /// <param name="sDatabaseFilePathName">Full path of the database file.</param>
        /// <returns>True if the database file exists.</returns>
        public bool IsDatabaseExists(string sDatabaseFilePathName)
        {
            bool result = true;
            try
            {
                // File.Exists is false for a directory, a null path or a path it cannot access, so
                // all of these report that no database exists.
                if (File.Exists(sDatabaseFilePathName))
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }
        #endregion

        #region Create Database
        /// <summary>
        /// To create the database.
        /// </summary>
        /// <returns>True if successfull.</returns>
        public bool CreateDatabase()
        {
            bool result = true;
            try
            {
                string dataSource = Path.Combine(m_DatabasePath, m_DatabaseName);
                // Uses the stored UserName and Password, so set them before calling if the file
                // needs them.
                result = CreateDatabase(dataSource, m_UserName, m_Password);
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }
        
        /// <summary>
        /// To create the database.
        /// </summary>
        /// <param name="sDataSource">Detail of the database.</param>
        /// <param name="sUserName">The user to access the database.</param>
        /// <param name="sPassword">The password of the user.</param>
        /// <returns>True if successfull.</returns>
        public bool CreateDatabase(string sDataSource, string sUserName, string sPassword)
        {
            bool result = true;
            try
            {
                // With the default suffix this gives e.g. "Data Source=C:\Data\bc.db;Read
                // Only=False;", to which User ID and Password are appended when present.
                string sConnectionString = "Data Source=" + sDataSource + m_ConnectionString;
                
                // Create Directory if not available
                string sDir = Path.GetDirectoryName(sDataSource);
                // The folder is created first because opening a file in a missing folder fails.
                if (!String.IsNullOrEmpty(sDir) && !Directory.Exists(sDir))
                {
                    Directory.CreateDirectory(sDir);
                }

                if (!String.IsNullOrEmpty(sUserName))
                {
                    sConnectionString += "User ID=" + sUserName + ";";
                }

                if (!String.IsNullOrEmpty(sPassword))
                {
                    sConnectionString += "Password=" + sPassword;
                }

                m_oSQLiteConnection.ConnectionString = sConnectionString;
                // Opening creates the file when it does not exist; the connection is closed again
                // right away but stays non-null, ready for OpenDatabase.
                m_oSQLiteConnection.Open();
                m_oSQLiteConnection.Close();
            }
            catch (Exception)
            {
                result = false;

                // On failure the connection is disposed and nulled; until OpenDatabase rebuilds
                // it, a repeat CreateDatabase throws on the null connection and returns false.
                if (m_oSQLiteConnection != null)
                {
                    m_oSQLiteConnection.Dispose();
                }
                m_oSQLiteConnection = null;
            }
            return result;
        }
        #endregion

        #region Open Database
        /// <summary>
        /// To open the database.
        /// </summary>
        /// <returns>True if successfull.</returns>
        public bool OpenDatabase()
        {
            bool result = true;
            try
            {
                string dataSource = Path.Combine(m_DatabasePath, m_DatabaseName);
                result = OpenDatabase(dataSource, m_UserName, m_Password);
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// To open the database.
        /// </summary>
        /// <param name="sDataSource">Detail of the database.</param>
        /// <param name="sUserName">The user to access the database.</param>
        /// <param name="sPassword">The password of the user.</param>
        /// <returns>True if successfull.</returns>
        public bool OpenDatabase(string sDataSource, string sUserName, string sPassword)
        {
            bool result = true;
            try
            {
                // Builds the same string as CreateDatabase but does not create any folder, so the
                // target folder must already exist.
                string sConnectionString = "Data Source=" + sDataSource + m_ConnectionString;

                if (!String.IsNullOrEmpty(sUserName))
                {
                    sConnectionString += "User ID=" + sUserName + ";";
                }

                if (!String.IsNullOrEmpty(sPassword))
                {
                    sConnectionString += "Password=" + sPassword;
                }

                // Runs after CreateDatabase failed or CloseDatabase nulled the fields; it rebuilds
                // the connection and the shared command together so both refer to the same
                // connection.
                if (m_oSQLiteConnection == null)
                {
                    m_oSQLiteConnection = new SQLiteConnection();
                    m_oSQLitecommand = m_oSQLiteConnection.CreateCommand();
                }

                m_oSQLiteConnection.ConnectionString = sConnectionString;
                // The connection is left open on success, which the table methods need; on failure
                // it is neither disposed nor nulled.
                m_oSQLiteConnection.Open();
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// To open the database.
        /// </summary>
        /// <param name="v_oSQLiteConnection">The connection to open.</param>
        /// <param name="sDataSource">Detail of the database.</param>
        /// <param name="sUserName">The user to access the database.</param>
        /// <param name="sPassword">The password of the user.</param>
        /// <returns>True if successfull.</returns>
        public bool OpenDatabase(ref SQLiteConnection v_oSQLiteConnection, string sDataSource, string sUserName, string sPassword)
        {
            bool result = true;
            try
            {
                string sConnectionString = "Data Source=" + sDataSource + m_ConnectionString;

                // When the caller passes null, a new connection is created and the shared
                // m_oSQLitecommand is pointed at it, so later table checks run on that connection
                // even though m_oSQLiteConnection itself is unchanged.
                if (v_oSQLiteConnection == null)
                {
                    v_oSQLiteConnection = new SQLiteConnection();
                    m_oSQLitecommand = v_oSQLiteConnection.CreateCommand();
                }

                if (!String.IsNullOrEmpty(sUserName))
                {
                    sConnectionString += "User ID=" + sUserName;
                }

                if (!String.IsNullOrEmpty(sPassword))
                {
                    sConnectionString += "Password=" + sPassword;
                }

                v_oSQLiteConnection.ConnectionString = sConnectionString;
                v_oSQLiteConnection.Open();
            }
            catch (Exception)
            {
                result = false;

                // On failure the caller's variable is disposed and set to null through the ref
                // parameter.
                v_oSQLiteConnection.Dispose();
                v_oSQLiteConnection = null;
            }
            return result;
        }
        #endregion

        #region Close Database
        /// <summary>
        /// To close the database.
        /// </summary>
        /// <returns>True if successfull.</returns>
        public bool CloseDatabase()
        {
            bool result = true;
            try
            {
                // The command is disposed before the connection is closed; if any step throws, the
                // rest are skipped and false is returned.
                m_oSQLitecommand.Dispose();
                m_oSQLiteConnection.Close();
                m_oSQLiteConnection.Dispose();

                if (m_oSQLiteDataAdapter != null)
                {
                    m_oSQLiteDataAdapter.Dispose();
                }
                 
                if (m_oSQLiteCommandBuilder != null)
                {
                    m_oSQLiteCommandBuilder.Dispose();
                }
            }
            catch (Exception)
            {
                result = false;
            }
            finally
            {
                // All four are nulled even after a failure, so a second CloseDatabase throws on
                // the null command and returns false, and the next OpenDatabase rebuilds
                // connection and command.
                m_oSQLitecommand = null;
                m_oSQLiteConnection = null;
                m_oSQLiteDataAdapter = null;
                m_oSQLiteCommandBuilder = null;
            }


            return result;
        }
        #endregion

        #region Destructor
        /// <summary>
        /// Runs only when Dispose was never called, and releases nothing itself.
        /// </summary>
        ~cData()
        {
            Dispose(false);
        }
        #endregion

        #region Create Table

        public bool CreateTable(string sTableName, cTableFieldList oTableFieldList)
        {
            bool bRetVal = true;
            try
            {
                // Two fields, e.g. "nID INTEGER PRIMARY KEY" and "sName TEXT" with an empty
                // constraint, build "CREATE TABLE IF NOT EXISTS Items (nID INTEGER PRIMARY
                // KEY,sName TEXT ,", and the steps below make it end with "sName TEXT )".
                string sCommandText = "CREATE TABLE IF NOT EXISTS " + sTableName + " (";

                foreach (cTableField oTableField in oTableFieldList.FieldList)
                {
                    sCommandText += oTableField.Name + " " + oTableField.Type + " " + oTableField.Constraint + ",";
                }

                // Removes the comma after the last column; with an empty field list there is none,
                // the statement ends in "()" and SQLite rejects it, so false is returned.
                sCommandText = sCommandText.TrimEnd(',');

                sCommandText += ")";

                oSQLitecommand.CommandText = sCommandText;
                // An existing table is left as it is and still gives true, even when its columns
                // differ from the list.
                oSQLitecommand.ExecuteNonQuery();
            }
            catch (Exception)
            {
                bRetVal = false;
            }

            return bRetVal;
        } 
        #endregion
        
        #region Dispose()
        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization keeps the finalizer from running once everything has been
            // released here.
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Dispose(bool) Implementation
        // Do not make this method virtual.
        // Derived classes should not be able to override this method. 
        private void Dispose(bool bDisposing)
        {
            // From the finalizer the SQLite objects may be finalized already, and closing one
            // then throws on the finalizer thread; they release themselves.
            if (!bDisposing)
                return;

            // Same order as CloseDatabase, command before connection, and each field is nulled so
            // a repeated Dispose skips it.
            if (m_oSQLitecommand != null)
            {
                m_oSQLitecommand.Dispose();
                m_oSQLitecommand = null;
            }

            if (m_oSQLiteConnection != null)
            {
                m_oSQLiteConnection.Close();
                m_oSQLiteConnection.Dispose();
                m_oSQLiteConnection = null;
            }

            if (m_oSQLiteDataAdapter != null)
            {
                m_oSQLiteDataAdapter.Dispose();
                m_oSQLiteDataAdapter = null;
            }

            if (m_oSQLiteCommandBuilder != null)
            {
                m_oSQLiteCommandBuilder.Dispose();
                m_oSQLiteCommandBuilder = null;
            }

            // The transaction is released only here, after the connection has been closed.
            if (m_SQLiteTransaction != null)
            {
                m_SQLiteTransaction.Dispose();
                m_SQLiteTransaction = null;
            }
        }
        #endregion
    }
}
