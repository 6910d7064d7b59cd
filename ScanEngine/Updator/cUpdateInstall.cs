using ScanEngine.Core;
using ScanEngine.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace ScanEngine.Updator
{
    /// <summary>
    /// This power move all /select/delete/and test using SQlite functions
    /// </summary>
    public class cUpdateInstall
    {
        #region Constructor
        public cUpdateInstall()
        {
            // These default instances stand until InitialzeConnection replaces both with real data
            // sources.
            oSQliteFunctionComplete = new cSQliteFunction();
            oSQliteFunction = new cSQliteFunction();
            oUtils = new Utils.CUtils();
        }
        #endregion

        #region Public Methods

        #region Global Functions

        /// <summary>
        /// Loading Safe list of crc type to ram from given path
        /// </summary>
        /// <param name="sTable">table name of given type</param>
        /// <param name="oSafeCollection">safe list collection dictionay with int as id of type</param>
        public void LoadSafeTableDataCRC(cEnums.eDbType sTable, ref Dictionary<int, List<ulong>> oSafeCollection)
        {
            try
            {
                // Duplicate DataType keys throw on Add and are logged and skipped, so the first
                // row for a type wins.
                if (oSafeCollection == null)
                    oSafeCollection = new Dictionary<int, List<ulong>>();

                int DataRowsCount = 0;
                // This loads from the complete database, not the daily update.
                oSQliteFunctionComplete.ds = oSQliteFunctionComplete.SelectData("Select * from " + sTable);
                DataRowsCount = oSQliteFunctionComplete.ds.Tables[0].Rows.Count;

                for (int iDataRow = 0; iDataRow < DataRowsCount; iDataRow++)
                    try
                    {
                        oSafeCollection.Add(Convert.ToInt32(oSQliteFunctionComplete.ds.Tables[0].Rows[iDataRow][0]), ByteArrayToList((byte[])oSQliteFunctionComplete.ds.Tables[0].Rows[iDataRow][1]));
                    }
                    catch (Exception ex)
                    {
                        oUtils.WriteToFile("LoadSafeTableDataCRC #2 : " + ex.Message);
                    }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile("LoadSafeTableDataCRC #1 : " + ex.Message);
            }
        }

        /// <summary>
        /// Loading Safe list of db type to ram from given path
        /// </summary>
        /// <param name="sTable">table name of given type</param>
        /// <param name="oSafeCollection">safe list collection dictionay with int as id of type</param>
        public void LoadSafeTableDataT<T>(cEnums.eDbType sTable, ref Dictionary<int, List<T>> oSafeCollection)
        {
            try
            {
                if (oSafeCollection == null)
                    oSafeCollection = new Dictionary<int, List<T>>();

                int DataRowsCount = 0;
                oSQliteFunctionComplete.ds = oSQliteFunctionComplete.SelectData("Select * from " + sTable);
                DataRowsCount = oSQliteFunctionComplete.ds.Tables[0].Rows.Count;

                for (int iDataRow = 0; iDataRow < DataRowsCount; iDataRow++)
                    try
                    {
                        List<T> data = null;
                        // ulong values are read as 8-byte blobs and all others as comma-separated
                        // text. Convert.ChangeType then casts the list to List<T>.
                        if (typeof(T) == typeof(ulong))
                            data = Convert.ChangeType(ByteArrayToList((byte[])oSQliteFunctionComplete.ds.Tables[0].Rows[iDataRow][1]), typeof(List<T>)) as List<T>;
                        else
                            data = Convert.ChangeType(StringToListValue(oSQliteFunctionComplete.ds.Tables[0].Rows[iDataRow][1].ToString()), typeof(List<T>)) as List<T>;

                        oSafeCollection.Add(Convert.ToInt32(oSQliteFunctionComplete.ds.Tables[0].Rows[iDataRow][0]), data);
                    }
                    catch (Exception ex)
                    {
                        oUtils.WriteToFile("LoadSafeTableDataT #2 : " + ex.Message);
                    }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile("LoadSafeTableDataT #1 : " + ex.Message);
            }
        }

        /// <summary>
        /// Loading Safe list of db type to ram from given path
        /// </summary>
        /// <param name="sTable">table name of given type</param>
        /// <param name="oSafeCollection">safe list collection dictionay with int as id of type</param>
        public void LoadSafeTableDataString(cEnums.eDbType sTable, ref Dictionary<int, List<string>> oSafeCollection)
        {
            try
            {
                if (oSafeCollection == null)
                    oSafeCollection = new Dictionary<int, List<string>>();

                int DataRowsCount = 0;
                oSQliteFunctionComplete.ds = oSQliteFunctionComplete.SelectData("Select * from " + sTable);
                DataRowsCount = oSQliteFunctionComplete.ds.Tables[0].Rows.Count;

                for (int iDataRow = 0; iDataRow < DataRowsCount; iDataRow++)
                    try
                    {
                        oSafeCollection.Add(Convert.ToInt32(oSQliteFunctionComplete.ds.Tables[0].Rows[iDataRow][0]), StringToListValue(oSQliteFunctionComplete.ds.Tables[0].Rows[iDataRow][1].ToString()));
                    }
                    catch (Exception ex)
                    {
                        oUtils.WriteToFile("LoadSafeTableDataString #2 : " + ex.Message);
                    }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile("LoadSafeTableDataString #1 : " + ex.Message);
            }
        }

        /// <summary>
        /// Install Database From DB file
        /// </summary>
        /// <param name="sDatabasePath">path for database</param>
        /// <param name="sFail">If fails then out string throw exception</param>
        /// <returns>Status of installation</returns>
        public bool InstallCompleteDataBase(string sDatabasePath, out string sFail)
        {
            bool bReturn = true;
            try
            {
                sFail = "";
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("#1 tessData : {0}", ex.Message));
                bReturn = false;
                sFail = ex.ToString();
            }
            return bReturn;
        }

        /// <summary>
        /// Database connection initialzing function
        /// </summary>
        /// <param name="sDailyUpdate">daily update db connection path</param>
        /// <param name="sCompleteDatabase">complete database connection path</param>
        public void InitialzeConnection(string sDailyUpdate, string sCompleteDatabase)
        {
            try
            {
                // The daily update source feeds every Insert*IncUpdate read. The complete database
                // receives all commits and table changes.
                string sDbSource = string.Format("data source={0}", sDailyUpdate);
                oSQliteFunction = new cSQliteFunction(sDbSource);

                sDbSource = string.Format("data source={0}", sCompleteDatabase);
                oSQliteFunctionComplete = new cSQliteFunction(sDbSource);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile("Error in initializing function in update database :" + ex.Message);
            }
        }

        #endregion Global Functions

        #region Complete Updates

        /// <summary>
        /// This function created a table if not exist Insert Into selected table with its data
        /// </summary>
        /// <param name="sTableName">table name of database</param>
        /// <param name="sFail">if fails then output show</param>
        /// <returns>return status of its execution</returns>
        public bool InsertCRCIncUpdate(cEnums.eDbType sTableName, out string sFail, ref Dictionary<int, List<ulong>> oCollection, ref Dictionary<int, List<ulong>> oSafeCollection)
        {
            bool bReturn = true;
            sFail = string.Empty;

            try
            {
                if (oCollection == null)
                    oCollection = new Dictionary<int, List<ulong>>();

                if (oSafeCollection == null)
                    oSafeCollection = new Dictionary<int, List<ulong>>();

                int _update_comming_no_rows = 0;

                // The update table must hold DataType in column 0 and the packed CRC blob in
                // column 1.
                oSQliteFunction.ds = oSQliteFunction.SelectData("SELECT * FROM " + sTableName);
                _update_comming_no_rows = oSQliteFunction.ds.Tables[0].Rows.Count;

                if (_update_comming_no_rows > 0)
                {
                    for (int iRows = 0; iRows < _update_comming_no_rows; iRows++)
                    {
                        try
                        {
                            int type = Convert.ToInt32(oSQliteFunction.ds.Tables[0].Rows[iRows][0]);
                            // An update value is removed from the safe list for its type before it
                            // is merged as a signature, so the same CRC is not left in both lists.
                            // Except also drops duplicates from what stays, so a safe list [5,5,9]
                            // minus [9] becomes [5].
                            if (oSafeCollection.ContainsKey(type))
                                oSafeCollection[type] = oSafeCollection[type].Except(ByteArrayToList((byte[])oSQliteFunction.ds.Tables[0].Rows[iRows][1])).ToList();

                            // Concat followed by Distinct keeps the first occurrence of each value
                            // in its original order. [1,2] merged with [2,3] gives [1,2,3].
                            if (!oCollection.ContainsKey(type))
                                oCollection.Add(type, ByteArrayToList((byte[])oSQliteFunction.ds.Tables[0].Rows[iRows][1]));
                            else
                                oCollection[type] = oCollection[type].Concat(ByteArrayToList((byte[])oSQliteFunction.ds.Tables[0].Rows[iRows][1])).Distinct().ToList();
                        }
                        catch (Exception ex)
                        {
                            // A failing row is logged and skipped, and the remaining rows are
                            // still merged. The method then returns false, and sFail holds the
                            // last error.
                            oUtils.WriteToFile(string.Format("#2: {0}", ex.Message));
                            bReturn = false;
                            sFail = ex.ToString();
                        }
                    }
                }

                // The dataset is cleared so the next table read does not carry these rows over.
                oSQliteFunction.ds.Clear();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("#1: {0}", ex.Message));
                bReturn = false;
                sFail = ex.ToString();
            }
            return bReturn;
        }

        /// <summary>
        /// This function created a table if not exist Insert Into selected table with its data
        /// </summary>
        /// <param name="sTableName">table name of database</param>
        /// <param name="sFail">if fails then output show</param>
        /// <returns>return status of its execution</returns>
        public bool InsertCRCIncUpdateSafe(cEnums.eDbType sTableName, out string sFail, ref Dictionary<int, List<ulong>> oCollection)
        {
            bool bReturn = true;
            sFail = string.Empty;

            try
            {
                if (oCollection == null)
                    oCollection = new Dictionary<int, List<ulong>>();

                int _update_comming_no_rows = 0;

                oSQliteFunction.ds = oSQliteFunction.SelectData("SELECT * FROM " + sTableName);
                _update_comming_no_rows = oSQliteFunction.ds.Tables[0].Rows.Count;

                if (_update_comming_no_rows > 0)
                {
                    for (int iRows = 0; iRows < _update_comming_no_rows; iRows++)
                    {
                        try
                        {
                            int type = Convert.ToInt32(oSQliteFunction.ds.Tables[0].Rows[iRows][0]);
                            // Unlike InsertCRCIncUpdate, this touches no safe list and returns
                            // true even when rows fail; failures are only logged.
                            if (!oCollection.ContainsKey(type))
                                oCollection.Add(type, ByteArrayToList((byte[])oSQliteFunction.ds.Tables[0].Rows[iRows][1]));
                            else
                                oCollection[type] = oCollection[type].Concat(ByteArrayToList((byte[])oSQliteFunction.ds.Tables[0].Rows[iRows][1])).Distinct().ToList();
                        }
                        catch (Exception ex)
                        {
                            oUtils.WriteToFile(string.Format("#2: {0}", ex.Message));
                        }
                    }
                }

                oSQliteFunction.ds.Clear();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("#1: {0}", ex.Message));
            }
            return bReturn;
        }

        /// <summary>
        /// This function created a table if not exist Insert Into selected table with its data
        /// </summary>
        /// <param name="sTableName">table name of database</param>
        /// <param name="sFail">if fails then output show</param>
        /// <returns>return status of its execution</returns>
        public bool InsertStringIncUpdate(cEnums.eDbType sTableName, out string sFail, ref Dictionary<int, List<string>> oCollection, ref Dictionary<int, List<string>> oSafeCollection)
        {
            bool bReturn = true;
            sFail = string.Empty;

            try
            {
                if (oCollection == null)
                    oCollection = new Dictionary<int, List<string>>();

                if (oSafeCollection == null)
                    oSafeCollection = new Dictionary<int, List<string>>();

                int _update_comming_no_rows = 0;

                oSQliteFunction.ds = oSQliteFunction.SelectData("SELECT * FROM " + sTableName);
                _update_comming_no_rows = oSQliteFunction.ds.Tables[0].Rows.Count;

                if (_update_comming_no_rows > 0)
                {
                    for (int i = 0; i < _update_comming_no_rows; i++)
                    {
                        try
                        {
                            int type = Convert.ToInt32(oSQliteFunction.ds.Tables[0].Rows[i][0]);

                            // String signatures clear matching safe-list entries for the same
                            // type, just as the CRC version does.
                            if (oSafeCollection.ContainsKey(type))
                                oSafeCollection[type] = oSafeCollection[type].Except(StringToListValue(oSQliteFunction.ds.Tables[0].Rows[i][1].ToString())).ToList();

                            if (oCollection.ContainsKey(type))
                                oCollection[type] = oCollection[type].Concat(StringToListValue(oSQliteFunction.ds.Tables[0].Rows[i][1].ToString())).Distinct().ToList();
                            else
                                oCollection.Add(type, StringToListValue(oSQliteFunction.ds.Tables[0].Rows[i][1].ToString()));
                        }
                        catch (Exception ex)
                        {
                            oUtils.WriteToFile(string.Format("#2: {0}", ex.Message));
                            bReturn = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("#1: {0}", ex.Message));
                bReturn = false;
            }
            return bReturn;
        }

        /// <summary>
        /// This function created a table if not exist Insert Into selected table with its data
        /// </summary>
        /// <param name="sTableName">table name of database</param>
        /// <param name="sFail">if fails then output show</param>
        /// <returns>return status of its execution</returns>
        public bool InsertStringIncUpdateSafe(cEnums.eDbType sTableName, out string sFail, ref Dictionary<int, List<string>> oCollection)
        {
            bool bReturn = true;
            sFail = string.Empty;

            try
            {
                if (oCollection == null)
                    oCollection = new Dictionary<int, List<string>>();

                int _update_comming_no_rows = 0;

                oSQliteFunction.ds = oSQliteFunction.SelectData("SELECT * FROM " + sTableName);
                _update_comming_no_rows = oSQliteFunction.ds.Tables[0].Rows.Count;

                if (_update_comming_no_rows > 0)
                {
                    for (int iRows = 0; iRows < _update_comming_no_rows; iRows++)
                    {
                        try
                        {
                            int type = Convert.ToInt32(oSQliteFunction.ds.Tables[0].Rows[iRows][0]);
                            if (oCollection.ContainsKey(type))
                                oCollection[type] = oCollection[type].Concat(StringToListValue(oSQliteFunction.ds.Tables[0].Rows[iRows][1].ToString())).Distinct().ToList();
                            else
                                oCollection.Add(type, StringToListValue(oSQliteFunction.ds.Tables[0].Rows[iRows][1].ToString()));
                        }
                        catch (Exception ex)
                        {
                            oUtils.WriteToFile(string.Format("#2: {0}", ex.Message));
                            bReturn = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("#1: {0}", ex.Message));
                bReturn = false;
            }
            return bReturn;
        }

        /// <summary>
        /// This function created a table if not exist Insert Into selected table with its data
        /// </summary>
        /// <param name="sTableName">table name of database</param>
        /// <param name="sFail">if fails then output show</param>
        /// <returns>return status of its execution</returns>
        public bool InsertSpywareMaster(cEnums.eDbType sTableName, out string sFail)
        {
            bool bReturn = true;
            sFail = string.Empty;

            try
            {
                oSQliteFunction.ds = oSQliteFunction.SelectData("SELECT * FROM " + sTableName);
                List<int> spyIDUpdate = new List<int>(oSQliteFunction.ds.Tables[0].Rows.Count);

                oSQliteFunctionComplete.ds = oSQliteFunctionComplete.SelectData("SELECT * FROM " + sTableName);
                for (int iRows = 0; iRows < oSQliteFunction.ds.Tables[0].Rows.Count; iRows++)
                {
                    try
                    {
                        // Column 0 of the update row is collected as the id to delete from the
                        // complete table. Columns 1 to 5 become the new row, so the update table
                        // carries one extra leading column.
                        spyIDUpdate.Add(Convert.ToInt32(oSQliteFunction.ds.Tables[0].Rows[iRows][0]));

                        DataRow aTable = oSQliteFunctionComplete.ds.Tables[0].NewRow();
                        aTable[0] = oSQliteFunction.ds.Tables[0].Rows[iRows][1];//id
                        aTable[1] = oSQliteFunction.ds.Tables[0].Rows[iRows][2];//Name
                        aTable[2] = oSQliteFunction.ds.Tables[0].Rows[iRows][3];//Alias
                        aTable[3] = oSQliteFunction.ds.Tables[0].Rows[iRows][4];//Type
                        aTable[4] = oSQliteFunction.ds.Tables[0].Rows[iRows][5];//Remark

                        oSQliteFunctionComplete.ds.Tables[0].Rows.Add(aTable);
                    }
                    catch (Exception ex)
                    {
                        oUtils.WriteToFile(string.Format("#2 : {0}", ex.Message));
                        sFail = ex.ToString();
                    }
                }

                // Existing rows with the collected ids are deleted before the new rows are
                // written, so an updated entry replaces the old one rather than being added next
                // to it. If no ids were collected, the list is "()", which SQLite accepts and
                // which matches no rows.
                oSQliteFunctionComplete.deleteData(string.Format("DELETE FROM {0} WHERE id IN {1}", sTableName, "(" + string.Join(",", spyIDUpdate.Select(x => x.ToString()).ToArray()) + ")"));

                // A fresh connection is opened before FillBlankDataSet and the dataset update,
                // which go through oConnection.
                oSQliteFunctionComplete.oConnection = new System.Data.SQLite.SQLiteConnection(oSQliteFunctionComplete.DatabaseConnection);

                oSQliteFunctionComplete.FillBlankDataSet("Select * from " + sTableName);
                // The rows built above are merged into the dataset that UpdateViaDataSet writes
                // back.
                oSQliteFunctionComplete.oDsUpdate.Merge(oSQliteFunctionComplete.ds);

                oSQliteFunctionComplete.UpdateViaDataSet();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("#1 : {0}", ex.Message));
                bReturn = false;
                sFail = ex.ToString();
            }
            return bReturn;
        }

        /// <summary>
        /// This function created a table if not exist Insert Into selected table with its data
        /// </summary>
        /// <param name="sFail">if fails then output show</param>
        /// <returns>return status of its execution</returns>
        public bool InsertDatabaseDetail(out string sFail)
        {
            bool bReturn = false;
            try
            {
                oSQliteFunction.ds = oSQliteFunction.SelectData("SELECT * FROM DatabaseVersion");

                oUtils.WriteToFile(oSQliteFunction.ds.Tables[0].Rows.Count.ToString());
                oUtils.WriteToFile(oSQliteFunction.ds.Tables[0].Rows[0][0].ToString());

                // The first row of DatabaseVersion gives a table name in column 0 and a DataType
                // in column 1. Every row of that table whose DataType differs is deleted. If
                // DatabaseVersion is empty, Rows[0] throws, and the method returns false with the
                // error in sFail.
                int iTotalCount = Convert.ToInt32(oSQliteFunction.ds.Tables[0].Rows[0][1]);

                // The table name comes from the update file, so it is quoted as an identifier and
                // not pasted in bare.
                oSQliteFunctionComplete.deleteData(string.Format("DELETE FROM {0} WHERE DataType!={1}",
                    QuoteIdentifier(oSQliteFunction.ds.Tables[0].Rows[0][0].ToString()),
                    iTotalCount));

                bReturn = true;
                sFail = "";
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("#1 : {0}", ex.Message));
                sFail = ex.ToString();
            }
            return bReturn;
        }

        #endregion Complete Updates

        #region Misc Global Function

        /// <summary>
        /// Remove all safe list and created new safe database for addon
        /// </summary>
        /// <param name="sSafeAddonDbPath">path to safe addon database to remove safe list</param>
        /// <returns></returns>
        public bool CreateSafeAddonDatabase(string sSafeAddonDbPath)
        {
            bool bReturn = false;

            try
            {
                // Nothing is cleared unless the add-on safe list table exists in the daily update
                // database and the count call returns more than zero. The method returns true
                // either way when no exception occurs.
                if (oSQliteFunction.doesTableExist(EnumUtils.DescriptionValueOf(Core.cEnums.eDbType.AddonSafelist)) && oSQliteFunction.getCount(EnumUtils.DescriptionValueOf(Core.cEnums.eDbType.AddonSafelist), "DataType=") > 0)
                {
                    cSQliteFunction oSQliteFunctionAddonChanged = new cSQliteFunction();
                    oSQliteFunctionAddonChanged = new cSQliteFunction(String.Format("data source={0}", sSafeAddonDbPath));

                    //for clearing changed like white list, mail list & file white list which is not required to be backup or safe in update.
                    oSQliteFunctionAddonChanged.deleteData(String.Format("DELETE FROM {0} WHERE DataType<>29 AND DataType<>30 AND DataType<>32 AND DataType<>39", EnumUtils.DescriptionValueOf(Core.cEnums.eDbType.AddonSafelist)));

                    //for clearing and reseting addon safe list.
                    oSQliteFunction.deleteData(String.Format("DELETE FROM {0}", EnumUtils.DescriptionValueOf(Core.cEnums.eDbType.AddonSafelist)));
                }

                bReturn = true;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("#2 : {0}", ex.Message));
            }
            return bReturn;
        }

        /// <summary>
        /// This function create a table into complete database and do it with the help of type of list used.
        /// </summary>
        /// <typeparam name="T">setup to accept type in generic term string/ulong only</typeparam>
        /// <param name="oDbTypeTable">select table type</param>
        /// <returns>return success or not if exception then false my types</returns>
        public bool CreateTableInCompDB<T>(cEnums.eDbType oDbTypeTable)
        {
            bool bReturn = false;
            try
            {
                // Any existing table is dropped first, so its old data is lost and the table is
                // recreated empty.
                if (oSQliteFunctionComplete.doesTableExist(oDbTypeTable.ToString()))
                    oSQliteFunctionComplete.deleteData(string.Format("DROP TABLE {0}", oDbTypeTable.ToString()));

                // A string T gives a TEXT value column. Any other T gives BLOB, which matches the
                // 8-byte packed CRC form.
                oSQliteFunctionComplete.deleteData(string.Format("CREATE TABLE {0}({1})",
                                                                    oDbTypeTable.ToString(),
                                                                    (typeof(T) == typeof(string)) ? "`DataType` INTEGER,`Value` TEXT" : "`DataType` INTEGER,`Value` BLOB"
                                                                ));

                bReturn = true;
            }
            catch (Exception)
            {
                bReturn = false;
            }

            return bReturn;
        }

        /// <summary>
        /// This function drops a table from complete database if it exists.
        /// </summary>
        /// <typeparam name="T">setup to accept type in generic term string/ulong only</typeparam>
        /// <param name="oDbTypeTable">select table type</param>
        /// <returns>return success or not if exception then false my types</returns>
        public bool DeleteTableInCompDB<T>(string oDbTypeTable)
        {
            bool bReturn = false;
            try
            {
                // Dropping a table that does not exist is skipped, so calling this twice is
                // harmless.
                if (oSQliteFunctionComplete.doesTableExist(oDbTypeTable.ToString()))
                    oSQliteFunctionComplete.deleteData(string.Format("DROP TABLE {0}", oDbTypeTable.ToString()));

                bReturn = true;
            }
            catch (Exception ex)
            {
                bReturn = false;
                oUtils.WriteToFile(string.Format("#1 : {0}", ex.Message));
            }

            return bReturn;
        }

        #endregion Misc Global Function

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Quotes a table name as an SQLite identifier.
        /// </summary>
        /// <param name="sName">table name</param>
        /// <returns>quoted identifier</returns>
        private static string QuoteIdentifier(string sName)
        {
            // Embedded double quotes are doubled and the whole name is wrapped in double quotes. A
            // name of a"b becomes "a""b".
            return "\"" + sName.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Committing all data from dictionay to complete db.
        /// </summary>
        /// <param name="oCollection">dictionay with id as int and data as list which will be </param>
        public void CommitDataInMainDbCrc(cEnums.eDbType oDbType, ref Dictionary<int, List<ulong>> oCollection)
        {
            try
            {
                // A null collection throws here and is only logged.
                if (oCollection.Count == 0)
                    return;

                oSQliteFunctionComplete.oConnection = new System.Data.SQLite.SQLiteConnection(oSQliteFunctionComplete.DatabaseConnection);

                // The SELECT only pulls the rows whose DataType is among the incoming keys, so the
                // dataset holds just the rows this commit can touch. For keys {3, 7} the filter
                // reads "DataType IN(3,7)". The count check above keeps the list from ever being
                // empty. The rowid comes last: the signature tables have no key of their own, and
                // the command builder needs one to write a changed row back.
                oSQliteFunctionComplete.FillBlankDataSet(string.Format("Select *, rowid from {0} where DataType IN{1}", oDbType, "(" + string.Join(",", oCollection.Keys.Select(x => x.ToString()).ToArray()) + ")"));
                Dictionary<int, List<ulong>> safeDic = new Dictionary<int, List<ulong>>(oSQliteFunctionComplete.oDsUpdate.Tables[0].Rows.Count);

                for (int iDataRow = 0; iDataRow < oSQliteFunctionComplete.oDsUpdate.Tables[0].Rows.Count; iDataRow++)
                    try
                    {
                        safeDic.Add(Convert.ToInt32(oSQliteFunctionComplete.oDsUpdate.Tables[0].Rows[iDataRow][0])
                                    , ByteArrayToList((byte[])oSQliteFunctionComplete.oDsUpdate.Tables[0].Rows[iDataRow][1]));
                    }
                    catch (Exception ex)
                    {
                        oUtils.WriteToFile(string.Format("Error in processing main update of {0} : {1}", this, ex.Message));
                    }

                byte[] bCRC = null;

                // Types already stored get their value lists merged in place. Each unseen type
                // gets one new DataRow, so after this loop the table has exactly one row for every
                // entry in safeDic.
                foreach (KeyValuePair<int, List<ulong>> aKeyKook in oCollection)
                {
                    try
                    {
                        if (safeDic.ContainsKey(aKeyKook.Key))
                            safeDic[aKeyKook.Key] = safeDic[aKeyKook.Key].Concat(aKeyKook.Value).Distinct().ToList();
                        else
                        {
                            safeDic.Add(aKeyKook.Key, aKeyKook.Value);

                            DataRow aRow = oSQliteFunctionComplete.oDsUpdate.Tables[0].NewRow();

                            // Each CRC takes 8 bytes in the blob. A list of 3 values gives a
                            // 24-byte array, with value n written at offset n*8.
                            bCRC = new byte[aKeyKook.Value.Count * 8];
                            int i = 0;
                            aKeyKook.Value.ForEach(x =>
                            {
                                Buffer.BlockCopy(BitConverter.GetBytes(Convert.ToUInt64(x)), 0, bCRC, i, 8);
                                i += 8;
                            });

                            aRow[0] = aKeyKook.Key;
                            aRow[1] = bCRC;
                            oSQliteFunctionComplete.oDsUpdate.Tables[0].Rows.Add(aRow);
                            bCRC = null;
                        }
                    }
                    catch (Exception ex)
                    {
                        oUtils.WriteToFile(string.Format("Error in processing main update of {0} : {1}", this, ex.Message));
                    }
                }

                int count = 0;
                // This pass writes safeDic back into the rows by position, not by looking up a
                // row's key. It relies on the rows and safeDic entries lining up in the same order
                // and count.
                foreach (KeyValuePair<int, List<ulong>> keyKook in safeDic)
                {
                    try
                    {
                        bCRC = new byte[keyKook.Value.Count * 8];
                        int i = 0;
                        keyKook.Value.ForEach(x =>
                        {
                            Buffer.BlockCopy(BitConverter.GetBytes(Convert.ToUInt64(x)), 0, bCRC, i, 8);
                            i += 8;
                        });

                        // This overwrites both the key and the blob of row "count", so whatever
                        // that row held before is replaced.
                        oSQliteFunctionComplete.oDsUpdate.Tables[0].Rows[count][0] = keyKook.Key;
                        oSQliteFunctionComplete.oDsUpdate.Tables[0].Rows[count][1] = bCRC;

                        count++;
                        bCRC = null;
                    }
                    catch (Exception ex)
                    {
                        oUtils.WriteToFile(string.Format("Error in processing main update of {0} : {1}", this, ex.Message));
                    }
                }

                //final update
                oSQliteFunctionComplete.UpdateViaDataSet();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Error in processing main update of {0} : {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Committing all string data from dictionay to complete db.
        /// </summary>
        /// <param name="oCollection">dictionay with id as int and data as list which will be </param>
        public void CommitDataInMainDbString(cEnums.eDbType oDbType, ref Dictionary<int, List<string>> oCollection)
        {
            try
            {
                if (oCollection.Count == 0)
                    return;

                oSQliteFunctionComplete.oConnection = new System.Data.SQLite.SQLiteConnection(oSQliteFunctionComplete.DatabaseConnection);

                // This is the same positional merge as the CRC commit, but the values are joined
                // with commas into one TEXT column instead of packed into 8-byte blobs.
                oSQliteFunctionComplete.FillBlankDataSet(string.Format("Select *, rowid from {0} where DataType IN{1}", oDbType, "(" + string.Join(",", oCollection.Keys.Select(x => x.ToString()).ToArray()) + ")"));
                Dictionary<int, List<string>> safeDic = new Dictionary<int, List<string>>(oSQliteFunctionComplete.oDsUpdate.Tables[0].Rows.Count);
                string sValue;

                for (int iDataRow = 0; iDataRow < oSQliteFunctionComplete.oDsUpdate.Tables[0].Rows.Count; iDataRow++)
                    try
                    {
                        safeDic.Add(Convert.ToInt32(oSQliteFunctionComplete.oDsUpdate.Tables[0].Rows[iDataRow][0])
                                    , StringToListValue(oSQliteFunctionComplete.oDsUpdate.Tables[0].Rows[iDataRow][1].ToString()));
                    }
                    catch (Exception ex)
                    {
                        oUtils.WriteToFile(string.Format("Error in processing main string update : {0}", ex.Message));
                    }

                sValue = string.Empty;

                foreach (KeyValuePair<int, List<string>> aKeyKook in oCollection)
                {
                    try
                    {
                        if (safeDic.ContainsKey(aKeyKook.Key))
                            safeDic[aKeyKook.Key] = safeDic[aKeyKook.Key].Concat(aKeyKook.Value).Distinct().ToList();
                        else
                        {
                            DataRow aRow = oSQliteFunctionComplete.oDsUpdate.Tables[0].NewRow();

                            safeDic.Add(aKeyKook.Key, aKeyKook.Value);
                            // Every value passes through EncryptString before it is joined.
                            // StringToListValue also runs EncryptString on what it reads, so
                            // stored text and in-memory text go through that call at each
                            // crossing.
                            sValue = string.Join(",", aKeyKook.Value.Select(x => oUtils.EncryptString(x)).ToArray());

                            aRow[0] = aKeyKook.Key;
                            aRow[1] = sValue;
                            oSQliteFunctionComplete.oDsUpdate.Tables[0].Rows.Add(aRow);
                            sValue = null;
                        }
                    }
                    catch (Exception ex)
                    {
                        oUtils.WriteToFile(string.Format("Error in processing main string update : {0}", ex.Message));
                    }
                }

                int count = 0;
                foreach (KeyValuePair<int, List<string>> keyKook in safeDic)
                {
                    try
                    {
                        // This rewrites every row, existing ones included, with the comma-joined
                        // form of the merged list.
                        sValue = string.Join(",", keyKook.Value.Select(x => oUtils.EncryptString(x)).ToArray());

                        oSQliteFunctionComplete.oDsUpdate.Tables[0].Rows[count][0] = keyKook.Key;
                        oSQliteFunctionComplete.oDsUpdate.Tables[0].Rows[count][1] = sValue;

                        count++;
                        sValue = string.Empty;
                    }
                    catch (Exception ex)
                    {
                        oUtils.WriteToFile(string.Format("Error in processing main string update : {0}", ex.Message));
                    }
                }

                //final update
                oSQliteFunctionComplete.UpdateViaDataSet();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Error in processing main string update of {0} : {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Converting byte array into crc list
        /// </summary>
        /// <param name="bArray">byte array of crc values to convert</param>
        /// <returns>return a collection of crc</returns>
        public static List<ulong> ByteArrayToList(byte[] bArray)
        {
            Utils.CUtils oUtils = new Utils.CUtils();
            // Every 8 bytes become one value. A 24-byte blob yields 3 CRCs. If the length is not a
            // multiple of 8, the last partial chunk throws, and the values read before it are
            // still returned.
            List<ulong> lstCRC = new List<ulong>(bArray.Length / 8);
            try
            {
                for (int i = 0; i < bArray.Length; i += 8)
                    lstCRC.Add((ulong)BitConverter.ToInt64(bArray, i));
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Error to caste ByteArrayToList : {0}", ex.Message));
            }
            return lstCRC;
        }

        /// <summary>
        /// Converting byte array into crc collection of generic type
        /// </summary>
        /// <param name="bArray">byte array of crc values to convert</param>
        /// <returns>return a collection of crc</returns>
        public static ICollection<T> GenByteArrayToList<T>(byte[] bArray)
        {
            Utils.CUtils oUtils = new Utils.CUtils();
            ICollection<T> lstCRC = null;
            try
            {
                // The BEST_APPLICATION_PERFORMANCE setting yields a HashSet, which drops
                // duplicates and keeps no order. Any other setting yields a List that is sorted
                // after filling.
                if (cGlobal.LOAD_CONFIGURATION == Core.cEnums.eLoadConfiguration.BEST_APPLICATION_PERFORMANCE)
                    lstCRC = new HashSet<T>();
                else
                    lstCRC = new List<T>(bArray.Length / 8);

                for (int i = 0; i < bArray.Length; i += 8)
                {
                    ulong value = BitConverter.ToUInt64(bArray, i);
                    value = (ulong)Convert.ChangeType(value, typeof(ulong));
                    lstCRC.Add((T)Convert.ChangeType(value, typeof(T)));
                }

                if (lstCRC.GetType() == typeof(List<T>))
                    (lstCRC as List<T>).Sort();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Error to caste GenByteArrayToList : {0}", ex.Message));
            }
            return lstCRC;
        }

        /// <summary>
        /// Converting string data into list data by Regex split
        /// </summary>
        /// <param name="sInput">data sring of type regex split</param>
        /// <returns>collection of type list from generic</returns>
        public List<string> StringToListValue(string sInput)
        {
            List<string> lstString = new List<string>();

            try
            {
                // Splitting on "," alone means an empty input still gives one empty element, so ""
                // becomes a list with one entry. Each piece passes through EncryptString before it
                // is stored.
                Regex.Split(sInput, ",").All(s =>
                {
                    lstString.Add(oUtils.EncryptString(s.ToString()));
                    return true;
                });
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("StringToListString #1 : {0}", ex.Message));
            }
            return lstString;
        }

        /// <summary>
        /// Converting string data into list data by Regex split
        /// </summary>
        /// <param name="sValue">data sring of type regex split</param>
        /// <returns>collection of type list from generic</returns>
        public static ICollection<T> StringToList<T>(string sValue)
        {
            Utils.CUtils oUtils = new Utils.CUtils();
            ICollection<T> lstCRC = null;
            try
            {
                if (cGlobal.LOAD_CONFIGURATION == Core.cEnums.eLoadConfiguration.BEST_APPLICATION_PERFORMANCE)
                    lstCRC = new HashSet<T>();
                else
                    lstCRC = new List<T>();

                // This is the same split-and-EncryptString step as StringToListValue, but the
                // collection type depends on the load configuration, and only List results are
                // sorted.
                Regex.Split(sValue, ",").All(s =>
                {
                    object y = oUtils.EncryptString(s);
                    lstCRC.Add((T)Convert.ChangeType(y, typeof(T)));
                    return true;
                });

                if (lstCRC.GetType() == typeof(List<T>))
                    (lstCRC as List<T>).Sort();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("StringToList #1 : {0}", ex.Message));
            }
            return lstCRC;
        }

        #endregion Private Methods

        #region private variables

        [NonSerialized]
        private cSQliteFunction oSQliteFunctionComplete;

        [NonSerialized]
        private cSQliteFunction oSQliteFunction;

        [NonSerialized]
        private Utils.CUtils oUtils;

        [NonSerialized]
        private Dictionary<int, List<string>> dicCompleteString;

        [NonSerialized]
        private Dictionary<int, List<string>> dicDailyString;

        #endregion private variables
    }
}
