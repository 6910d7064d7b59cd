namespace ScanEngine.Core
{
    /// <summary>
    /// SQL of the quarantine database's two tables (see cGlobal.Quarantine). Values are bound as
    /// positional parameters (?), in the order each member's summary gives.
    /// </summary>
    public static class cSQLQueries
    {
        /// <summary>
        /// The threat table. QMID is computed from ID, so the item rows and this table name the
        /// threat's number alike.
        /// </summary>
        public static string CreateQuarantineSpywareMasterTable
        {
            get
            {
                return "CREATE TABLE IF NOT EXISTS " + cGlobal.QUARANTINE_SPYWAREMASTER_TBL + " ("
                    + "ID INTEGER PRIMARY KEY AUTOINCREMENT, "
                    + cGlobal.QSM_COL_ID + " INTEGER GENERATED ALWAYS AS (ID) VIRTUAL, "
                    + cGlobal.QSM_COL_NAME + " TEXT NOT NULL, "
                    + "SpywareCount INTEGER NOT NULL DEFAULT 0, "
                    + "Status INTEGER NOT NULL DEFAULT 0, "
                    + "QuarantineDate DATETIME);";
            }
        }

        /// <summary>
        /// The item table, and the trigger that copies the threat's name into a new item row, so
        /// that a row read on its own still names its threat.
        /// </summary>
        public static string CreateQuarantineTable
        {
            get
            {
                return "CREATE TABLE IF NOT EXISTS " + cGlobal.QUARANTINE_TBL + " ("
                    + cGlobal.QRTBL_COL_ID + " INTEGER PRIMARY KEY AUTOINCREMENT, "
                    + cGlobal.QRTBL_COL_QID + " INTEGER NOT NULL, "
                    + cGlobal.QSM_COL_NAME + " TEXT, "
                    + "QBFileName TEXT, "
                    + "QSFPath TEXT, "
                    + cGlobal.QRTBL_COL_RSTPATH + " TEXT, "
                    + cGlobal.MASTER_COL_TYPE + " TEXT);\n"
                    + "CREATE TRIGGER IF NOT EXISTS " + cGlobal.QUARANTINE_TBL + "_NAME AFTER INSERT ON " + cGlobal.QUARANTINE_TBL
                    + " WHEN NEW." + cGlobal.QSM_COL_NAME + " IS NULL\n"
                    + "BEGIN\n"
                    + "    UPDATE " + cGlobal.QUARANTINE_TBL + " SET " + cGlobal.QSM_COL_NAME + " = (SELECT " + cGlobal.QSM_COL_NAME + " FROM " + cGlobal.QUARANTINE_SPYWAREMASTER_TBL + " WHERE ID = NEW." + cGlobal.QRTBL_COL_QID + ")"
                    + " WHERE " + cGlobal.QRTBL_COL_ID + " = NEW." + cGlobal.QRTBL_COL_ID + ";\n"
                    + "END;";
            }
        }

        /// <summary>
        /// Adds a threat row and gives back its ID. Parameters: name, count, status, date.
        /// </summary>
        public static string InsertQItemSpywareNameData
        {
            get
            {
                return "INSERT INTO " + cGlobal.QUARANTINE_SPYWAREMASTER_TBL + " (" + cGlobal.QSM_COL_NAME + ", SpywareCount, Status, QuarantineDate) VALUES (?, ?, ?, ?);\n"
                    + "SELECT last_insert_rowid();";
            }
        }

        /// <summary>
        /// Raises a threat's item count. Parameters: the number to add, the threat's ID.
        /// </summary>
        public static string UpdateQuarantineSpywareData
        {
            get
            {
                return "UPDATE " + cGlobal.QUARANTINE_SPYWAREMASTER_TBL + " SET SpywareCount = SpywareCount + ? WHERE ID = ?;";
            }
        }
    }
}
