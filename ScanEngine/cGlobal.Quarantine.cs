namespace ScanEngine
{
    /// <summary>
    /// The quarantine database and the registry roots that the quarantine and delete code use.
    /// The database is a SQLite file in the application data folder with two tables, whose SQL
    /// cSQLQueries holds: a master table with one row per threat, and an index table with one
    /// row per quarantined item. Every text in them is stored through CUtils.EncryptString.
    /// </summary>
    public static partial class cGlobal
    {
        /// <summary>
        /// File name of the quarantine database, in the application data folder beside the
        /// quarantine folder.
        /// </summary>
        internal static string FILE_SQL_DB_NAME = "QuarantineIndex.db";

        /// <summary>
        /// One row per threat: ID (key), QMID (the same number, under the name the item rows use
        /// for it), SpywareName, SpywareCount, Status and QuarantineDate.
        /// </summary>
        internal static string QUARANTINE_SPYWAREMASTER_TBL = "QUARANTINE_SPYWARE_MASTER";
        internal static string QSM_COL_ID = "QMID";
        internal static string QSM_COL_NAME = "SpywareName";

        /// <summary>
        /// One row per quarantined item: QID (key), QMID (its threat's row), SpywareName (copied
        /// from that row when the item is added), QBFileName (the threat's archive), QSFPath (the
        /// item's copy in the archive), FQPath (where the item came from and is restored to) and
        /// FType (its cEnums.eDbType).
        /// </summary>
        internal static string QUARANTINE_TBL = "QUARANTINE_INDEX";
        internal static string QRTBL_COL_ID = "QID";
        internal static string QRTBL_COL_QID = "QMID";
        internal static string QRTBL_COL_RSTPATH = "FQPath";

        /// <summary>
        /// The per-item table as the quarantine list reads it: its key, the item's original path
        /// and its type.
        /// </summary>
        internal static string MASTER_COL_ID = QRTBL_COL_ID;
        internal static string MASTER_COL_NAME = "FQPath";
        internal static string MASTER_COL_TYPE = "FType";

        /// <summary>
        /// Root key names as found registry items carry them: [0] the user's hive, [1] the
        /// machine's hive, which has its own 64-bit view.
        /// </summary>
        internal static string[] RootKeys = new string[] { "HKEY_CURRENT_USER", "HKEY_LOCAL_MACHINE" };
    }
}
