/*
 * Moves scan findings into per-threat quarantine folders, records each one in a SQLite table, and
 * then deletes, repairs or adds the original registry data and deletes original files; it can
 * later restore or permanently delete what it stored. QuarantineItem walks the found items and
 * sends file items to QuarantineFileSystemItem and registry items to QuarantineRegistryItem. Both
 * of those call CreateBackupDir first, which sets the current threat folder that the following
 * steps read. New item rows are staged in the data set opened by FillBlankDataSet and are written
 * only by UpdateViaDataSet at the end of a run. Registry deletions, rewrites and additions are
 * queued in three lists and run in one pass after every item has been backed up. Restore and
 * delete read stored rows, act on each row, remove rows and empty master rows as they go, report
 * through events, and poll pause and abort flags between items.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Text;
using System.Threading;
//Custom
using Microsoft.Win32;
using ScanEngine.RegistryUtils;
using ScanEngine.Utils;
using ScanEngine.Data;

/*
 * Desc: Contains all the operations required for quarantining spyware and none else.
 */

namespace ScanEngine.Core
{
    /// <summary>
    /// One instance carries state from call to call. The registry work lists fill during
    /// QuarantineItem and empty in DeleteQurantineRegistryAfterBackup. dExistingQMID caches the
    /// master IDs. m_QuarantineCurrentLocation holds the folder of whichever threat was handled
    /// last.
    /// </summary>
    public class cQuarantineSpyware
    {
        /// <summary>
        /// Checked between threats in QuarantineItem and between rows in restore and delete.
        /// Nothing in this class sets it back to false, so once it is set, later runs on this
        /// instance stop at their first check until a caller clears it.
        /// </summary>
        private bool m_AbortQuarantine;
        private string m_QuarantineLocation;
        /// <summary>
        /// Set by CreateBackupDir to the encoded threat folder under QuarantineLocation. The backup
        /// file path and the archive path (this folder plus QUARANTINE_FILE_EXT) are built from it
        /// right after that call, so the order of those calls matters.
        /// </summary>
        private string m_QuarantineCurrentLocation;
        private string m_QuarantineIndexFile;
        private string m_QuarantineCompressedFile;
        /// <summary>
        /// While true, the loops in QuarantineItem, QuarantineRestoreItems and
        /// QuarantineDeleteItems sleep in 200 ms steps before the next item. Another thread must
        /// clear it before they can continue.
        /// </summary>
        private bool m_PauseQuarantine;
        /// <summary>
        /// Only stored and returned by its property. A reboot need found during quarantine is
        /// signalled through cGlobal.SHOW_REBOOT_CLEAN_MESSAGE instead.
        /// </summary>
        private bool m_PromptForReboot;

        //Sequences: Quarantine
        private List<string> lQuarantineRest_del_PathList;
        /// <summary>
        /// Queue of registry entries to remove. Each Key is a hive-plus-key path such as
        /// 'HKEY_CURRENT_USER\Software\X', and each Value is a value name. An empty value name
        /// means the whole key is removed instead of a single value.
        /// </summary>
        private List<KeyValuePair<string, string>> oRegToDelete;
        /// <summary>
        /// Windows-settings items whose action is AddValue. After the backup pass, their key is
        /// opened or created and Value_5 is written under the name Value_3 as a string.
        /// </summary>
        private List<cFoundItems> oRegToAdd;
        /// <summary>
        /// Items whose value data is rewritten rather than removed. These are Windows-settings
        /// items with ChangeValue and every RegistryValueData item that reaches the queueing step.
        /// </summary>
        private List<cFoundItems> oRegValueDataToReplace;

        /// <summary>
        /// Holds the answer for each compressed package already asked about in this run, keyed by
        /// package path (Value_1). Later items from the same package reuse the stored answer
        /// instead of asking again. Cleared at the start of each QuarantineItem call.
        /// </summary>
        private List<KeyValuePair<string, bool>> lQuarantine_Compressed_File_List;
        /// <summary>
        /// Seeded with a fixed value, so each new instance produces the same sequence of numbers.
        /// The numbers are appended to backup names after the timestamp.
        /// </summary>
        private Random oRandomClass;
        /// <summary>
        /// A single args object shared by all three Expose methods. Each call overwrites its fields
        /// before raising the event, so a handler that keeps the reference will see later values.
        /// </summary>
        public cProgressArgs oProgressArgsClass;
        /// <summary>
        /// Property Description: Prompt user for reboot or not. If not, then don't prompt.
        /// </summary>
        public bool PromptForReboot
        {
            get
            {
                return m_PromptForReboot;
            }
            set
            {
                m_PromptForReboot = value;
            }
        }
        /// <summary>
        /// Property Description: Pause the quarantine operation
        /// </summary>
        public bool PauseQuarantine
        {
            get
            {
                return m_PauseQuarantine;
            }
            set
            {
                m_PauseQuarantine = value;
            }
        }
        /// <summary>
        /// Property Description: Quarantine Location where items will get quarantined
        /// </summary>
        public string QuarantineLocation
        {
            // Falls back to cGlobal.QUARANTINE_FOLDERNAME when the value is unset or empty, and
            // stores that default in the field. CompressQuarantineSpyware reads the field
            // directly, so it sees the default only after this getter has run, which
            // CreateBackupDir does.
            get
            {
                if (string.IsNullOrEmpty(m_QuarantineLocation))
                {
                    m_QuarantineLocation = cGlobal.QUARANTINE_FOLDERNAME;
                }
                return m_QuarantineLocation;
            }
            set
            {
                m_QuarantineLocation = value;
            }
        }
        /// <summary>
        /// Property Description: Path of individual spyware quarantine folder
        /// </summary>
        public string QuarantineCurrentLocation
        {
            get
            {
                return m_QuarantineCurrentLocation;
            }
            set
            {
                m_QuarantineCurrentLocation = value;
            }
        }

        /// <summary>
        /// Property Description: Path of Index file which contains all the quarantined items information
        /// </summary>
        public string QuarantineIndexFile
        {
            get
            {
                return m_QuarantineIndexFile;
            }
            set
            {
                m_QuarantineIndexFile = value;
            }
        }
        /// <summary>
        /// Property Description: Path of compressed file
        /// </summary>
        public string QuarantineCompressedFile
        {
            get
            {
                return m_QuarantineCompressedFile;
            }
            set
            {
                m_QuarantineCompressedFile = value;
            }
        }
        /// <summary>
        /// Property Description: Set AbortQuarantine property to true in order to stop or break the quarantining process
        /// </summary>
        public bool AbortQuarantine
        {
            get
            {
                return m_AbortQuarantine;
            }
            set
            {
                m_AbortQuarantine = value;
            }
        }

        /// <summary>
        /// Delegate definition for showing current progress of quarantine operation
        /// </summary>
        public delegate void delShowQuarantineProgress(cProgressArgs oProgressArgs);
        /// <summary>
        /// Raised through ExposeDelegateProperties once per handled file, process or registry item
        /// during QuarantineItem, when a handler is attached.
        /// </summary>
        public event delShowQuarantineProgress oShowQuarantineProgressEvent;

        /// <summary>
        /// Delegate definition for showing progress of quarantine operation after its finished
        /// </summary>
        public delegate void delShowQuarantineProgressFinished(bool bFinished);
        /// <summary>
        /// Raised with true at the end of QuarantineItem, even when no infections were reported. It
        /// is not raised when an exception reaches the outer catch.
        /// </summary>
        public event delShowQuarantineProgressFinished oShowQuarantineProgressFinishedEvent;

        /// <summary>
        /// Delegate definition for showing "Restore" operation message before starting
        /// </summary>
        public delegate void delShowQuarantineRestoreInit(string sMessage);
        /// <summary>
        /// Raised once at the start of QuarantineRestoreItems with the please-wait text, before any
        /// row is read.
        /// </summary>
        public event delShowQuarantineRestoreInit oShowQuarantineRestoreInitEvent;



        /// <summary>
        /// Delegate definition for showing progress of "Restore" operation
        /// </summary>
        public delegate void delShowQuarantineRestoreProgress(cProgressArgs oProgressArgs);
        public event delShowQuarantineRestoreProgress oShowQuarantineRestoreProgressEvent;

        /// <summary>
        /// Delegate definition for showing progress of "Restore" operation after its finished
        /// </summary>
        public delegate void delShowQuarantineRestoreFinished(string sMessage);
        /// <summary>
        /// Raised after the restore loop with a success or error message, and also when no rows
        /// matched. It is not raised when the user declines the confirmation or when abort stops
        /// the loop.
        /// </summary>
        public event delShowQuarantineRestoreFinished oShowQuarantineRestoreFinishedEvent;

        //Utils Class
        private ScanEngine.Utils.CUtils oUtils;
        /// <summary>
        /// Builds one archive per threat folder after that threat's items are copied in, and
        /// extracts single entries from those archives on restore.
        /// </summary>
        private ScanEngine.Utils.cXceedZip oXceedZip;
        //Delete
        private cNativeDelete oNatDetele;
        //Data Base Connection Class
        private ScanEngine.Data.cSQliteFunction oDbf;
        /// <summary>
        /// Created the first time a registry item is backed up. It holds each threat name with a
        /// registry backup once.
        /// </summary>
        private List<string> lsRegistryQuarantineSpyware;
        /// <summary>
        /// Maps a threat name, as returned by EncryptString on the stored name column, to its
        /// master-table ID. GetExistingQuarantineSpywareIds loads it and InsertQItemInDB adds to
        /// it, so each threat gets only one new master row per run.
        /// </summary>
        private Dictionary<string, int> dExistingQMID;
        /// <summary>
        /// Folder items collected during quarantine. Their files and then the folders themselves
        /// are deleted together in QuarantineAllFolderItems, after every item of every threat has
        /// been processed.
        /// </summary>
        private List<cFoundItems> lsQuarantineFolderList;
        /// <summary>
        /// Delegate definition for showing "Delete" operation message before starting
        /// </summary>
        public delegate void delShowQuarantineDeleteInit(string sMessage);
        /// <summary>
        /// Delegate definition for showing progress of "Delete" operation
        /// </summary>
        public delegate void delShowQuarantineDeleteProgress(cProgressArgs oProgressArgs);
        /// <summary>
        /// Delegate definition for showing progress of "Delete" operation after its finished
        /// </summary>
        public delegate void delShowQuarantineDeleteFinished(string sMessage);
        /// <summary>
        /// Delegate definition for confirmation from user to proceed with quarantining
        /// </summary>
        /// <param name="sQuestion"></param>
        /// <returns></returns>
        public delegate bool delAskForConfirmation(string sQuestion);
        /// <summary>
        /// Delegate definition for confirmation for deleting compressed packages
        /// </summary>
        /// <param name="sQuestion"></param>
        /// <returns></returns>
        public delegate bool delAskForCompressedDelConfirmation(string sQuestion);


        public event delShowQuarantineDeleteInit oShowQuarantineDeleteInitEvent;
        public event delShowQuarantineDeleteProgress oShowQuarantineDeleteProgressEvent;
        public event delShowQuarantineDeleteFinished oShowQuarantineDeleteFinishedEvent;
        /// <summary>
        /// Asked before restoring or deleting all items, that is, when no names are passed. If no
        /// handler is attached, the operation goes ahead without asking.
        /// </summary>
        public event delAskForConfirmation oAskForConfirmationEvent;
        /// <summary>
        /// Asked once per compressed package. If no handler is attached, packed items go straight
        /// through the normal file quarantine path.
        /// </summary>
        public event delAskForCompressedDelConfirmation oAskForCompressedDelConfirmationEvent;

        /// <summary>
        /// Constructor
        /// </summary>
        public cQuarantineSpyware()
        {
            this.oRegToDelete = new List<KeyValuePair<string, string>>();
            this.oRegToAdd = new List<cFoundItems>();
            this.oRegValueDataToReplace = new List<cFoundItems>();
            this.lQuarantine_Compressed_File_List = new List<KeyValuePair<string, bool>>();
            // The fixed seed gives repeatable numbers per instance; the date-time part of the
            // backup name keeps names apart across runs.
            this.oRandomClass = new Random(1000);
            this.oNatDetele = new cNativeDelete();
            this.oUtils = new ScanEngine.Utils.CUtils();
            this.oXceedZip = new ScanEngine.Utils.cXceedZip();
            this.oDbf = new ScanEngine.Data.cSQliteFunction();
            this.lsQuarantineFolderList = new List<cFoundItems>();
            try
            {
                // Despite the variable's name, this is the path of the database file in the
                // application data folder. An empty file is created when it is missing so the
                // connection has something to open.
                string sConnectionString = System.IO.Path.Combine(this.oUtils.getAppDataApplicationPath(), cGlobal.FILE_SQL_DB_NAME);
                if (!System.IO.File.Exists(sConnectionString))
                {
                    SQLiteConnection.CreateFile(sConnectionString);
                }
                this.oDbf.CreateConnection(sConnectionString);
                if (this.oDbf.DatabaseConnection.State == System.Data.ConnectionState.Closed)
                {
                    this.oDbf.DatabaseConnection.Open();
                }
                // GetSchema lists the existing tables, and each CREATE runs only when its table is
                // absent. Constructing the class again therefore leaves existing quarantine rows
                // untouched.
                DataTable _Tables = this.oDbf.DatabaseConnection.GetSchema("Tables");
                if (_Tables.Select("TABLE_NAME='" + cGlobal.QUARANTINE_SPYWAREMASTER_TBL.ToUpper() + "'").Length == 0)
                {
                    // deleteData is used here as a general non-query call to run the CREATE
                    // statement.
                    this.oDbf.deleteData(cSQLQueries.CreateQuarantineSpywareMasterTable);
                }
                if (this.oDbf.DatabaseConnection.State == System.Data.ConnectionState.Closed)
                {
                    this.oDbf.DatabaseConnection.Open();
                }
                _Tables = this.oDbf.DatabaseConnection.GetSchema("Tables");
                if (_Tables.Select("TABLE_NAME='" + cGlobal.QUARANTINE_TBL.ToUpper() + "'").Length == 0)
                {
                    this.oDbf.deleteData(cSQLQueries.CreateQuarantineTable);
                }
                if (this.oDbf.DatabaseConnection.State == System.Data.ConnectionState.Open)
                {
                    this.oDbf.DatabaseConnection.Close();
                }

                // After setup the connection is closed and replaced by a new, unopened connection
                // built from the same connection string.
                this.oDbf.oConnection = new SQLiteConnection(this.oDbf.DatabaseConnectionString);
            }
            catch (Exception ex)
            {
                // Setup failures are only logged, and construction still completes.
                this.oUtils.WriteToFile("Init() : " + ex.Message);
            }
        }
        /// <summary>
        /// Method Description: Expose the Delegate methods for public access
        /// </summary>
        /// <param name="CustomMessage"></param>
        /// <param name="PrintOnNewLine"></param>
        /// <param name="sFileName"></param>
        /// <param name="Progress"></param>
        /// <param name="MaxCount"></param>
        public void ExposeDelegateProperties(string CustomMessage, bool PrintOnNewLine, string sFileName, int Progress, int MaxCount)
        {
            // The args object is created on first use and reused afterwards. Its fields are filled
            // and the event raised only when a handler is attached, so without a handler the call
            // does nothing else.
            if (this.oProgressArgsClass == null)
            {
                this.oProgressArgsClass = new cProgressArgs();
            }
            if (this.oShowQuarantineProgressEvent != null)
            {
                this.oProgressArgsClass.CustomMessage = CustomMessage;
                this.oProgressArgsClass.PrintOnNewLine = PrintOnNewLine;
                this.oProgressArgsClass.ScanItem = sFileName;
                this.oProgressArgsClass.MaxCount = MaxCount;
                this.oProgressArgsClass.Progress = Progress;
                this.oShowQuarantineProgressEvent.Invoke(this.oProgressArgsClass);
            }
        }
        /// <summary>
        /// Method Description: Expose the Delegate methods for public access
        /// </summary>
        /// <param name="CustomMessage"></param>
        /// <param name="PrintOnNewLine"></param>
        /// <param name="sFileName"></param>
        /// <param name="Progress"></param>
        /// <param name="MaxCount"></param>
        public void ExposeQRDelegateProperties(string CustomMessage, bool PrintOnNewLine, string sFileName, int Progress, int MaxCount)
        {
            // Fills the same shared args object as the quarantine and delete variants, but raises
            // the restore progress event. Restore code calls it with (i + 1) and the row count.
            if (this.oProgressArgsClass == null)
            {
                this.oProgressArgsClass = new cProgressArgs();
            }
            if (this.oShowQuarantineRestoreProgressEvent != null)
            {
                this.oProgressArgsClass.CustomMessage = CustomMessage;
                this.oProgressArgsClass.PrintOnNewLine = PrintOnNewLine;
                this.oProgressArgsClass.ScanItem = sFileName;
                this.oProgressArgsClass.MaxCount = MaxCount;
                this.oProgressArgsClass.Progress = Progress;
                this.oShowQuarantineRestoreProgressEvent.Invoke(this.oProgressArgsClass);
            }
        }
        /// <summary>
        /// Method Description: Expose the Delegate methods for public access
        /// </summary>
        /// <param name="CustomMessage"></param>
        /// <param name="PrintOnNewLine"></param>
        /// <param name="sFileName"></param>
        /// <param name="Progress"></param>
        /// <param name="MaxCount"></param>
        public void ExposeQDDelegateProperties(string CustomMessage, bool PrintOnNewLine, string sFileName, int Progress, int MaxCount)
        {
            // Fills the same shared args object and raises the delete progress event.
            // QuarantineDeleteItems passes the zero-based row index as Progress and i + 1 only
            // inside the message text.
            if (this.oProgressArgsClass == null)
            {
                this.oProgressArgsClass = new cProgressArgs();
            }
            if (this.oShowQuarantineDeleteProgressEvent != null)
            {
                this.oProgressArgsClass.CustomMessage = CustomMessage;
                this.oProgressArgsClass.PrintOnNewLine = PrintOnNewLine;
                this.oProgressArgsClass.ScanItem = sFileName;
                this.oProgressArgsClass.MaxCount = MaxCount;
                this.oProgressArgsClass.Progress = Progress;
                this.oShowQuarantineDeleteProgressEvent.Invoke(this.oProgressArgsClass);
            }
        }
        /// <summary>
        ///Method Description: Get a list of all found infected item from scanning class.
        ///Iterate through each of them to quarantine.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="oDictInfectedItems"></param>
        /// <param name="nTotalInfectionsFound"></param>
        public void QuarantineItem<T>(ref Dictionary<T, List<cFoundItems>> oDictInfectedItems, int nTotalInfectionsFound, bool checkForRegisteredVersion = true)
        {
            try
            {
                // Every per-run queue is reset first, so a second call on the same instance does
                // not replay the previous run's registry work or package answers.
                this.lQuarantine_Compressed_File_List.Clear();
                if (this.oRegToDelete == null)
                {
                    this.oRegToDelete = new List<KeyValuePair<string, string>>();
                }
                else
                {
                    this.oRegToDelete.Clear();
                }
                if (this.oRegValueDataToReplace == null)
                {
                    this.oRegValueDataToReplace = new List<cFoundItems>();
                }
                else
                {
                    this.oRegValueDataToReplace.Clear();
                }
                if (this.oRegToAdd == null)
                {
                    this.oRegToAdd = new List<cFoundItems>();
                }
                else
                {
                    this.oRegToAdd.Clear();
                }
                // Index counts the items actually handled across all threats and supplies the "n
                // of total" in progress messages. It is used only for display.
                int Index = 0;
                // With no reported infections, the database, folder and registry steps are all
                // skipped, but the finished event still fires.
                if (nTotalInfectionsFound > 0)
                {
                    cLastScanLogDetails _LastScanLogDetails = new cLastScanLogDetails();
                    int nQuarantinedCount = 0;
                    // Reset at the start of each run. Any later step that queues work for reboot
                    // sets it back to true.
                    cGlobal.SHOW_REBOOT_CLEAN_MESSAGE = false;
                    bool bbreakForquarantine = false;

                    // Must run before any InsertQItemInDB call, because that method reads
                    // dExistingQMID directly.
                    this.GetExistingQuarantineSpywareIds();
                    // The 1=0 condition selects no rows from the quarantine table. Rows staged
                    // afterwards in oDbf.oDsUpdate.Tables[0] are written by UpdateViaDataSet at
                    // the end of the run.
                    this.oDbf.FillBlankDataSet("Select * from " + cGlobal.QUARANTINE_TBL + " where 1=0");
                    foreach (KeyValuePair<T, List<cFoundItems>> oPair in oDictInfectedItems)
                    {
                        // The pause is checked once per threat, so a threat whose items have
                        // already started is finished before the pause takes effect.
                        while (this.m_PauseQuarantine)
                        {
                            Thread.Sleep(200);
                        }
                        // When abort is set, the loop stops before the next threat. Folder
                        // deletion, the registry pass and UpdateViaDataSet still run for the items
                        // already handled.
                        if (this.m_AbortQuarantine || bbreakForquarantine)
                        {
                            break;
                        }
                        // A threat is entered when its first item is a Windows setting, or when
                        // that first item is neither Skipped nor Ignored. The first element is
                        // read without a count check, so an empty item list throws and ends the
                        // run in the outer catch.
                        if (oPair.Value[0].FoundArea == cEnums.eScanArea.WindowsSettings || (oPair.Value[0].ActionPerformed != cEnums.eActionType.Skipped && oPair.Value[0].ActionPerformed != cEnums.eActionType.Ignored))
                        {
                            foreach (var oFoundItem in oPair.Value)
                            {//Start Item Iteration
                                // Items outside Windows settings pass this test whatever their
                                // action. Windows-setting items pass only when they are neither
                                // Skipped nor Ignored.
                                if (oFoundItem.FoundArea != cEnums.eScanArea.WindowsSettings || (oFoundItem.ActionPerformed != cEnums.eActionType.Skipped && oFoundItem.ActionPerformed != cEnums.eActionType.Ignored))
                                {
                                    Index += 1;//Increment before quarantining
                                    // Cookies and file-system items take the file path. Process,
                                    // registry and Windows-settings items are handled in the
                                    // branches below.
                                    if (oFoundItem.FoundArea.Equals(cEnums.eScanArea.Cookies) || oFoundItem.FoundArea.Equals(cEnums.eScanArea.FileSystem))
                                    {
                                        // Packed items are decided per package path. The first
                                        // item from a package asks the user; later items look up
                                        // the stored answer.
                                        if (oFoundItem.PackedType == cEnums.ePackedType.CompressedZip)
                                        {
                                            if (this.lQuarantine_Compressed_File_List.Count(x => x.Key == oFoundItem.Value_1) == 0)
                                            {
                                                if (this.oAskForCompressedDelConfirmationEvent != null)
                                                {
                                                    // On yes, the package is remembered as accepted, and
                                                    // the item is only marked Quarantine and skips the
                                                    // file steps. On no, the answer is stored and the
                                                    // item falls through to the normal file quarantine
                                                    // below.
                                                    if (this.oAskForCompressedDelConfirmationEvent.Invoke(string.Format(cResourceManager.LoadString("sIsPkgQuarantineConfirmation"), oFoundItem.Value_1)))
                                                    {
                                                        this.lQuarantine_Compressed_File_List.Add(new KeyValuePair<string, bool>(oFoundItem.Value_1, true));
                                                        oFoundItem.ActionPerformed = cEnums.eActionType.Quarantine;
                                                        continue;
                                                    }
                                                    else
                                                    {
                                                        this.lQuarantine_Compressed_File_List.Add(new KeyValuePair<string, bool>(oFoundItem.Value_1, false));
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // A stored yes marks the item Quarantine without
                                                // touching it. A stored no lets it fall through to
                                                // the normal file path.
                                                if (this.lQuarantine_Compressed_File_List.Where(x => x.Key == oFoundItem.Value_1).First().Value)
                                                {
                                                    nQuarantinedCount += 1;
                                                    oFoundItem.ActionPerformed = cEnums.eActionType.Quarantine;
                                                    continue;
                                                }
                                            }
                                        }
                                        this.oUtils.KillProcessSystemItem(oFoundItem);
                                        // True means the file was backed up and deleted, or was
                                        // queued for deletion at reboot, and a row was staged. It
                                        // also means the path was not found at all. False marks
                                        // the item Quarantine_Failed.
                                        if (this.QuarantineFileSystemItem(oFoundItem))
                                        {
                                            nQuarantinedCount += 1;
                                            oFoundItem.ActionPerformed = cEnums.eActionType.Quarantine;
                                            ExposeDelegateProperties(string.Format(cResourceManager.LoadString("sQuarantinedItemMessage"), oFoundItem.Value_1, Index, nTotalInfectionsFound), false, oFoundItem.Value_1, Index, nTotalInfectionsFound);
                                        }
                                        else
                                        {
                                            oFoundItem.ActionPerformed = cEnums.eActionType.Quarantine_Failed;
                                            ExposeDelegateProperties(string.Format(cResourceManager.LoadString("sFailedQuarantineMessage"), oFoundItem.Value_1, Index, nTotalInfectionsFound), false, oFoundItem.Value_1, Index, nTotalInfectionsFound);
                                        }
                                    }
                                    else if (oFoundItem.FoundArea == cEnums.eScanArea.Memory)
                                    {
                                        // Process items are marked Quarantine whatever
                                        // QuarantineFileSystemItem returns.
                                        ExposeDelegateProperties(string.Format(cResourceManager.LoadString("sQuarantiningProcessMessage"), oFoundItem.Value_1 + oFoundItem.Value_2, Index, nTotalInfectionsFound), false, oFoundItem.Value_1, Index, nTotalInfectionsFound);
                                        this.oUtils.KillProcessSystemItem(oFoundItem);
                                        this.QuarantineFileSystemItem(oFoundItem);
                                        nQuarantinedCount += 1;
                                        oFoundItem.ActionPerformed = cEnums.eActionType.Quarantine;
                                    }
                                    else if (oFoundItem.FoundArea.Equals(cEnums.eScanArea.Registry) || oFoundItem.FoundArea.Equals(cEnums.eScanArea.RegistryValueData))
                                    {
                                        // QuarantineRegistryItem only backs up and queues. The
                                        // actual delete or rewrite happens in
                                        // DeleteQurantineRegistryAfterBackup after every threat is
                                        // done, so items marked here are still unchanged at this
                                        // point.
                                        ExposeDelegateProperties(string.Format(cResourceManager.LoadString("sCleaningRegMessage"), oFoundItem.Value_1 + oFoundItem.Value_2, Index, nTotalInfectionsFound), false, oFoundItem.Value_2, Index, nTotalInfectionsFound);
                                        QuarantineRegistryItem(oFoundItem);
                                        nQuarantinedCount += 1;
                                        oFoundItem.ActionPerformed = cEnums.eActionType.Quarantine;
                                    }
                                    else if (oFoundItem.FoundArea.Equals(cEnums.eScanArea.WindowsSettings))
                                    {
                                        // Windows-settings repairs take the same backup-and-queue
                                        // route. Their queue (delete, rewrite or add) depends on
                                        // ActionToPerform.
                                        ExposeDelegateProperties(string.Format(cResourceManager.LoadString("sRepairingRegMessage"), oFoundItem.Value_1 + oFoundItem.Value_2, Index, nTotalInfectionsFound), false, oFoundItem.Value_2, Index, nTotalInfectionsFound);
                                        QuarantineRegistryItem(oFoundItem);
                                        nQuarantinedCount += 1;
                                        oFoundItem.ActionPerformed = cEnums.eActionType.Quarantine;
                                    }
                                }
                            }//End Item Iteration
                            //Compress The Quarantine Folder
                            this.CompressQuarantineSpyware(oPair.Key.ToString());
                        }
                    }//End Item Iteration
                    //Quarantine submitted folder items. Irrespective of folders
                    //create another quarantine folder before compression
                    this.QuarantineAllFolderItems();
                    //Start: Step 4: Delete Registry
                    this.DeleteQurantineRegistryAfterBackup();
                    // Staged item rows reach the database only here. An exception earlier in the
                    // run jumps to the outer catch and skips this write. Master-table changes made
                    // by InsertQItemInDB have already been executed directly by then.
                    this.oDbf.UpdateViaDataSet();
                }
                if (this.oShowQuarantineProgressFinishedEvent != null)
                {
                    this.oShowQuarantineProgressFinishedEvent.Invoke(true);
                }
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile("QuarantineItem() : " + ex);
            }
        }
        /// <summary>
        /// Method Description: Create base dir for quarantine
        /// </summary>
        /// <param name="SpywareName"></param>
        /// <returns></returns>
        private bool CreateBackupDir(ref string SpywareName)
        {
            // The ref parameter is replaced by its encoded form. Callers then use that same
            // encoded name for the folder, for InsertQItemInDB and as the dExistingQMID key.
            try
            {
                //Encode
                SpywareName = this.oUtils.EncodeSpywareName(SpywareName);
                this.m_QuarantineCurrentLocation = System.IO.Path.Combine(this.QuarantineLocation, SpywareName);
                // An existing folder is reused, so all items of one threat land in the same folder
                // and later go into the same archive.
                if (!System.IO.Directory.Exists(this.m_QuarantineCurrentLocation))
                {
                    System.IO.Directory.CreateDirectory(this.m_QuarantineCurrentLocation);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Returns false only when an exception is thrown, for example when the folder
                // cannot be created. m_QuarantineCurrentLocation may already hold the new path by
                // then.
                this.oUtils.WriteToFile("CreateBackupDir() : " + ex);
                return false;
            }
        }
        /// <summary>
        /// Method Description: To quarantine submitted item list.
        /// </summary>
        internal void QuarantineAllFolderItems()
        {
            // Works in two passes: first every file under every collected folder is deleted, then
            // the folders are removed with a recursive delete in descending path order.
            try
            {
                //First delete all the sub folders and files inside the folder
                foreach (cFoundItems FolderItem in this.lsQuarantineFolderList)
                {
                    try
                    {
                        if (System.IO.Directory.Exists(FolderItem.Value_1))
                        {
                            // Despite the variable's name, these are the files, not folders, from
                            // the folder and all of its subfolders.
                            List<string> DirsToDelete = Directory.GetFiles(FolderItem.Value_1, "*.*", SearchOption.AllDirectories).ToList();
                            if (DirsToDelete.Count > 0)
                            {
                                //Delete all files one by one
                                foreach (var item in DirsToDelete)
                                {
                                    try
                                    {
                                        System.IO.File.Delete(item);
                                    }
                                    catch (Exception ex)
                                    {
                                        this.oUtils.WriteToFile("QuarantineAllFolderItems() : " + ex.Message);
                                        // A file that cannot be deleted now is handed to native
                                        // delete under the item's threat name. If native delete
                                        // accepts it, the reboot message flag is raised.
                                        bool NativeDeleteRetVal = this.oNatDetele.AddFileToNativeDelete(FolderItem.SpywareName, item, cNativeDelete.eNativeDeleteType.NATIVE_ENTRY_FILE, cNativeDelete.eNativeDeleteAction.NATIVE_ACTION_DELETE);
                                        if (cGlobal.SHOW_REBOOT_CLEAN_MESSAGE == false)
                                        {
                                            if (NativeDeleteRetVal)
                                            {
                                                cGlobal.SHOW_REBOOT_CLEAN_MESSAGE = NativeDeleteRetVal;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        this.oUtils.WriteToFile("QuarantineAllFolderItems() : " + ex.Message);
                    }
                }
                //Now delete all folders in descending order of their path
                lsQuarantineFolderList.SortDescending(x => x.Value_1);
                foreach (cFoundItems FolderItem in this.lsQuarantineFolderList)
                {
                    try
                    {
                        System.IO.Directory.Delete(FolderItem.Value_1, true);
                    }
                    catch (Exception ex)
                    {
                        this.oUtils.WriteToFile("QuarantineAllFolderItems() DelFolder : " + ex.Message);
                        // A folder that cannot be removed now is queued as a folder entry for
                        // native delete, with the same handling of the reboot flag as for files.
                        bool NativeDeleteRetVal = this.oNatDetele.AddFileToNativeDelete(FolderItem.SpywareName, FolderItem.Value_1, cNativeDelete.eNativeDeleteType.NATIVE_ENTRY_FOLDER, cNativeDelete.eNativeDeleteAction.NATIVE_ACTION_DELETE);
                        if (cGlobal.SHOW_REBOOT_CLEAN_MESSAGE == false)
                        {
                            if (NativeDeleteRetVal)
                            {
                                cGlobal.SHOW_REBOOT_CLEAN_MESSAGE = NativeDeleteRetVal;
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile("QuarantineFolderItem() : " + ex.Message);
            }
        }
        /// <summary>
        /// Method Description: Check if wow file system redirection is applicable
        /// </summary>
        /// <param name="oItem"></param>
        /// <returns></returns>
        public bool CheckIfFsRedirectionIsRequired(cFoundItems oItem)
        {
            try
            {
                // This is a case-insensitive substring test. 'C:\Windows\System32\x.dll' matches,
                // but a path ending in '\System32' with no trailing separator does not.
                if (oItem.Value_1.ToLower().IndexOf("\\system32\\") > -1)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile("CheckIfFsRedirectionIsRequired() : " + ex.Message);
            }
            return false;
        }
        /// <summary>
        /// Method Description: Store the original file to quarantine folder, and delete the original file.
        /// </summary>
        /// <param name="oFoundItem"></param>
        private bool QuarantineFileSystemItem(cFoundItems oFoundItem)
        {
            bool result = false;
            try
            {
                //Create spyware quarantine folder and get its name
                string sSpywareName = oFoundItem.SpywareName;
                // If the threat folder cannot be created, the method returns false at once and the
                // item is reported as failed.
                result = this.CreateBackupDir(ref sSpywareName);
                if (!result)
                {
                    return result;
                }
                // The backup name is Value_2, then the current time as ddMMyyyyhhmmss, then a
                // random integer, then '.zip'. For example, Value_2 'a.exe' gives 'a.exe' followed
                // by 14 digits, the random digits and '.zip'. Because hh is the 12-hour clock, the
                // same morning and afternoon time give equal digits, and only the random part
                // separates them.
                string sBackUpFile = string.Format(@"{0}{1}{2}{3}", oFoundItem.Value_2, DateTime.Now.ToString("ddMMyyyyhhmmss"), oRandomClass.Next(), ".zip");
                //Full path - backup file
                string sBackUpFilePath = System.IO.Path.Combine(this.m_QuarantineCurrentLocation, sBackUpFile);
                //Full folder path for compression - quarantine file
                string sCompFile = this.m_QuarantineCurrentLocation + cGlobal.QUARANTINE_FILE_EXT;
                //Folder Type
                if (oFoundItem.FoundType == cEnums.eDbType.Folders)
                {
                    // Folder items are only recorded here, with an empty backup name. Their
                    // contents are deleted later by QuarantineAllFolderItems. A folder that no
                    // longer exists still gets a row but is not queued for deletion.
                    if (System.IO.Directory.Exists(oFoundItem.Value_1))
                    {
                        lsQuarantineFolderList.Add(oFoundItem);//Now we will delete all of the folders in one go afterwards. As they also may contain viruses.
                    }
                    result = InsertQItemInDB(sSpywareName, sCompFile, string.Empty, oFoundItem.Value_1, oFoundItem.FoundType);
                    sCompFile = null;
                    sBackUpFilePath = null;
                    sBackUpFile = null;
                    return result;
                }
                //File Type
                else
                {
                    bool bDisableFsRedirection = false;
                    try
                    {
                        // Redirection is switched off only when the path is missing in the current
                        // view and contains \system32\. The finally below switches it back on at
                        // every exit from this block, including the early returns.
                        if (!System.IO.File.Exists(oFoundItem.Value_1) && CheckIfFsRedirectionIsRequired(oFoundItem))//Requring 32 bit processing
                        {
                            cWin32APIs.DisableWin64FsRedirection();
                            bDisableFsRedirection = true;
                            this.oUtils.WriteToFile("Disabling File System Redirection For " + oFoundItem.Value_1);
                        }
                        //First Confirm the file path
                        if (System.IO.File.Exists(oFoundItem.Value_1))
                        {
                            System.IO.FileInfo _File = new System.IO.FileInfo(oFoundItem.Value_1);
                            try
                            {
                                //Normal Quarantine Process
                                _File.CopyTo(sBackUpFilePath);
                                //Fix .NET File Attribute Denied Issues.
                                try
                                {

                                    // Setting Normal attributes on the backup and on the original
                                    // lets the delete below work on read-only files. A failure
                                    // here is only logged, and the delete is still attempted.
                                    System.IO.File.SetAttributes(sBackUpFilePath, System.IO.FileAttributes.Normal);
                                    System.IO.File.SetAttributes(oFoundItem.Value_1, System.IO.FileAttributes.Normal);
                                }
                                catch (Exception attribEx)
                                {
                                    this.oUtils.WriteToFile(String.Format("{0}Cannot Set Normal Attribute For {1} Additional Details : {2}", this, oFoundItem.Value_1, attribEx.Message));
                                }
                                // The original is deleted only after the copy has succeeded, so
                                // the backup already sits in the threat folder before the source
                                // goes.
                                _File.Delete();
                                _File = null;
                                result = true;
                            }
                            catch (Exception ex)
                            {
                                // If the copy or the delete throws, the file is queued for native
                                // delete and also marked for removal at reboot through MoveFileEx.
                                // The result then reflects only whether the native queue accepted
                                // the file, and a row is still staged when it did.
                                result = this.oNatDetele.AddFileToNativeDelete(oFoundItem.SpywareName, oFoundItem.Value_1, cNativeDelete.eNativeDeleteType.NATIVE_ENTRY_FILE, cNativeDelete.eNativeDeleteAction.NATIVE_ACTION_DELETE);
                                cWin32APIs.MoveFileExForRebootClean(oFoundItem.Value_1);
                                if (result == false)
                                {
                                    this.oUtils.WriteToFile(String.Format("{0} : {1} [{2}]", this, oFoundItem.Value_1, ex.Message));
                                }
                                if (cGlobal.SHOW_REBOOT_CLEAN_MESSAGE == false)
                                {
                                    if (result)
                                    {
                                        cGlobal.SHOW_REBOOT_CLEAN_MESSAGE = result;
                                    }
                                }
                            }
                            finally
                            {
                                if (_File != null)
                                {
                                    _File = null;
                                }
                            }
                            // A row is staged only for a file that was backed up or queued. The
                            // archive path stored in the row is the threat folder plus
                            // QUARANTINE_FILE_EXT, which CompressQuarantineSpyware creates later.
                            if (result)
                            {
                                result = this.InsertQItemInDB(sSpywareName, sCompFile, sBackUpFile, oFoundItem.Value_1, oFoundItem.FoundType);
                            }
                            sCompFile = null;
                            sBackUpFilePath = null;
                            sBackUpFile = null;

                        }
                        else if (oFoundItem.PackedType == cEnums.ePackedType.CompressedZip)
                        {
                            // The file is not on disk here, so it is looked up among the rows
                            // already added in this run by its encrypted path. Its
                            // archive name is then reused for the new row.
                            DataRow[] _Row = this.oDbf.oDsUpdate.Tables[0].Select("FQPath='" + this.oUtils.EncryptString(oFoundItem.Value_1) + "'");
                            // If no row staged earlier in this run has the path, nothing is staged
                            // and the method returns false.
                            if (_Row.Length == 0)
                            {
                                this.oUtils.WriteToFile("QFE Lookup Failed for : " + oFoundItem.Value_1);
                                return result;
                            }
                            //Now add it in the database
                            string sOriginalFile = this.oUtils.EncryptString(Convert.ToString(_Row[0]["QBFileName"]));
                            // The new row reuses the archive name read back from the earlier row.
                            // The backup name generated for this item becomes its entry name.
                            result = this.InsertQItemInDB(sSpywareName, sOriginalFile, sBackUpFile, oFoundItem.Value_1, oFoundItem.FoundType);
                            sCompFile = null;
                            sBackUpFilePath = null;
                            sBackUpFile = null;

                            _Row = null;
                        }
                        else
                        {
                            //We dont care if we get this type fo error
                            result = true;
                            // A file that is missing and not packed counts as handled: true is
                            // returned with no row staged, so the caller marks it Quarantine.
                            this.oUtils.WriteToFile("QuarantineFileSystemItem() : Item Not Found : " + oFoundItem.Value_1);
                            return result;
                        }
                    }
                    finally
                    {
                        if (bDisableFsRedirection)
                        {
                            this.oUtils.WriteToFile("Enabling File System Redirection For " + oFoundItem.Value_1);
                            cWin32APIs.EnableWin64FsRedirection();
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception outside the inner blocks, including one from the row lookup or the
                // insert, returns false.
                this.oUtils.WriteToFile("QuarantineFileSystemItem() : " + ex.Message);
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Method Description: To quarantine reported folder item
        /// </summary>
        /// <param name="oFoundItem"></param>
        internal void QuarantineFolderItem(cFoundItems oFoundItem)
        {
            // Like QuarantineFileSystemItem, but it moves the file into the threat folder instead
            // of copying and deleting. It does not kill processes, switch off redirection or fall
            // back to reboot deletion, and it returns nothing.
            try
            {
                string sSpywareName = oFoundItem.SpywareName;
                this.CreateBackupDir(ref sSpywareName);
                // Uses the same backup naming as QuarantineFileSystemItem: Value_2, the
                // ddMMyyyyhhmmss time, a random integer and '.zip'.
                string sBackUpFile = string.Format("{0}{1}{2}{3}", oFoundItem.Value_2, DateTime.Now.ToString("ddMMyyyyhhmmss"), oRandomClass.Next(), ".zip");
                string sBackUpFilePath = System.IO.Path.Combine(this.m_QuarantineCurrentLocation, sBackUpFile);
                string sCompFile = this.m_QuarantineCurrentLocation + cGlobal.QUARANTINE_FILE_EXT;

                //Start: Folder Type
                if (oFoundItem.FoundType == cEnums.eDbType.Folders)
                {
                    // Folders are only queued for QuarantineAllFolderItems. No row is staged for
                    // them here.
                    lsQuarantineFolderList.Add(oFoundItem);
                }
                else if (System.IO.File.Exists(oFoundItem.Value_1))//File Type
                {
                    System.IO.FileInfo oFileInfo = new System.IO.FileInfo(oFoundItem.Value_1);
                    
                    // Attributes are reset to Normal before MoveTo, so read-only files can be
                    // moved into the threat folder.
                    oFileInfo.Attributes = System.IO.FileAttributes.Normal;
                    oFileInfo.MoveTo(sBackUpFilePath);
                    this.InsertQItemInDB(sSpywareName, sCompFile, sBackUpFile, oFoundItem.Value_1, oFoundItem.FoundType);
                    sCompFile = null;
                    sBackUpFilePath = null;
                    sBackUpFile = null;
                }
                else if (oFoundItem.PackedType == cEnums.ePackedType.CompressedZip)
                {
                    // Searches the rows staged in this run for the lower-cased item path and
                    // reuses the matching row's archive name.
                    DataRow[] _Row = this.oDbf.oDsUpdate.Tables[0].Select("FQPath='" + oFoundItem.Value_1.ToLower() + "'");
                    if (_Row.Length == 0)
                    {
                        this.oUtils.WriteToFile("Folder QFE Lookup Failed For : " + oFoundItem.Value_1);
                        return;
                    }

                    //Now add it in the database
                    string sOriginalFile = Convert.ToString(_Row[0]["QBFileName"]);
                    this.InsertQItemInDB(sSpywareName, sOriginalFile, sBackUpFile, oFoundItem.Value_1, oFoundItem.FoundType);
                    sCompFile = null;
                    sBackUpFilePath = null;
                    sBackUpFile = null;
                    _Row = null;
                }
                else
                {
                    this.oUtils.WriteToFile("Dir Item Not Found : " + oFoundItem.Value_1);
                    return;
                }
                //End: Folder Type
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile("QuarantineFolderItem() : " + ex.Message);
            }
        }
        /// <summary>
        /// Method Description: Get all spyware ids like its primary key in database.
        /// </summary>
        internal void GetExistingQuarantineSpywareIds()
        {
            try
            {
                // Rebuilt from the master table on every call, so names removed from the database
                // since the last run drop out of the cache.
                this.dExistingQMID = new Dictionary<string, int>();
                // Each stored name goes through EncryptString before it becomes the key. A
                // repeated name makes Dictionary.Add throw, and the catch then leaves the cache
                // only partly filled.
                DataSet ds = this.oDbf.SelectData("Select " + cGlobal.QSM_COL_ID + "," + cGlobal.QSM_COL_NAME + " from " + cGlobal.QUARANTINE_SPYWAREMASTER_TBL);
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    //Decrypt the string
                    this.dExistingQMID.Add(this.oUtils.EncryptString(Convert.ToString(ds.Tables[0].Rows[i][cGlobal.QSM_COL_NAME])), Convert.ToInt32(ds.Tables[0].Rows[i][cGlobal.QSM_COL_ID]));
                }
                ds.Dispose();
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile("GetExistingQuarantineSpywareIds() : " + ex.Message);
            }
        }
        /// <summary>
        /// Method Description: Insert a row into the database corresponding to a quarantined item
        /// </summary>
        /// <param name="m_Spywarename"></param>
        /// <param name="m_quarantineZipPath"></param>
        /// <param name="m_QItemNewName"></param>
        /// <param name="m_QRestorePath"></param>
        /// <param name="m_FoundType"></param>
        /// <returns></returns>
        public bool InsertQItemInDB(string m_Spywarename, string m_quarantineZipPath, string m_QItemNewName, string m_QRestorePath, cEnums.eDbType m_FoundType)
        {
            bool bRetValue = false;
            try
            {
                // A known threat has its master row updated at once with a count of 1 through
                // UpdateQItemSpywareForCount. A new threat is inserted through
                // InsertQItemSpywareNameData, and the returned ID is cached, so the next item of
                // that threat in the same run takes the first branch.
                int nSpyID = 0;
                if (this.dExistingQMID.ContainsKey(m_Spywarename))
                {
                    nSpyID = this.dExistingQMID[m_Spywarename];
                    this.UpdateQItemSpywareForCount(m_Spywarename, 1);
                }
                else
                {
                    nSpyID = (int)this.oDbf.getScalar(cSQLQueries.InsertQItemSpywareNameData, oUtils.EncryptString(m_Spywarename), 1, 0, DateTime.Now);
                    this.dExistingQMID.Add(m_Spywarename, nSpyID);
                }
                //Check if already exitsts
                if (m_FoundType == cEnums.eDbType.Registry && this.oDbf.oDsUpdate.Tables[0].Select("FQPath ='" + this.oUtils.EncryptString(m_QRestorePath) + "'").Count() > 0)
                {
                    return true;
                }
                // Columns: QMID is the master ID, QBFileName the archive path, QSFPath the entry
                // name inside the archive, FQPath the path to restore to, and FType the type name.
                // Every text column passes through EncryptString before it is stored.
                DataRow _InsertRow = this.oDbf.oDsUpdate.Tables[0].NewRow();
                _InsertRow["QMID"] = nSpyID;
                _InsertRow["QBFileName"] = this.oUtils.EncryptString(m_quarantineZipPath);
                _InsertRow["QSFPath"] = this.oUtils.EncryptString(m_QItemNewName);
                _InsertRow["FQPath"] = this.oUtils.EncryptString(m_QRestorePath);
                _InsertRow["FType"] = this.oUtils.EncryptString(Convert.ToString(m_FoundType));
                // The row is only added to the staged table; it reaches the database when
                // UpdateViaDataSet runs.
                this.oDbf.oDsUpdate.Tables[0].Rows.Add(_InsertRow);

                bRetValue = true;
            }
            catch (Exception ex)
            {
                bRetValue = false;
                this.oUtils.WriteToFile("TestAndShowDatabaseData() : " + ex.Message);
            }
            return bRetValue;
        }
        /// <summary>
        /// Method Description: Update the virus count for a given spyware name
        /// </summary>
        /// <param name="m_Spywarename"></param>
        /// <param name="UpdateCount"></param>
        public void UpdateQItemSpywareForCount(string m_Spywarename, int UpdateCount)
        {
            try
            {
                // Names not in dExistingQMID are ignored. For known names, the update runs at once
                // against the database with UpdateCount and the cached ID.
                if (this.dExistingQMID.ContainsKey(m_Spywarename))
                {
                    int nSpyID = this.dExistingQMID[m_Spywarename];
                    this.oDbf.deleteData(cSQLQueries.UpdateQuarantineSpywareData, UpdateCount, nSpyID);
                }
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile("UpdateQItemSpywareForCount() : " + ex.Message);
            }
        }
        /// <summary>
        /// Method Description: Store the reported registy item as a Dat file and deleting the original registry item.
        /// </summary>
        /// <param name="oFoundItem"></param>
        private void QuarantineRegistryItem(cFoundItems oFoundItem)
        {
            try
            {
                //IsParentId can also be true for Folders , Registry Values and RunKeys which we don't wish to quarantine
                if (oFoundItem.IsParentId)
                {
                    // Only items with IsParentId set are backed up and queued. Every other
                    // registry item is left unchanged and is still marked Quarantine by the
                    // caller.
                    if (this.lsRegistryQuarantineSpyware == null)
                    {
                        this.lsRegistryQuarantineSpyware = new List<string>();
                    }
                    string sSpywareName = oFoundItem.SpywareName;
                    this.CreateBackupDir(ref sSpywareName);

                    // A leading backslash is stripped from the subkey on the item itself, so the
                    // joined path has a single separator. For example, Value_1 'HKEY_CURRENT_USER'
                    // and Value_2 '\Software\X' give 'HKEY_CURRENT_USER\Software\X'.
                    if (oFoundItem.Value_2.StartsWith("\\"))
                    {
                        oFoundItem.Value_2 = oFoundItem.Value_2.Substring(1);
                    }

                    string sBackUpFile = String.Format("{0}\\{1}", oFoundItem.Value_1, oFoundItem.Value_2);
                    //Now get the registry item value
                    string RegValueName = Convert.ToString(oFoundItem.Value_3);

                    // With no value name, the whole key is exported by regedit into a .reg file.
                    // With a value name, only that value is written, in .reg text format, to a
                    // .dat file.
                    string Ext = string.IsNullOrEmpty(RegValueName) ? ".reg" : ".dat";

                    //For addition
                    if (oFoundItem.ActionToPerform == cEnums.eActionToPerform.AddValue && oFoundItem.FoundArea == cEnums.eScanArea.WindowsSettings)
                    {
                        // AddValue repairs in Windows settings always take the whole-key .reg
                        // export, because the name of the value they add is cleared here.
                        RegValueName = string.Empty;
                        Ext = ".reg";
                    }

                    // Combining the folder with only the extension gives a file literally named
                    // '.reg' or '.dat' in the threat folder. All registry backups of one threat
                    // share that file; when it already exists, Backup_Restore_Registry exports
                    // through a temporary file or leaves out the header line.
                    string sBackUpFilePath = System.IO.Path.Combine(this.m_QuarantineCurrentLocation, Ext);
                    //Back it up as registry file in the quarantine folder
                    if (!this.Backup_Restore_Registry(sBackUpFilePath, true, sBackUpFile, RegValueName))
                    {
                        // If the backup fails, the method returns before queueing anything, so no
                        // registry change is made for this item.
                        return;
                    }
                    //Add the values to database
                    //If an error occurs, the the registy file will not exist.
                    if (System.IO.File.Exists(sBackUpFilePath))
                    {
                        // The row's restore path is the backup file itself, not the registry key,
                        // and its entry name is the bare extension. On restore, that file is
                        // extracted back into place and imported. For items typed Registry, only
                        // the first row for the shared file is staged.
                        this.InsertQItemInDB(sSpywareName, this.m_QuarantineCurrentLocation + cGlobal.QUARANTINE_FILE_EXT, Ext, sBackUpFilePath, oFoundItem.FoundType);

                        if (!lsRegistryQuarantineSpyware.Contains(sSpywareName))
                        {
                            lsRegistryQuarantineSpyware.Add(sSpywareName);
                        }
                    }
                    //Now store  it in the respective list
                    if (oFoundItem.FoundArea == cEnums.eScanArea.Registry)
                    {
                        // Registry-area items always go to the delete queue, with an empty value
                        // name meaning the whole key. Windows settings are sorted by
                        // ActionToPerform, and RegistryValueData items go to the rewrite queue.
                        oRegToDelete.Add(new KeyValuePair<string, string>(sBackUpFile, RegValueName));
                    }
                    else
                    {
                        if (oFoundItem.FoundArea == cEnums.eScanArea.WindowsSettings)
                        {
                                // ChangeValue rewrites the data, DeleteValue removes the value,
                                // and AddValue creates the value. Any other action is backed up
                                // but not queued.
                                switch (oFoundItem.ActionToPerform)
                                {
                                    case cEnums.eActionToPerform.ChangeValue:
                                        {
                                            //Repair Registry
                                            //To replace value data implementation
                                            oRegValueDataToReplace.Add(oFoundItem);
                                        }
                                        break;
                                    case cEnums.eActionToPerform.DeleteValue:
                                        {
                                            oRegToDelete.Add(new KeyValuePair<string, string>(sBackUpFile, RegValueName));
                                        }
                                        break;
                                    case cEnums.eActionToPerform.AddValue:
                                        {
                                            oRegToAdd.Add(oFoundItem);
                                        }
                                        break;
                                    default:
                                        break;
                                }
                        }
                        else
                        {
                            oRegValueDataToReplace.Add(oFoundItem);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with the subkey and the item is skipped. Entries already
                // added to a queue by earlier items are kept.
                this.oUtils.WriteToFile("QuarantineRegistryItem() : " + oFoundItem.Value_2 + " : " + ex.Message);
            }
        }
        /// <summary>
        /// Method Description: Deleting of registry item after backup
        /// each record in the oRegToDelete array is date of the following form
        /// <backup Reg File Name as Key,RegValueName as Value>
        /// </summary>       
        public void DeleteQurantineRegistryAfterBackupNew()
        {
            try
            {
                /*
                    1) Default Key
                     * Such an entry has no registry value name, the whole key is deleted.

                    2) Registry Value Key
                     * Such an entry has a registry value name, only that value is deleted.

                    Both lists are sorted in descending key order before deletion.
                */

                List<string> lsDefaultRemainingItems = oRegToDelete.Where(x => string.IsNullOrEmpty(x.Value)).Select(x => x.Key).OrderByDescending(x => x).ToList();

                // Value deletions run before whole-key deletions, and both lists are taken in
                // descending key order, so 'HKEY_CURRENT_USER\A\B' comes before
                // 'HKEY_CURRENT_USER\A'.
                List<KeyValuePair<string, string>> lsItemsToDelete = oRegToDelete.Where(x => !string.IsNullOrEmpty(x.Value)).OrderByDescending(x => x.Key).ToList();

                foreach (KeyValuePair<string, string> oItem in lsItemsToDelete)
                {
                    string sRootKey = string.Empty;
                    string sSubKey = string.Empty;
                    string sRegVal = string.Empty;
                    try
                    {
                        // The key is split at its first backslash into hive name and subkey. For
                        // example, 'HKEY_CURRENT_USER\Software\X' gives 'HKEY_CURRENT_USER' and
                        // 'Software\X'. A key with no backslash makes Substring throw, which sends
                        // the entry to the general catch.
                        sRootKey = oItem.Key.Substring(0, oItem.Key.IndexOf('\\'));
                        sSubKey = oItem.Key.Substring(oItem.Key.IndexOf('\\') + 1);
                        sRegVal = Convert.ToString(oItem.Value);

                        RegistryKey rKey = oUtils.GetRegistryHive(sRootKey);
                        rKey = oUtils.GetRegistryHive(sRootKey).OpenSubKey(sSubKey, true);
                        if (rKey != null)
                        {
                            // A value that no longer exists is skipped without logging.
                            if (rKey.GetValue(sRegVal) != null)
                            {
                                rKey.DeleteValue(sRegVal);
                                rKey.Close();
                            }
                        }
                    }
                    catch (System.Security.SecurityException ex)
                    {
                        // When access is denied, the entry is handed to native clean as
                        // root\subkey\value. If native clean accepts it, the reboot flag is
                        // raised; only a refused entry is logged.
                        if (!this.oNatDetele.AddRegistryToNativeClean(string.Format("{0}\\{1}\\{2}", sRootKey, sSubKey, sRegVal)))
                        {
                            this.oUtils.WriteToFile(string.Format("DeleteQurantineRegistryAfterBackup():Insufficient permission for item delete - {0}[{1}] : Value = {2}", oItem.Key, ex.Message, oItem.Value));
                        }
                        else
                        {
                            if (cGlobal.SHOW_REBOOT_CLEAN_MESSAGE == false)
                            {
                                cGlobal.SHOW_REBOOT_CLEAN_MESSAGE = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any other failure is always logged and then offered to native clean in
                        // the same way.
                        this.oUtils.WriteToFile(string.Format("DeleteQurantineRegistryAfterBackup():Insufficient permission for item delete - {0}[{1}] : Value = {2}", oItem.Key, ex.Message, oItem.Value));
                        if (!this.oNatDetele.AddRegistryToNativeClean(string.Format("{0}\\{1}\\{2}", sRootKey, sSubKey, sRegVal)))
                        {
                            this.oUtils.WriteToFile(string.Format("DeleteQurantineRegistryAfterBackup():Ex:Insufficient permission for item delete - {0}[{1}] : Value = {2}", oItem.Key, ex.Message, oItem.Value));
                        }
                        else
                        {
                            if (cGlobal.SHOW_REBOOT_CLEAN_MESSAGE == false)
                            {
                                cGlobal.SHOW_REBOOT_CLEAN_MESSAGE = true;
                            }
                        }
                    }
                }


                foreach (string sItem in lsDefaultRemainingItems)
                {
                    string sRootKey = string.Empty;
                    string sSubKey = string.Empty;
                    string sRegVal = string.Empty;
                    try
                    {
                        sRootKey = sItem.Substring(0, sItem.IndexOf('\\'));
                        sSubKey = sItem.Substring(sItem.IndexOf('\\') + 1);
                        RegistryKey rKey = oUtils.GetRegistryHive(sRootKey);
                        // A deeper path is removed through its parent. For example, 'Software\X\Y'
                        // opens 'Software\X' for writing and deletes the tree 'Y'. A single-level
                        // subkey is deleted straight from the hive, and only if it exists.
                        if (sSubKey.LastIndexOf('\\') > -1)//Delete after this part provided it has more "\\" characters
                        {
                            string sParentKey = sSubKey.Substring(0, sSubKey.LastIndexOf('\\'));
                            string sKeyName = sSubKey.Substring(sSubKey.LastIndexOf('\\') + 1);
                            RegistryKey rParentKey = rKey.OpenSubKey(sParentKey, true);
                            if (rParentKey != null)
                            {
                                rParentKey.DeleteSubKeyTree(sKeyName);
                                rParentKey.Close();
                            }
                        }
                        else
                        {
                            if (rKey != null && rKey.OpenSubKey(sSubKey) != null)
                            {
                                rKey.DeleteSubKeyTree(sSubKey);
                                rKey.Close();
                            }
                        }
                    }
                    catch (System.Security.SecurityException ex)
                    {
                        // sRegVal stays empty in this loop, so the native-clean path ends with a
                        // backslash, for example 'HKEY_CURRENT_USER\Software\X\'.
                        if (!this.oNatDetele.AddRegistryToNativeClean(string.Format("{0}\\{1}\\{2}", sRootKey, sSubKey, sRegVal)))
                        {
                            this.oUtils.WriteToFile(string.Format("DeleteQurantineRegistryAfterBackup():Insufficient permission for item delete - {0}[{1}]", sItem, ex.Message));
                        }
                        else
                        {
                            if (cGlobal.SHOW_REBOOT_CLEAN_MESSAGE == false)
                            {
                                cGlobal.SHOW_REBOOT_CLEAN_MESSAGE = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        this.oUtils.WriteToFile(string.Format("DeleteQurantineRegistryAfterBackup():Insufficient permission for item delete - {0}[{1}]", sItem, ex.Message));
                        if (!this.oNatDetele.AddRegistryToNativeClean(string.Format("{0}\\{1}\\{2}", sRootKey, sSubKey, sRegVal)))
                        {
                            this.oUtils.WriteToFile(string.Format("DeleteQurantineRegistryAfterBackup():Ex:Insufficient permission for item delete - {0}[{1}]", sItem, ex.Message));
                        }
                        else
                        {
                            if (cGlobal.SHOW_REBOOT_CLEAN_MESSAGE == false)
                            {
                                cGlobal.SHOW_REBOOT_CLEAN_MESSAGE = true;
                            }
                        }
                    }
                }
                lsDefaultRemainingItems.Clear();
                lsItemsToDelete.Clear();
                // The queue is emptied whether or not the deletions worked, so failed entries are
                // not retried on a later call.
                oRegToDelete.Clear();
                //Replace the registry Values
                foreach (cFoundItems oRegValueDataItem in oRegValueDataToReplace)
                {
                    try
                    {
                        if (oRegValueDataItem.FoundArea == cEnums.eScanArea.WindowsSettings)
                        {
                            // Value_5 is written as DWord when it parses as an integer and as
                            // String otherwise. For example, '1' becomes DWord 1 and 'abc' a
                            // string.
                            RegistryValueKind _RegValueKind = RegistryValueKind.DWord;
                            int nVal = 0;
                            if (!int.TryParse(oRegValueDataItem.Value_5, out nVal))
                            {
                                _RegValueKind = RegistryValueKind.String;
                            }
                            // In the 64-bit view on x64, the value is rewritten only if it already
                            // exists, matched case-insensitively. Otherwise Registry.SetValue
                            // writes it and creates the key and value if they are missing.
                            if (oRegValueDataItem.ScanIn64View && cWin32APIs.GetPlatform() == cEnums.Platform.X64)
                            {
                                RegistryKey _ck = RegistryOperation._openSubKey(oUtils.GetRegistryHive(oRegValueDataItem.Value_1), oRegValueDataItem.Value_2, true, RegistryOperation.RegWow64Options.KEY_WOW64_64KEY);
                                if (_ck != null)
                                {
                                    if (_ck.GetValueNames().FirstOrDefault(x => x.ToLower() == oRegValueDataItem.Value_3.ToLower()) != null)
                                        _ck.SetValue(oRegValueDataItem.Value_3, oRegValueDataItem.Value_5, _RegValueKind);

                                    _ck.Close();
                                }
                            }
                            else
                            {
                                Registry.SetValue(string.Format(@"{0}\{1}", oRegValueDataItem.Value_1, oRegValueDataItem.Value_2), oRegValueDataItem.Value_3, oRegValueDataItem.Value_5, _RegValueKind);
                            }

                            // The same value is then rewritten under the other hive as well. An
                            // HKEY_LOCAL_MACHINE item is mirrored to HKEY_CURRENT_USER and any
                            // other item to HKEY_LOCAL_MACHINE, in each case only if that value
                            // already exists there.
                            RegistryKey _rk = null;
                            if (oRegValueDataItem.Value_1.ToLower() == Registry.LocalMachine.Name.ToLower())
                            {
                                _rk = Registry.CurrentUser;
                            }
                            else
                            {
                                _rk = Registry.LocalMachine;
                            }
                            if (_rk != null)
                            {
                                if (oRegValueDataItem.ScanIn64View && cWin32APIs.GetPlatform() == cEnums.Platform.X64)
                                {
                                    _rk = RegistryOperation._openSubKey(_rk, oRegValueDataItem.Value_2, true, RegistryOperation.RegWow64Options.KEY_WOW64_64KEY);
                                }
                                else
                                {
                                    _rk = _rk.OpenSubKey(oRegValueDataItem.Value_2, true);
                                }

                                if (_rk != null)
                                {
                                    if (_rk.GetValueNames().FirstOrDefault(x => x.ToLower() == oRegValueDataItem.Value_3.ToLower()) != null)
                                        _rk.SetValue(oRegValueDataItem.Value_3, oRegValueDataItem.Value_5, _RegValueKind);
                                    _rk.Close();
                                }
                            }
                            if (oRegValueDataItem.WindowsSettingSection == cEnums.eWindowsSettingSection.Show_Desktop_Icon)
                            {
                                //Reset Desktop Icons
                                cShowDeskTopIcons oShowDesktopIcons = new cShowDeskTopIcons();
                                oShowDesktopIcons.ShowHideIcons(false);
                            }
                            // A restart need outranks a logoff need. The logoff flag is raised
                            // only while the reboot flag is still false, so both messages are
                            // never requested by this pass.
                            if (!cGlobal.SHOW_REBOOT_CLEAN_MESSAGE)
                            {
                                if (oRegValueDataItem.RebootType == cEnums.eRestartType.Restart)
                                {
                                    cGlobal.SHOW_REBOOT_CLEAN_MESSAGE = true;
                                }
                            }
                            if (!cGlobal.SHOW_LOGOFF_CLEAN_MESSAGE && !cGlobal.SHOW_REBOOT_CLEAN_MESSAGE)
                            {
                                if (oRegValueDataItem.RebootType == cEnums.eRestartType.LogOff)
                                {
                                    cGlobal.SHOW_LOGOFF_CLEAN_MESSAGE = true;
                                }
                            }
                        }
                        else
                        {
                            // RegistryValueData items always get their data written as a string at
                            // Value_1\Value_2, and the key is created if it is missing.
                            Registry.SetValue(string.Format(@"{0}\{1}", oRegValueDataItem.Value_1, oRegValueDataItem.Value_2), oRegValueDataItem.Value_3, oRegValueDataItem.Value_5, RegistryValueKind.String);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.oUtils.WriteToFile(string.Format("DeleteQurantineRegistryAfterBackup() : {0} : [{1}]", oRegValueDataItem.Value_2, ex.Message));
                    }
                }
                oRegValueDataToReplace.Clear();

                //Add Values
                foreach (cFoundItems oRegItem in oRegToAdd)
                {
                    try
                    {
                        // Every item in this queue has AddValue, so on x64 the key is opened in
                        // the 64-bit view. A missing key is created through CreateSubKey before
                        // the value is set.
                        RegistryKey _rk = oUtils.GetRegistryHive(oRegItem.Value_1);
                        if (oRegItem.ActionToPerform == cEnums.eActionToPerform.AddValue && cWin32APIs.GetPlatform() == cEnums.Platform.X64)
                        {
                            _rk = RegistryOperation._openSubKey(_rk, oRegItem.Value_2, true, RegistryOperation.RegWow64Options.KEY_WOW64_64KEY);
                        }
                        else
                        {
                            _rk = _rk.OpenSubKey(oRegItem.Value_2, true);
                        }

                        if (_rk == null)
                        {
                            _rk = oUtils.GetRegistryHive(oRegItem.Value_1).CreateSubKey(oRegItem.Value_2);
                        }
                        // An empty Value_3 means only the key is created or opened, and no value
                        // is written.
                        if (!string.IsNullOrEmpty(oRegItem.Value_3))
                        {
                            _rk.SetValue(oRegItem.Value_3, oRegItem.Value_5, RegistryValueKind.String);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.oUtils.WriteToFile(string.Format("DeleteQurantineRegistryAfterBackup() : {0} : [{1}]", oRegItem.Value_2, ex.Message));
                    }
                }
                oRegToAdd.Clear();
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile(String.Format("{0}:DeleteQurantineRegistryAfterBackup():Ex:{1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Method Description: Deleting of registry item after backup
        /// each record in the oRegToDelete array is date of the following form
        /// <backup Reg File Name as Key,RegValueName as Value>
        /// </summary>
        public void DeleteQurantineRegistryAfterBackup()
        {
            try
            {
                // Entries are handled in queue order. Whole keys and single values are interleaved
                // as QuarantineRegistryItem added them, unlike
                // DeleteQurantineRegistryAfterBackupNew, which sorts them.
                foreach (KeyValuePair<string, string> oItem in this.oRegToDelete)
                {
                    string sRootKey = string.Empty;
                    string sSubKey = string.Empty;
                    string sRegVal = string.Empty;
                    RegistryKey oRegistryKey = null;

                    try
                    {
                        sRootKey = oItem.Key.Substring(0, oItem.Key.IndexOf('\\'));
                        sSubKey = oItem.Key.Substring(oItem.Key.IndexOf('\\') + 1);
                        sRegVal = Convert.ToString(oItem.Value);

                        oRegistryKey = this.oUtils.GetRegistryHive(sRootKey);

                        // An empty value name removes the whole key. For example,
                        // 'HKEY_CURRENT_USER\Software\X\Y' opens 'Software\X' and deletes the tree
                        // 'Y'.
                        if (String.IsNullOrEmpty(sRegVal))
                        {
                            string sTempSubKey = sSubKey;
                            string sKeyName = string.Empty;
                            if (sTempSubKey.LastIndexOf('\\') > -1)//Delete after this part provided it has more "\\" characters
                            {
                                sTempSubKey = sSubKey.Substring(0, sSubKey.LastIndexOf('\\'));
                                sKeyName = sSubKey.Substring(sSubKey.LastIndexOf('\\') + 1);
                                try
                                {
                                    RegistryKey oParentKey = oRegistryKey.OpenSubKey(sTempSubKey, true);
                                    if (oParentKey != null)
                                    {
                                        oParentKey.DeleteSubKeyTree(sKeyName);
                                        oParentKey.Close();
                                    }
                                }
                                catch (Exception)
                                {
                                    // Only a root equal to cGlobal.RootKeys[1] gets this retry.
                                    // Failures under other roots are dropped here, with no log
                                    // entry and no native queue.
                                    if (sRootKey == cGlobal.RootKeys[1])
                                    {//Fall back to the native API on the 64-bit registry view
                                        int hKey = 0;
                                        // hKey stays 0 if the open fails. The key is then removed
                                        // by its full subkey path through RegDeleteKeyEx instead
                                        // of RegDeleteTree.
                                        cScanEngine.RegistryWOW6432.RegOpenKeyEx(cScanEngine.RegHive.HKEY_LOCAL_MACHINE, sTempSubKey, 0, 260, out hKey);
                                        if (hKey != 0)
                                        {
                                            cScanEngine.RegistryWOW6432.RegDeleteTree(new System.UIntPtr((ulong)hKey), sKeyName);
                                        }
                                        else
                                        {
                                            cScanEngine.RegistryWOW6432.RegDeleteKeyEx(cScanEngine.RegHive.HKEY_LOCAL_MACHINE, sSubKey, 256, 0);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (oRegistryKey != null && oRegistryKey.OpenSubKey(sSubKey) != null)
                                {
                                    oRegistryKey.DeleteSubKeyTree(sSubKey);
                                    oRegistryKey.Close();
                                }
                            }
                        }
                        else//Delete value
                        {
                            oRegistryKey = this.oUtils.GetRegistryHive(sRootKey).OpenSubKey(sSubKey, true);
                            if (oRegistryKey != null)
                            {
                                if (oRegistryKey.GetValue(sRegVal) != null)
                                {
                                    oRegistryKey.DeleteValue(sRegVal);
                                    oRegistryKey.Close();
                                }
                            }
                        }
                    }
                    catch (System.Security.SecurityException ex)
                    {
                        //If encountered any security exception then try to alter ownership permissions for the key
                        try
                        {
                            // A root name that does not contain RootKeys[0] maps to
                            // HKEY_LOCAL_MACHINE. One that contains RootKeys[0] but not
                            // RootKeys[1] maps to HKEY_CURRENT_USER. One containing both gets the
                            // enum's default value.
                            cSecurity.ROOT_KEY oRootKey = (sRootKey.IndexOf(cGlobal.RootKeys[0]) == -1) ? cSecurity.ROOT_KEY.HKEY_LOCAL_MACHINE : (sRootKey.IndexOf(cGlobal.RootKeys[1]) == -1 ? cSecurity.ROOT_KEY.HKEY_CURRENT_USER : default(cSecurity.ROOT_KEY));
                            // The current user takes ownership and full control of the subkey, and
                            // the same delete steps are then tried once more. A second failure
                            // goes to native clean, and the original exception's message is
                            // logged.
                            this.ModSecVal(oRootKey, sSubKey, cSecurity.eInheritenceFlags.Container_Inherit);
                            if (String.IsNullOrEmpty(sRegVal))
                            {
                                string sTempSubKey = sSubKey;
                                string sKeyName = string.Empty;
                                if (sTempSubKey.LastIndexOf('\\') > -1)//Delete after this part provided it has more "\\" characters
                                {
                                    sTempSubKey = sSubKey.Substring(0, sSubKey.LastIndexOf('\\'));
                                    sKeyName = sSubKey.Substring(sSubKey.LastIndexOf('\\') + 1);
                                    RegistryKey oParentKey = oRegistryKey.OpenSubKey(sTempSubKey, true);
                                    if (oParentKey != null)
                                    {
                                        oParentKey.DeleteSubKeyTree(sKeyName);
                                        oParentKey.Close();
                                    }
                                }
                                else
                                {
                                    if (oRegistryKey != null && oRegistryKey.OpenSubKey(sSubKey) != null)
                                    {
                                        oRegistryKey.DeleteSubKeyTree(sSubKey);
                                        oRegistryKey.Close();
                                    }
                                }
                            }
                            else//Delete value
                            {
                                oRegistryKey = this.oUtils.GetRegistryHive(sRootKey).OpenSubKey(sSubKey, true);
                                if (oRegistryKey != null)
                                {
                                    if (oRegistryKey.GetValue(sRegVal) != null)
                                    {
                                        oRegistryKey.DeleteValue(sRegVal);
                                        oRegistryKey.Close();
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // Native clean receives root\subkey\value. The reboot flag is raised
                            // only when native clean accepts the entry.
                            if (!this.oNatDetele.AddRegistryToNativeClean(string.Format("{0}\\{1}\\{2}", sRootKey, sSubKey, sRegVal)))
                            {
                                this.oUtils.WriteToFile(string.Format("DeleteQurantineRegistryAfterBackup() : {0} [{1}]", oItem.Key, ex.Message));
                            }
                            else
                            {
                                if (!cGlobal.SHOW_REBOOT_CLEAN_MESSAGE)
                                {
                                    cGlobal.SHOW_REBOOT_CLEAN_MESSAGE = true;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors other than access denial are logged and offered to native clean
                        // directly, without the change of ownership.
                        this.oUtils.WriteToFile(string.Format("DeleteQurantineRegistryAfterBackup() : {0} [{1}]", oItem.Key, ex.Message));

                        if (!this.oNatDetele.AddRegistryToNativeClean(string.Format("{0}\\{1}\\{2}", sRootKey, sSubKey, sRegVal)))
                        {
                            this.oUtils.WriteToFile(string.Format("DeleteQurantineRegistryAfterBackup() : {0} [{1}]", oItem.Key, ex.Message));
                        }
                        else
                        {
                            if (!cGlobal.SHOW_REBOOT_CLEAN_MESSAGE)
                            {
                                cGlobal.SHOW_REBOOT_CLEAN_MESSAGE = true;
                            }
                        }
                    }
                }
                // The queue is cleared even when some deletions failed, so those entries are not
                // retried later.
                this.oRegToDelete.Clear();
                //Replace the registry Values
                foreach (cFoundItems oRegValueDataItem in this.oRegValueDataToReplace)
                {
                    try
                    {
                        if (oRegValueDataItem.FoundArea == cEnums.eScanArea.WindowsSettings)
                        {
                            // The same DWord-or-String choice applies here. A value like '0x10'
                            // fails int.TryParse and is written as the string '0x10'.
                            RegistryValueKind _RegValueKind = RegistryValueKind.DWord;
                            int nVal = 0;
                            if (!int.TryParse(oRegValueDataItem.Value_5, out nVal))
                            {
                                _RegValueKind = RegistryValueKind.String;
                            }
                            if (oRegValueDataItem.ScanIn64View && cWin32APIs.GetPlatform() == cEnums.Platform.X64)
                            {
                                RegistryKey _ck = RegistryOperation._openSubKey(this.oUtils.GetRegistryHive(oRegValueDataItem.Value_1), oRegValueDataItem.Value_2, true, RegistryOperation.RegWow64Options.KEY_WOW64_64KEY);
                                if (_ck != null)
                                {
                                    if (_ck.GetValueNames().FirstOrDefault(x => x.ToLower() == oRegValueDataItem.Value_3.ToLower()) != null)
                                        _ck.SetValue(oRegValueDataItem.Value_3, oRegValueDataItem.Value_5, _RegValueKind);

                                    _ck.Close();
                                }
                            }
                            else
                            {
                                Registry.SetValue(string.Format(@"{0}\{1}", oRegValueDataItem.Value_1, oRegValueDataItem.Value_2), oRegValueDataItem.Value_3, oRegValueDataItem.Value_5, _RegValueKind);
                            }

                            // The repaired value is mirrored to the opposite hive, again only if
                            // the value already exists there.
                            RegistryKey _rk = null;
                            if (oRegValueDataItem.Value_1.ToLower() == Registry.LocalMachine.Name.ToLower())
                            {
                                _rk = Registry.CurrentUser;
                            }
                            else
                            {
                                _rk = Registry.LocalMachine;
                            }
                            if (_rk != null)
                            {
                                if (oRegValueDataItem.ScanIn64View && cWin32APIs.GetPlatform() == cEnums.Platform.X64)
                                {
                                    _rk = RegistryOperation._openSubKey(_rk, oRegValueDataItem.Value_2, true, RegistryOperation.RegWow64Options.KEY_WOW64_64KEY);
                                }
                                else
                                {
                                    _rk = _rk.OpenSubKey(oRegValueDataItem.Value_2, true);
                                }

                                if (_rk != null)
                                {
                                    if (_rk.GetValueNames().FirstOrDefault(x => x.ToLower() == oRegValueDataItem.Value_3.ToLower()) != null)
                                        _rk.SetValue(oRegValueDataItem.Value_3, oRegValueDataItem.Value_5, _RegValueKind);
                                    _rk.Close();
                                }
                            }
                            if (oRegValueDataItem.WindowsSettingSection == cEnums.eWindowsSettingSection.Show_Desktop_Icon)
                            {
                                //Reset Desktop Icons
                                cShowDeskTopIcons oShowDesktopIcons = new cShowDeskTopIcons();
                                oShowDesktopIcons.ShowHideIcons(false);
                            }
                            // A reboot-type repair raises the reboot flag. A logoff-type repair
                            // raises the logoff flag only if no reboot is already pending.
                            if (!cGlobal.SHOW_REBOOT_CLEAN_MESSAGE)
                            {
                                if (oRegValueDataItem.RebootType == cEnums.eRestartType.Restart)
                                {
                                    cGlobal.SHOW_REBOOT_CLEAN_MESSAGE = true;
                                }
                            }
                            if (!cGlobal.SHOW_LOGOFF_CLEAN_MESSAGE && !cGlobal.SHOW_REBOOT_CLEAN_MESSAGE)
                            {
                                if (oRegValueDataItem.RebootType == cEnums.eRestartType.LogOff)
                                {
                                    cGlobal.SHOW_LOGOFF_CLEAN_MESSAGE = true;
                                }
                            }
                        }
                        else
                        {
                            // Data for items outside Windows settings is always written as a
                            // string.
                            Registry.SetValue(string.Format(@"{0}\{1}", oRegValueDataItem.Value_1, oRegValueDataItem.Value_2), oRegValueDataItem.Value_3, oRegValueDataItem.Value_5, RegistryValueKind.String);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.oUtils.WriteToFile("DeleteQurantineRegistryAfterBackup() : " + oRegValueDataItem.Value_2 + " : " + ex.Message);
                    }
                }
                this.oRegValueDataToReplace.Clear();

                //Add Values
                foreach (cFoundItems oRegItem in oRegToAdd)
                {
                    try
                    {
                        // Queued AddValue items open their key in the 64-bit view on x64 and
                        // create it when it is missing. The value is written only when Value_3 is
                        // not empty.
                        RegistryKey _rk = oUtils.GetRegistryHive(oRegItem.Value_1);
                        if (oRegItem.ActionToPerform == cEnums.eActionToPerform.AddValue && cWin32APIs.GetPlatform() == cEnums.Platform.X64)
                        {
                            _rk = RegistryOperation._openSubKey(_rk, oRegItem.Value_2, true, RegistryOperation.RegWow64Options.KEY_WOW64_64KEY);
                        }
                        else
                        {
                            _rk = _rk.OpenSubKey(oRegItem.Value_2, true);
                        }

                        if (_rk == null)
                        {
                            _rk = oUtils.GetRegistryHive(oRegItem.Value_1).CreateSubKey(oRegItem.Value_2);
                        }
                        if (!string.IsNullOrEmpty(oRegItem.Value_3))
                        {
                            _rk.SetValue(oRegItem.Value_3, oRegItem.Value_5, RegistryValueKind.String);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.oUtils.WriteToFile("DeleteQurantineRegistryAfterBackup() : " + oRegItem.Value_2 + " : " + ex.Message);
                    }
                }
                // Cleared last, after additions have run for every queued item, including ones
                // that failed.
                this.oRegToAdd.Clear();
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile("DeleteQurantineRegistryAfterBackup() : " + this + " : " + ex.Message);
            }
        }
        /// <summary>
        /// Method Description: Backup and Restore the Registry
        /// </summary>
        /// <param name="RegistryFilePath"></param>
        /// <param name="Backup"></param>
        /// <param name="RegKey"></param>
        /// <param name="RegVal"></param>
        /// <returns></returns>
        public bool Backup_Restore_Registry(string RegistryFilePath, bool Backup, string RegKey, string RegVal)
        {
            bool bRetValue = false;
            string sTempFolder = string.Empty;
            try
            {
                // sFileName names only the temporary export file: '.reg' when a whole key is
                // exported.
                string sFileName = string.IsNullOrEmpty(RegVal) ? ".reg" : ".dat";
                // On x64, regedit is launched from the 32-bit system folder returned for
                // CSIDL_SYSTEMX86 instead of the Windows folder.
                string sWindowsDir = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_WINDOWS);
                if (cWin32APIs.GetPlatform().Equals(cEnums.Platform.X64))
                {
                    sWindowsDir = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_SYSTEMX86);
                }
                string sArgument = string.Empty;
                // For a backup with no value name, /e exports RegKey to RegistryFilePath, and /y
                // is passed as well. When that file already exists, the export goes to a fresh
                // temporary folder instead, and its text is later written into RegistryFilePath. A
                // backup with a value name leaves the argument empty, because regedit is not run
                // in that case.
                if (Backup)
                {
                    if (string.IsNullOrEmpty(RegVal))
                    {
                        sArgument = string.Format("/y /e \"{0}\" \"{1}\"", RegistryFilePath, RegKey);
                        if (System.IO.File.Exists(RegistryFilePath))
                        {
                            sTempFolder = System.IO.Path.Combine(this.oUtils.GetTempExtPathWithRandID(true), sFileName);
                            sArgument = string.Format("/y /e \"{0}\" \"{1}\"", sTempFolder, RegKey);
                        }
                    }
                }
                else
                {
                    // A restore imports RegistryFilePath silently with /s.
                    sArgument = string.Format("/s \"{0}\"", RegistryFilePath);
                }
                if (string.IsNullOrEmpty(RegVal))
                {
                    // A nonzero exit code from regedit leaves bRetValue false. During a backup the
                    // console prompt runs, but whatever is typed the method still returns false.
                    if (this.oUtils.ExecuteProcess(System.IO.Path.Combine(sWindowsDir, "regedit.exe"), sArgument, false, true, true) != 0)
                    {
                        if (Backup)
                        {
                            Console.WriteLine(cResourceManager.LoadString("cSpywareUtilsMessage01"));
                            if (!Console.ReadLine().ToLower().Contains(cResourceManager.LoadString("cSpywareUtilsMessage02")))
                            {
                                bRetValue = false;
                            }
                        }
                    }
                    else
                    {
                        if (Backup)
                        {
                            //Remove Unwanted Lines From The Registry File
                            string sTestPath = RegistryFilePath;
                            // unicode is true only when the export went to the temporary file.
                            // That file is read, deleted, and passed to WriteToRegFile for
                            // RegistryFilePath, and its folder is removed once it is empty.
                            // Without a temporary file, the fresh export is read, deleted and
                            // rewritten at the same path.
                            bool unicode = false;
                            if (!string.IsNullOrEmpty(sTempFolder))
                            {
                                sTestPath = sTempFolder;
                                unicode = true;
                            }
                            if (System.IO.File.Exists(sTestPath))
                            {
                                var TempBytes = this.oUtils.ReadFromFileAsBinary(sTestPath, unicode);
                                System.IO.File.Delete(sTestPath);
                                this.oUtils.WriteToRegFile(TempBytes, RegistryFilePath, unicode);
                                if (!string.IsNullOrEmpty(sTempFolder) && System.IO.Directory.GetFiles(System.IO.Path.GetDirectoryName(sTestPath)).Length == 0)
                                {
                                    System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(sTestPath), unicode);
                                }
                            }
                        }
                        else
                        {
                            //Destroy the registry value
                            if (System.IO.File.Exists(RegistryFilePath))
                            {
                                // After a successful import, the extracted backup file is removed.
                                System.IO.File.Delete(RegistryFilePath);
                            }
                        }
                        bRetValue = true;
                    }
                }
                else//Only for RunKeys needs to be backed up via this command if they do not have .reg file
                {
                    // RegKey is split at its first backslash: sSubKey receives the hive name and
                    // sKey the path below it.
                    string sSubKey = RegKey.Substring(0, RegKey.IndexOf('\\'));
                    string sKey = RegKey.Substring(RegKey.IndexOf('\\') + 1);
                    RegistryKey _rKey = oUtils.GetRegistryHive(sSubKey).OpenSubKey(sKey);
                    if (_rKey != null)
                    {
                        object regVal = _rKey.GetValue(RegVal);
                        // A missing key or value still returns true with nothing written. The
                        // caller's File.Exists check then decides whether a row is staged.
                        if (regVal != null)
                        {
                            RegistryValueKind regValKind = _rKey.GetValueKind(RegVal);
                            string sFileContent = string.Empty;
                            // The "Windows Registry Editor Version 5.00" header is written only
                            // when the file is new. Later values of the same threat add just their
                            // own '[key]' section and value line.
                            if (System.IO.File.Exists(RegistryFilePath))
                            {
                                sFileContent = "[" + RegKey + "]";
                            }
                            else
                            {
                                sFileContent = "Windows Registry Editor Version 5.00\r\n" + "[" + RegKey + "]";
                            }

                            sFileContent += this.GetRegistryValueString(RegVal, regVal, regValKind);
                            // Written as UTF-8 with the unicode flag false. A whole-key export
                            // that went through the temporary file is written with the flag true
                            // instead.
                            byte[] oResultBytes = System.Text.Encoding.UTF8.GetBytes(sFileContent);
                            this.oUtils.WriteToRegFile(oResultBytes, RegistryFilePath, false);

                            _rKey.Close();
                            _rKey = null;
                        }
                    }
                    bRetValue = true;
                }
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile("Backup_Restore_Registry() : " + RegistryFilePath + " : " + RegKey + " : " + ex.Message);
            }
            return bRetValue;
        }
        /// <summary>
        /// Method Description: To get a registy item value as a string
        /// </summary>
        /// <param name="RegValueName"></param>
        /// <param name="RegValue"></param>
        /// <param name="oRegValueKind"></param>
        /// <returns></returns>
        public string GetRegistryValueString(string RegValueName, object RegValue, RegistryValueKind oRegValueKind)
        {
            string sResult = string.Empty;
            try
            {
                // Builds one .reg value line that starts on a new line. Value kinds not listed,
                // such as QWord, give an empty string, so no value line is written to the backup.
                switch (oRegValueKind)
                {
                    case RegistryValueKind.Binary:
                        // For example, the bytes {1, 2, 255} become hex:01,02,FF.
                        sResult = string.Format("\r\n\"{0}\"=hex:{1}", RegValueName, System.BitConverter.ToString((byte[])RegValue).Replace("-", ","));
                        break;
                    case RegistryValueKind.DWord:
                        // The value is printed as eight hex digits, so 26 becomes dword:0000001a.
                        sResult = string.Format("\r\n\"{0}\"=dword:{1:x8}", RegValueName, RegValue);
                        break;
                    case RegistryValueKind.ExpandString:
                        // UTF-16 bytes plus a terminating null, so 'A' becomes hex(2):41,00,00,00.
                        sResult = string.Format("\r\n\"{0}\"=hex(2):{1}", RegValueName, System.BitConverter.ToString(Encoding.Unicode.GetBytes(Convert.ToString(RegValue) + "\0")).Replace("-", ","));
                        break;
                    case RegistryValueKind.MultiString:
                        // The strings are joined with nulls and followed by a double null, so
                        // {"a","b"} becomes hex(7):61,00,00,00,62,00,00,00,00,00.
                        sResult = string.Format("\r\n\"{0}\"=hex(7):{1}", RegValueName, System.BitConverter.ToString(Encoding.Unicode.GetBytes(string.Join("\0", (string[])RegValue) + "\0\0")).Replace("-", ","));
                        break;
                    case RegistryValueKind.String:
                        // Backslashes are doubled, so C:\a.exe is written as "C:\\a.exe".
                        sResult = string.Format("\r\n\"{0}\"=\"{1}\"", RegValueName, RegValue.ToString().Replace("\\", @"\\"));
                        break;
                    case RegistryValueKind.Unknown:
                        sResult = string.Format("\r\n\"{0}\"={1}", RegValueName, RegValue);
                        break;
                }
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile(string.Format("{0} :GetRegistryValueString() : {1} : {2}", this, ex.Message, RegValueName));
            }
            return sResult;
        }
        /// <summary>
        /// Method Description: Compress each individual spyware folder with all files into its quarantine archive using Xceed component
        /// </summary>
        /// <returns></returns>
        public bool CompressQuarantineSpyware()
        {
            // Archives every subfolder of the stored quarantine location into the folder path plus
            // QUARANTINE_FILE_EXT, using the component's current settings. It returns true
            // whenever it finishes, and exceptions are left to the caller.
            foreach (string sSpywareFolder in System.IO.Directory.GetDirectories(m_QuarantineLocation))
            {
                this.oXceedZip.CreateArchive(sSpywareFolder + cGlobal.QUARANTINE_FILE_EXT, sSpywareFolder);
            }
            return true;
        }
        /// <summary>
        /// Method Description: Compress the selected individual spyware folder into its quarantine archive using Xceed Module
        /// </summary>
        /// <param name="sSpywareName"></param>
        /// <returns></returns>
        public bool CompressQuarantineSpyware(string sSpywareName)
        {
            try
            {
                //Encode
                sSpywareName = this.oUtils.EncodeSpywareName(sSpywareName);
                // The name is encoded the same way CreateBackupDir encodes it, so the archive is
                // built from the folder the threat's items were copied into. That archive path
                // matches the path stored in each of the threat's rows.
                string _SpywareFolder = System.IO.Path.Combine(this.m_QuarantineLocation, sSpywareName);
                // The compression level is set on the shared component and stays set for any later
                // archive it builds.
                this.oXceedZip.Compressionlevel = Xceed.Compression.CompressionLevel.Lowest;
                return this.oXceedZip.CreateArchive(_SpywareFolder + cGlobal.QUARANTINE_FILE_EXT, _SpywareFolder, true);
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile("CompressQuarantineSpyware() : " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Method Description: Get quarantine list in each row containing (spyware name , virus count, type - regsitry or file system) based on the quarantine location and quarantine index file
        /// </summary>
        /// <returns>List containing quarantined items with spyware name, display value and type - regsitry or file system</returns>
        public List<cFoundItems> GetQuarantineList()
        {
            List<cFoundItems> _Liststr = new List<cFoundItems>();
            try
            {
                //First Load All Registry Items
                DataSet ds;
                // Every quarantined item is listed with the path it came from and its threat.
                ds = this.oDbf.SelectData("Select * from " + cGlobal.QUARANTINE_TBL + " Order By " + cGlobal.MASTER_COL_ID);
                // Every column value passes through EncryptString before use. FType is parsed back
                // into eDbType, so a value that does not parse throws, and the catch returns the
                // items read so far.
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    cFoundItems oItems = new cFoundItems();
                    oItems.FoundType = (cEnums.eDbType)System.Enum.Parse(typeof(cEnums.eDbType), this.oUtils.EncryptString(ds.Tables[0].Rows[i][cGlobal.MASTER_COL_TYPE].ToString()));
                    oItems.DisplayValue = this.oUtils.EncryptString(ds.Tables[0].Rows[i][cGlobal.MASTER_COL_NAME].ToString());
                    oItems.SpywareName = this.oUtils.EncryptString(ds.Tables[0].Rows[i][cGlobal.QSM_COL_NAME].ToString());
                    _Liststr.Add(oItems);
                }
                ds.Dispose();
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile(String.Concat(this, "GetQuarantineList() : ", ex.Message));
            }
            return _Liststr;
        }
        /// <summary>
        /// Method Description: Get quarantine items in grouped format, which is (id, spyware name,spyware count)
        /// </summary>
        /// <returns></returns>
        public DataSet GetGroupedQuarantineList()
        {
            // There is no try block here, so database errors reach the caller.
            DataSet ds = this.oDbf.SelectData("Select * from " + cGlobal.QUARANTINE_SPYWAREMASTER_TBL + " Order By " + cGlobal.QSM_COL_ID);
            if (ds.Tables.Count > 0)
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    // Names are replaced in place in the returned DataSet with the result of
                    // EncryptString, the same call used when names are read elsewhere.
                    ds.Tables[0].Rows[i][cGlobal.QSM_COL_NAME] = this.oUtils.EncryptString(ds.Tables[0].Rows[i][cGlobal.QSM_COL_NAME].ToString());
                }
            }
            return ds;
        }
        /// <summary>
        /// Method Description: Restore either a certain file or all files in the quarantine folder
        /// While restoring the details are fetched from the Quarantine Index File. Then .dat files are also 
        /// Restored and parsed. Also if the root registry path does not exists, then also we create one.
        /// </summary>
        /// <param name="sNameFromUser"></param>
        /// <returns></returns>
        public bool QuarantineRestoreItems(string sNameFromUser)
        {
            bool RetValue = true;
            try
            {
                if (this.oShowQuarantineRestoreInitEvent != null)
                {
                    this.oShowQuarantineRestoreInitEvent.Invoke(cResourceManager.LoadString("sQuarantinePleaseWaitMessage"));
                }
                // Records restore paths already handled in this call, so a later row with the same
                // path is dropped instead of being extracted again. The finally block below
                // discards it.
                if (this.lQuarantineRest_del_PathList == null)
                {
                    this.lQuarantineRest_del_PathList = new List<string>();
                }
                string sQuery;
                if (!string.IsNullOrEmpty(sNameFromUser))
                {
                    // Names separated by ';' become an IN list. For example, 'C:\a.exe;C:\b.exe'
                    // gives FQPath in ('<a>','<b>'), with each name passed through EncryptString
                    // to match the stored form.
                    if (sNameFromUser.Contains(";"))
                    {
                        //Multiple files restore
                        string[] sSplit = sNameFromUser.Split(new char[]
					    {
						    ';'
					    });
                        StringBuilder sbItems = new StringBuilder();

                        sSplit.All(x =>
                        {
                            sbItems.Append("'" + this.oUtils.EncryptString(x) + "',");
                            return true;
                        });

                        // Removes the trailing comma after the last quoted name.
                        sbItems.Remove(sbItems.Length - 1, 1);
                        sQuery = "Select * from " + cGlobal.QUARANTINE_TBL + " where FQPath in (" + sbItems.ToString() + ");";
                        sbItems = null;
                    }
                    else
                    {
                        //Single item restore
                        sQuery = "Select * from " + cGlobal.QUARANTINE_TBL + " where FQPath='" + this.oUtils.EncryptString(sNameFromUser) + "';";
                    }
                }
                else
                {
                    // With no names given, every row is restored. If the user declines the
                    // confirmation, the abort message goes out through restore progress and the
                    // method returns false. With no handler attached, nothing is asked.
                    if (this.oAskForConfirmationEvent != null && !this.oAskForConfirmationEvent.Invoke(cResourceManager.LoadString("sQuarantineRestoreWarning")))//Restore files
                    {
                        this.ExposeQRDelegateProperties(cResourceManager.LoadString("sQuarantineRestoreAbortMessage"), true, string.Empty, 0, 0);
                        return false;//No show message
                    }
                    sQuery = "Select * from " + cGlobal.QUARANTINE_TBL;
                }
                DataSet ds;
                ds = this.oDbf.SelectData(sQuery);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    RetValue = true;
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        while (this.m_PauseQuarantine)
                        {
                            Thread.Sleep(200);
                        }
                        // Abort returns false at once. The finished event is not raised, and the
                        // rows handled so far stay restored.
                        if (this.m_AbortQuarantine)
                        {
                            return false;
                        }
                        // The name is converted and encoded the same way as the threat folders,
                        // for use in messages and in the master cleanup.
                        string sSpywareName = this.oUtils.EncodeSpywareName(this.oUtils.EncryptString(ds.Tables[0].Rows[i][cGlobal.QSM_COL_NAME].ToString()));
                        // A failed row sets the overall result to false, but the loop goes on with
                        // the remaining rows.
                        if (!this.QuarantineRestore(ds.Tables[0].Rows[i], sSpywareName, i, ds.Tables[0].Rows.Count))
                        {
                            RetValue = false;
                        }
                    }
                    if (RetValue)
                    {
                        if (this.oShowQuarantineRestoreFinishedEvent != null)
                        {
                            this.oShowQuarantineRestoreFinishedEvent.Invoke(cResourceManager.LoadString("sQuarantineReportHooray"));
                        }
                    }
                    else
                    {
                        if (this.oShowQuarantineRestoreFinishedEvent != null)
                        {
                            this.oShowQuarantineRestoreFinishedEvent.Invoke(cResourceManager.LoadString("sQuarantineReportError2"));
                        }
                    }
                }
                else
                {
                    // With no matching rows, the select's where clause (the text after the table
                    // name) is reused on the master table. For an all-items request that clause is
                    // empty, so every master row is deleted.
                    this.oDbf.deleteData("Delete from " + cGlobal.QUARANTINE_SPYWAREMASTER_TBL + " " + sQuery.Replace("Select * from " + cGlobal.QUARANTINE_TBL, ""));
                    // When all items were requested, sNameFromUser is empty, and splitting it
                    // gives a single empty entry.
                    if (this.dExistingQMID != null)
                    {
                        List<string> lsRemoveItems = sNameFromUser.Split(new char[]
                                {
				            ';'
                                }).ToList();
                        this.dExistingQMID = this.dExistingQMID.SkipWhile(x => lsRemoveItems.Contains(x.Key)).ToDictionary(x => x.Key, x => x.Value);
                        lsRemoveItems = null;
                    }
                    if (this.oShowQuarantineRestoreFinishedEvent != null)
                    {
                        this.oShowQuarantineRestoreFinishedEvent.Invoke(cResourceManager.LoadString("sQuarantineReportError"));
                    }
                }
                ds.Dispose();
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile(string.Format("QuarantineRestoreItems() : {0} : {1}", sNameFromUser, ex.Message));
            }
            finally
            {
                // Runs on every exit, including abort and exceptions, so each call starts with an
                // empty path list.
                if (this.lQuarantineRest_del_PathList != null)
                {
                    this.lQuarantineRest_del_PathList.Clear();
                    this.lQuarantineRest_del_PathList = null;
                }
            }
            return RetValue;
        }
        /// <summary>
        /// Method Description: Restore an individual quarantined item from the quarantined folder based on the QuarantineIndex file
        /// Data is fetched from the quarantine index file.Registry, Folder and File Items are restored as is.
        /// /// </summary>
        /// <param name="drQItems"></param>
        /// <param name="sSpywareName"></param>
        /// <param name="nTotalCount"></param>
        /// <returns></returns>
        internal bool QuarantineRestore(DataRow drQItems, string sSpywareName, int i, int nTotalCount)
        {
            bool retvalue = true;
            try
            {
                // Every stored column passes through EncryptString; the archive path is
                // lower-cased before the call.
                int SpyId = Convert.ToInt32(drQItems["QMID"]);
                string QSFileName = this.oUtils.EncryptString(drQItems["QBFileName"].ToString().ToLower());
                string QSPath = this.oUtils.EncryptString(drQItems["QSFPath"].ToString());
                string FQPath = this.oUtils.EncryptString(drQItems["FQPath"].ToString());
                cEnums.eDbType _FoundType = (cEnums.eDbType)System.Enum.Parse(typeof(cEnums.eDbType), this.oUtils.EncryptString(drQItems["FType"].ToString()));
                // For example, "C:\A\x.exe" gives the folder "C:\A" and the name "x.exe".
                string sRestoreFolder = Path.GetDirectoryName(FQPath);
                // For example, 'C:\A\x.exe' gives the folder 'C:\A' and the name 'x.exe'.
                string sRestoreFileName = Path.GetFileName(FQPath);
                //3. Extract the zip file for the given spyware
                if (!cWin32APIs.IsMinDiskAvalaible(Path.GetPathRoot(FQPath)))
                {
                    // If the target drive has too little free space, the item fails with a message
                    // and its row is kept for a later attempt.
                    this.oUtils.WriteToFile(string.Format("{0} : QuarantineRestore() : {1}", sSpywareName, cResourceManager.LoadString("cScanUtilsMessage37")));
                    this.ExposeQRDelegateProperties(cResourceManager.LoadString("cScanUtilsMessage33"), true, sSpywareName, (i + 1), nTotalCount);
                    Thread.Sleep(100);
                    return false;
                }
                // A restore path already handled in this call only has its row deleted and counts
                // as success, so duplicate rows never overwrite a file that was just restored.
                if (!lQuarantineRest_del_PathList.Contains(FQPath))
                {
                    lQuarantineRest_del_PathList.Add(FQPath);
                }
                else
                {
                    this.oDbf.deleteData("Delete from " + cGlobal.QUARANTINE_TBL + " where " + cGlobal.QRTBL_COL_ID + "=" + drQItems[cGlobal.QRTBL_COL_ID]);
                    this.ExposeQRDelegateProperties(String.Format(cResourceManager.LoadString("cScanUtilsMessage36"), sSpywareName), true, sSpywareName, (i + 1), nTotalCount);
                    DeleteSpywareFromQMasterIfBlank(SpyId, sSpywareName);
                    return true;
                }
                //Step 4 : Now take the necessary actions for restore - Folder , File , Registry
                if (_FoundType.Equals(cEnums.eDbType.Folders))//Folder
                {
                    // A folder item is restored by recreating the directory empty. Its row is
                    // deleted only when the directory was missing, so an existing folder keeps its
                    // row while the call still returns true.
                    if (!System.IO.Directory.Exists(FQPath))
                    {
                        System.IO.Directory.CreateDirectory(FQPath);
                        this.oDbf.deleteData("Delete from " + cGlobal.QUARANTINE_TBL + " where " + cGlobal.QRTBL_COL_ID + "=" + drQItems[cGlobal.QRTBL_COL_ID]);
                        this.ExposeQRDelegateProperties(String.Format(cResourceManager.LoadString("cScanUtilsMessage36"), sSpywareName), true, sSpywareName, (i + 1), nTotalCount);
                    }
                }
                else//If not then rename the file to the originals
                {
                    // Extracts the entry QSPath from the threat archive into the original folder
                    // under the original file name. Registry rows point at the .reg or .dat
                    // backup, so that backup file is recreated in the threat folder.
                    if (this.oXceedZip.ExtractArchiveFiles(QSFileName, sRestoreFolder, sRestoreFileName, QSPath, string.Empty, true, true))
                    {
                        if (_FoundType.Equals(cEnums.eDbType.Registry))//Registry
                        {
                            // A registry row is restored by importing the extracted file with
                            // regedit /s, which also deletes it. The threat folder is then removed
                            // once it is empty.
                            if (this.Backup_Restore_Registry(FQPath, false, string.Empty, string.Empty))
                            {
                                if (System.IO.Directory.Exists(sRestoreFolder))
                                {
                                    if (System.IO.Directory.GetFiles(sRestoreFolder).Length == 0)
                                    {
                                        System.IO.Directory.Delete(sRestoreFolder, true);
                                    }
                                }
                                this.oDbf.deleteData("Delete from " + cGlobal.QUARANTINE_TBL + " where " + cGlobal.QRTBL_COL_ID + "=" + drQItems[cGlobal.QRTBL_COL_ID]);
                                this.ExposeQRDelegateProperties(String.Format(cResourceManager.LoadString("cScanUtilsMessage36"), sSpywareName), true, sSpywareName, (i + 1), nTotalCount);
                            }
                            else
                            {
                                // A failed import keeps the row, so the item can be restored again
                                // later.
                                this.ExposeQRDelegateProperties(String.Format(cResourceManager.LoadString("cScanUtilsMessage32"), sSpywareName), true, sSpywareName, (i + 1), nTotalCount);
                                retvalue = false;
                            }
                        }
                        else//Files and cookies
                        {
                            this.oDbf.deleteData("Delete from " + cGlobal.QUARANTINE_TBL + " where " + cGlobal.QRTBL_COL_ID + "=" + drQItems[cGlobal.QRTBL_COL_ID]);
                            this.ExposeQRDelegateProperties(String.Format(cResourceManager.LoadString("cScanUtilsMessage36"), sSpywareName), true, sSpywareName, (i + 1), nTotalCount);
                        }
                    }
                    else
                    {
                        // A failed extraction still deletes the row, so the item drops out of the
                        // quarantine list, and a failure is reported.
                        this.oDbf.deleteData("Delete from " + cGlobal.QUARANTINE_TBL + " where " + cGlobal.QRTBL_COL_ID + "=" + drQItems[cGlobal.QRTBL_COL_ID]);
                        this.ExposeQRDelegateProperties(string.Format(cResourceManager.LoadString("cScanUtilsMessage35"), _FoundType.ToString(), sSpywareName), true, sSpywareName, (i + 1), nTotalCount);
                        retvalue = false;
                    }

                }
                // Runs after every row that reaches this point, so the threat's master row
                // disappears with its last item.
                DeleteSpywareFromQMasterIfBlank(SpyId, sSpywareName);
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile(string.Format("EventQuarantineRestoreItemsOriginal() : {0} : {1}", sSpywareName, ex.Message));
                retvalue = false;
            }
            return retvalue;
        }
        /// <summary>
        /// Method Description: Required if user tries restore files one by one. Each item in the virus master table is looked for its child in the child i.e.
        /// quarantine index file table. If no child is found, then that master list item is deleted.
        /// </summary>
        /// <param name="sSpywareMasterId"></param>
        /// <param name="sSpywareName"></param>
        public void DeleteSpywareFromQMasterIfBlank(int sSpywareMasterId, string sSpywareName)
        {
            //If no items are in quarantine index file for a particular spyware name in quarantine spyware table, then delete the database entry for it.
            try
            {
                // Counts the quarantine rows left for this master ID. At zero, the master row and
                // its cached ID are removed, so quarantining that threat again inserts a fresh
                // master row.
                if (this.oDbf.getCount(cGlobal.QUARANTINE_TBL, cGlobal.QRTBL_COL_ID, cGlobal.QSM_COL_ID + "=" + sSpywareMasterId) == 0)
                {
                    this.oDbf.deleteData("Delete from " + cGlobal.QUARANTINE_SPYWAREMASTER_TBL + " where ID=" + sSpywareMasterId);
                    if (this.dExistingQMID != null)
                    {
                        this.dExistingQMID.Remove(sSpywareName);
                    }
                }
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile(string.Format("DeleteSpywareFromQMaster(): {0} : [{1}]", sSpywareName, ex.Message));
            }
        }
        /// <summary>
        /// Method Description: Delete individual items in quarantine folder as well as all items in the folder based on "" argument
        /// </summary>
        /// <param name="sNameFromUser"></param>
        /// <returns></returns>
        public void QuarantineDeleteItems(string sNameFromUser)
        {
            try
            {
                if (this.oShowQuarantineDeleteInitEvent != null)
                {
                    this.oShowQuarantineDeleteInitEvent.Invoke(cResourceManager.LoadString("sQuarantinePleaseWaitMessage"));
                }
                // Starts each call empty; it records archive paths already deleted in this call.
                if (this.lQuarantineRest_del_PathList == null)
                {
                    this.lQuarantineRest_del_PathList = new List<string>();
                }
                else
                {
                    this.lQuarantineRest_del_PathList.Clear();
                }
                string sQuery = string.Empty;
                DataSet ds;
                //Get Items to Delete
                if (!string.IsNullOrEmpty(sNameFromUser))
                {

                    // Names are matched against FQPath in the same way as in restore: split on
                    // ';', passed through EncryptString and quoted into an IN list.
                    if (sNameFromUser.Contains(";"))
                    {
                        //Multiple files delete
                        string[] sSplit = sNameFromUser.Split(new char[]
					    {
						    ';'
					    });
                        StringBuilder sbItems = new StringBuilder();

                        sSplit.All(x =>
                        {
                            sbItems.Append("'" + this.oUtils.EncryptString(x) + "',");
                            return true;
                        });

                        sbItems.Remove(sbItems.Length - 1, 1);

                        sQuery = "Select * from " + cGlobal.QUARANTINE_TBL + " where FQPath in (" + sbItems.ToString() + ");";
                        sbItems = null;
                    }
                    else
                    {
                        //Single item delete
                        sQuery = "Select * from " + cGlobal.QUARANTINE_TBL + " where FQPath='" + this.oUtils.EncryptString(sNameFromUser) + "';";
                    }
                }
                else
                {
                    // A declined confirmation is reported through the delete-finished event and
                    // returns with nothing deleted.
                    if (this.oAskForConfirmationEvent != null && !this.oAskForConfirmationEvent.Invoke(cResourceManager.LoadString("sQuarantineDeleteWarning")))//Delete files
                    {
                        if (this.oShowQuarantineDeleteFinishedEvent != null)
                        {
                            this.oShowQuarantineDeleteFinishedEvent.Invoke(cResourceManager.LoadString("sQuarantineDeleteAbortMessage"));
                        }
                        return;
                    }
                    sQuery = "Select * from " + cGlobal.QUARANTINE_TBL;
                }
                ds = this.oDbf.SelectData(sQuery);
                //Query:Cascading Delete is not supported in SQLite.So fireup a another query explicitly to delete the corresponding master table record.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    bool RetValue = true;
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        while (this.m_PauseQuarantine)
                        {
                            Thread.Sleep(200);
                        }
                        if (this.m_AbortQuarantine)
                        {
                            return;//Quarantine List was aborted by user
                        }
                        string sSpywareName = this.oUtils.EncodeSpywareName(this.oUtils.EncryptString(ds.Tables[0].Rows[i][cGlobal.QSM_COL_NAME].ToString()));
                        // Despite its name, FQPath holds the archive path (QBFileName), which
                        // every item of a threat shares. The first row of a threat deletes the
                        // archive and then every row with its QMID; later rows of that threat take
                        // the duplicate branch.
                        string FQPath = this.oUtils.EncryptString(ds.Tables[0].Rows[i]["QBFileName"].ToString());

                        //Step 4 : If an error occurs then also we do not stop , remove , delete it
                        if (!lQuarantineRest_del_PathList.Contains(FQPath))
                        {
                            lQuarantineRest_del_PathList.Add(FQPath);
                        }
                        else
                        {
                            this.oDbf.deleteData("Delete from " + cGlobal.QUARANTINE_TBL + " where QMID=" + ds.Tables[0].Rows[i]["QMID"]);
                            this.ExposeQDDelegateProperties(string.Format(cResourceManager.LoadString("sQuarantinedDelItemMessage"), sSpywareName, (i + 1), ds.Tables[0].Rows.Count), false, sSpywareName, i, ds.Tables[0].Rows.Count);
                            continue;
                        }

                        // Rows with this QMID are deleted whether or not the archive delete
                        // succeeded. A failed delete only changes the message and the final
                        // result.
                        if (this.oUtils.DeleteFileSystemItem(FQPath))
                        {
                            //Update Progress Message
                            this.ExposeQDDelegateProperties(string.Format(cResourceManager.LoadString("sQuarantinedDelItemMessage"), sSpywareName, (i + 1), ds.Tables[0].Rows.Count), false, sSpywareName, i, ds.Tables[0].Rows.Count);
                        }
                        else
                        {
                            //Failure Case
                            RetValue = false;
                            //Update Progress Message
                            this.ExposeQDDelegateProperties(string.Format(cResourceManager.LoadString("cScanUtilsMessage30"), sSpywareName, (i + 1), ds.Tables[0].Rows.Count), false, sSpywareName, i, ds.Tables[0].Rows.Count);
                        }
                        //Step 5 : Remove quarantine index file table item
                        this.oDbf.deleteData("Delete from " + cGlobal.QUARANTINE_TBL + " where QMID=" + ds.Tables[0].Rows[i]["QMID"]);


                        //Step 6: Remove quarantine spyware table item
                        DeleteSpywareFromQMasterIfBlank(Convert.ToInt32(ds.Tables[0].Rows[i]["QMID"]), sSpywareName);

                    }
                    // The success or error message reflects only whether every archive delete
                    // succeeded. Rows are gone in both cases.
                    if (RetValue)
                    {
                        if (this.oShowQuarantineDeleteFinishedEvent != null)
                        {
                            this.oShowQuarantineDeleteFinishedEvent.Invoke(cResourceManager.LoadString("sQuarantineReportHooray"));
                        }
                    }
                    else
                    {
                        if (this.oShowQuarantineDeleteFinishedEvent != null)
                        {
                            this.oShowQuarantineDeleteFinishedEvent.Invoke(cResourceManager.LoadString("sQuarantineDeleteFinishErrMessage"));
                        }
                    }
                }
                else
                {
                    //Clear the Master Data : In cases where : there was total deletion of a spyware name from quarantine folder but the master table was not updated, then this should do.
                    this.oDbf.deleteData("Delete from " + cGlobal.QUARANTINE_SPYWAREMASTER_TBL + " " + sQuery.Replace("Select * from " + cGlobal.QUARANTINE_TBL, ""));
                    // When all items were requested, sNameFromUser is empty, and splitting it
                    // gives a single empty entry.
                    if (this.dExistingQMID != null)
                    {
                        List<string> lsRemoveItems = sNameFromUser.Split(new char[]
                                {
				            ';'
                                }).ToList();
                        this.dExistingQMID = this.dExistingQMID.SkipWhile(x => lsRemoveItems.Contains(x.Key)).ToDictionary(x => x.Key, x => x.Value);
                        lsRemoveItems = null;
                    }
                    this.oShowQuarantineDeleteFinishedEvent?.Invoke(cResourceManager.LoadString("sQuarantinedItemsNotFoundMessage"));
                }
                ds.Dispose();
                ds = null;
            }
            catch (Exception ex)
            {
                // Failures are logged, and the finally block still clears the path list before the
                // method returns.
                this.oUtils.WriteToFile(string.Format("QuarantineDeleteitems() : {0} : {1}", sNameFromUser, ex.Message));
                return;
            }
            finally
            {
                if (this.lQuarantineRest_del_PathList != null)
                {
                    this.lQuarantineRest_del_PathList.Clear();
                    this.lQuarantineRest_del_PathList = null;
                }
            }
        }
        /// <summary>
        /// Method Description: Reset the permissions of a registry key. During the backup / restore of quarantine index file, some error can arise - FOr example 
        /// If the wrong path of reg.exe is there. That error occur. so this function was used.
        /// </summary>
        /// <param name="RootKey"></param>
        /// <param name="SubKey"></param>
        /// <param name="flags"></param>
        private void ModSecVal(cSecurity.ROOT_KEY RootKey, string SubKey, cSecurity.eInheritenceFlags flags)
        {
            try
            {
                // Builds 'ROOTNAME\subkey' from the enum name, takes ownership of that key, and
                // then grants the current user full control with the given inheritance. The
                // SAM-compatible user name is preferred, and the plain name is used when it is
                // null.
                string key = RootKey.ToString();
                cSecurity oTestClass = new cSecurity();
                string user = oTestClass.UserName(cSecurity.EXTENDED_NAME_FORMAT.NameSamCompatible);
                if (user == null)
                {
                    user = oTestClass.UserName();
                }
                key = key + '\\' + SubKey;
                oTestClass.ChangeObjectOwnership(key, cSecurity.SE_OBJECT_TYPE.SE_REGISTRY_KEY);
                // Exceptions are only logged, so the caller's retry still runs. It fails into
                // native clean if access is still denied.
                oTestClass.ChangeKeyPermissions(RootKey, SubKey, user, cSecurity.eRegistryAccess.Registry_Full_Control, cSecurity.eAccessType.Access_Allowed, flags);
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile(string.Format("ModSecVal() : {0} : [{1}]", SubKey, ex.Message));
            }
        }
    }
}
