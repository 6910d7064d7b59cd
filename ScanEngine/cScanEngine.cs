using System.Windows.Forms;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Collections.Generic;
using System.Security.Principal;
using System.Security.Permissions;
using ScanEngine.RegistryUtils;
using ScanEngine.Utils;

/*
 * Description  : Scan Engine controls all activities related to scan. Filescan, registry scan, user confirmation for processing the 
 * infected items and performing actions on this items,.
*/
namespace ScanEngine
{
    namespace Core
    {
        public partial class cScanEngine
        {
            #region Event Handling
            // Event is used to show the results of the Quarantine Delete finished status which has been deleted
            public event delShowQuarantineDeleteFinished oShowQuarantineDeleteFinishedEvent
            {
                // Each event forwards its handlers to a private delegate field, so the usual +=
                // and -= rules apply: adding the same handler twice makes it run twice, and
                // removing a handler that was never added does nothing.
                add { m_ShowQuarantineDeleteFinishedEvent += value; }
                remove { m_ShowQuarantineDeleteFinishedEvent -= value; }
            }
            
            // Event is fired to show the progress of the Delete operation
            public event delShowDeleteProgress oShowDeleteProgressEvent
            {
                add { m_ShowDeleteProgressEvent += value; }
                remove { m_ShowDeleteProgressEvent -= value; }
            }

            // Event is fired to show the completion of the Delete operation
            public event delShowDeleteProgressFinished oShowDeleteProgressFinishedEvent
            {
                add { m_ShowDeleteProgressFinishedEvent += value; }
                remove { m_ShowDeleteProgressFinishedEvent -= value; }
            }

            // Event is fired for asking the user about the file removal operation, this event will only be raised when
            // UserConfimation mode is set to TRUE
            public event delDeleteAskForConfirmation oDeleteAskForConfirmationEvent
            {
                add { m_DeleteAskForConfirmationEvent += value; }
                remove { m_DeleteAskForConfirmationEvent -= value; }
            }

            // Event is fired when the delete detected compressed file operation is found
            public event delAskForCompressedDelConfirmation oAskForCompressedDelConfirmationEvent
            {
                add { m_AskForCompressedDelConfirmationEvent += value; }
                remove { m_AskForCompressedDelConfirmationEvent -= value; }
            }
            
            // Event is fired to show the found cookie infection detected while scanning
            public event delCookieInfectionFound oCookieFoundEventArgs
            {
                add { m_CookieFoundEventArgs += value; }
                remove { m_CookieFoundEventArgs -= value; }
            }
            
            // Event is fired to show the file infection detected removed while scanning
            public event delFileInfectionFound oFileFoundEventArgs
            {
                add { m_FileFoundEventArgs += value; }
                remove { m_FileFoundEventArgs -= value; }
            }
            
            // Event is fired to show the registry infection detected while scanning
            public event delRegistryInfectionFound oRegistryFoundEventArgs
            {
                add { m_RegistryFoundEventArgs += value; }
                remove { m_RegistryFoundEventArgs -= value; }
            }
            
            // Event is fired to show the memory infection detected while scanning
            public event delMemoryInfectionFound oMemoryFoundEventArgs
            {
                add { m_MemoryFoundEventArgs += value; }
                remove { m_MemoryFoundEventArgs -= value; }
            }

            // Event is fired to show the windows setting infection while scanning
            public event delWinSettingInfectionFound oWinSettingsFoundEventArgs
            {
                add { m_WinSettingsFoundEventArgs += value; }
                remove { m_WinSettingsFoundEventArgs -= value; }
            }

            // Event is fired to show the scannig report while file is added to ignore list
            public event delAddtoIgnoreList_Updating oAddtoIgnoreList_UpdatingEvent
            {
                add { m_AddtoIgnoreList_UpdatingEvent += value; }
                remove { m_AddtoIgnoreList_UpdatingEvent -= value; }
            }

            // Event is fired to show the scannig report while file is removed from ignore list
            public event delRemoveFromIgnoreList_Updating oRemoveFromIgnoreList_UpdatingEvent
            {
                add { m_RemoveFromIgnoreList_UpdatingEvent += value; }
                remove { m_RemoveFromIgnoreList_UpdatingEvent -= value; }
            }
            
            // Event is fired whrn the results of the scanning files in the ignore file list
            public event delShowFileIgnoreList oShowFileIgnoreListEvent
            {
                add { m_ShowFileIgnoreListEvent += value; }
                remove { m_ShowFileIgnoreListEvent -= value; }
            }

            // Event is fired whrn the results of the scanning folder in the ignore folder list
            public event delShowDirectoryIgnoreList oShowDirectoryIgnoreListEvent
            {
                add { m_ShowDirectoryIgnoreListEvent += value; }
                remove { m_ShowDirectoryIgnoreListEvent -= value; }
            }

            // Event is fired to show the found file path infection detected while scanning
            public event delFixFilePathInfectionFound oFixFilePathFoundEventArgs
            {
                add { m_FixFilePathFoundEventArgs += value; }
                remove { m_FixFilePathFoundEventArgs -= value; }
            }
            #endregion

            #region PROPERTY DECLERATIONS
            /// <summary>
            /// Store the list of entries in the ignore file list
            /// </summary>
            public List<string> IgnoreFileListfromDB
            {
                get
                {
                    // The list itself is handed out, not a copy, so changes a caller makes to it
                    // show up in the engine's ignore list at once.
                    return this.m_IgnoreFileListfromDB;
                }
                set
                {
                    this.m_IgnoreFileListfromDB = value;
                }
            }
            /// <summary>
            /// Store the list of entries in the ignore directory list
            /// </summary>
            public List<string> IgnoreDirectoryListfromDB
            {
                get
                {
                    // The directory ignore list is shared by reference in the same way as the file
                    // list.
                    return this.m_IgnoreDirectoryListfromDB;
                }
                set
                {
                    this.m_IgnoreDirectoryListfromDB = value;
                }
            }
            /// <summary>
            /// Store the list of entries in the quick scan directory list
            /// </summary>
            public List<string> QuickScanDirectoryList
            {
                get
                {
                    // The quick scan list is returned by reference, so a caller can edit it in
                    // place.
                    return this.m_QuickScanDirectoryList;
                }
                set
                {
                    this.m_QuickScanDirectoryList = value;
                }
            }
            /// <summary>
            /// from cmd line entries in the custom file path to scan
            /// </summary>
            public string[] CustomFilePathList
            {
                get
                {
                    // The array is stored and returned as it is, with no copy and no check, so
                    // null or an empty array is passed through unchanged.
                    return this.m_CustomFilePathList;
                }
                set
                {
                    this.m_CustomFilePathList = value;
                }
            }
            /// <summary>
            /// Sets the type of Scan to be done
            /// </summary>
            public ScanEngine.Core.cEnums.eScanType ScanType
            {
                get
                {
                    return m_ScanType;
                }
                set
                {
                    m_ScanType = value;
                }
            }
            /// <summary>
            /// Sets the flag to allow scanning of the file system
            /// </summary>
            public bool AllowScanFileSystem
            {
                get
                {
                    return m_ScanFileSystem;
                }
                set
                {
                    m_ScanFileSystem = value;
                }
            }
            /// <summary>
            /// Sets the flag to allow scanning of the registry
            /// </summary>
            public bool AllowScanRegistry
            {
                get
                {
                    return m_ScanRegistry;
                }
                set
                {
                    m_ScanRegistry = value;
                }
            }
            /// <summary>
            /// Sets the flag to allow scanning of the memory
            /// </summary>
            public bool AllowScanMemory
            {
                get
                {
                    return m_ScanMemory;
                }
                set
                {
                    m_ScanMemory = value;
                }
            }
            /// <summary>
            /// Sets the flag to allow scanning of the cookies
            /// </summary>
            public bool AllowScanCookies
            {
                get
                {
                    return m_ScanCookies;
                }
                set
                {
                    m_ScanCookies = value;
                }
            }
            /// <summary>
            /// Turns scanning of Windows settings on or off.
            /// </summary>
            public bool AllowScanWindowsSettings
            {
                get
                {
                    return m_ScanWindowsSettings;
                }
                set
                {
                    m_ScanWindowsSettings = value;
                }
            }
            /// <summary>
            /// Turns the file path fix scan on or off.
            /// </summary>
            public bool AllowScanFileFix
            {
                get
                {
                    return m_ScanFileFix;
                }
                set
                {
                    m_ScanFileFix = value;
                }
            }
             /// <summary>
            /// Sets the flag to allow the backup of the infected files
            /// </summary>
            public bool AllowQuarantine
            {
                get
                {
                    return m_Quarantine;
                }
                set
                {
                    m_Quarantine = value;
                }
            }
            /// <summary>
            /// Sets the flag to delete quarantine folder of the infected files
            /// </summary>
            public bool AllowDelete
            {
                get
                {
                    return m_Delete;
                }
                set
                {
                    m_Delete = value;
                }
            }
            /// <summary>
            /// Sets the flag to allow logging of the infected files
            /// </summary>
            public bool AllowStoreLogInFile
            {
                get
                {
                    return m_StoreLogInFile;
                }
                set
                {
                    m_StoreLogInFile = value;
                }
            }
            /// <summary>
            /// Sets the flag to allow logging of the infected files in XML
            /// </summary>
            public bool AllowStoreLogInFileXML
            {
                get
                {
                    return m_StoreLogInFileXML;
                }
                set
                {
                    m_StoreLogInFileXML = value;
                }
            }
            /// <summary>
            /// Sets the flag to store all entries in the log file
            /// </summary>
            public bool AllowStoreALLInLogInFile
            {
                get
                {
                    return m_StoreALLInLogInFile;
                }
                set
                {
                    m_StoreALLInLogInFile = value;
                }
            }
            /// <summary>
            /// Gets or sets the path of the JSON log file
            /// </summary>
            public string CustomLogFilePathJSON
            {
                get
                {
                    return this.m_JSONLogFilePath;
                }
                set
                {
                    this.m_JSONLogFilePath = value;
                }
            }


            /// <summary>
            /// Sets the flag to add extracted selected scan drive path
            /// </summary>
            public string CustomScanFilePath
            {
                get
                {
                    return this.m_CustomFilePath;
                }
                set
                {
                    this.m_CustomFilePath = value;
                }
            }
            /// <summary>
            /// Sets the flag to add extracted selected save log path
            /// </summary>
            public string CustomLogFilePath
            {
                get
                {
                    return this.m_LogFilePath;
                }
                set
                {
                    this.m_LogFilePath = value;
                }
            }
             /// <summary>
            /// Sets the flag to add extracted selected save log path
            /// </summary>
            public string CustomLogFilePathXML
            {
                get
                {
                    return this.m_LogFilePathXML;
                }
                set
                {
                    this.m_LogFilePathXML = value;
                }
            }
           /// <summary>
            /// Sets the flag to allow logging of the infected files in JSON
            /// </summary>
            public bool AllowStoreLogInFileJSON
            {
                get
                {
                    return this.m_StoreLogInFileJSON;
                }
                set
                {
                    this.m_StoreLogInFileJSON = value;
                }
            }
            /// <summary>
            /// Sets the flag to allow abortion of the scanning process
            /// </summary>
            public bool AbortScan
            {
                get
                {
                    return m_AbortScan;
                }
                set
                {
                    // Setting this one flag fans the same value out to the zip handler, the rar
                    // handler, the Windows settings scan and this engine's own field, so a single
                    // assignment stops every one of them. Reading it back only returns the
                    // engine's field, so a value set directly on one of those objects elsewhere is
                    // not seen here.
                    this.oXceedZip.Abort = this.oUnrar.Abort = this.m_AbortScan = this.oScanWindowsSettings.AbortScan= value;
                }
            }
            /// <summary>
            /// Sets the flag to allow to Quarantine Abortion
            /// </summary>
            public bool AbortQuarantine
            {
                get
                {
                    // Nothing is stored on the engine for this flag; both the get and the set go
                    // straight to the quarantine object, so that object has to exist before the
                    // property is touched.
                    return oQuarantineSpyware.AbortQuarantine;
                }
                set
                {
                    oQuarantineSpyware.AbortQuarantine = value;
                }
            }
            /// <summary>
            /// Sets the flag to allow to Delete Abortion
            /// </summary>
            public bool AbortDelete
            {
                get
                {
                    // Like the quarantine flag, this one lives only on the delete object and is
                    // read and written there directly, so the delete object has to exist before
                    // use.
                    return oDeleteSpyware.AbortDelete;
                }
                set
                {
                    oDeleteSpyware.AbortDelete = value;
                }
            }
            /// <summary>
            /// Gets the flag to check if initial cdb file i.e new or not
            /// </summary>
            public bool DatabaseNew
            {
                get
                {
                    return m_isDatabaseNew;
                }
                set
                {
                    m_isDatabaseNew = value;
                }
            }
            /// <summary>
            /// Sets the name of the Quarantine Folder
            /// </summary>
            public string QuarantineFolderName
            {
                get
                {
                    // An empty or null name falls back to the global default, and that default is
                    // written back into the field. After the first read the field is never empty,
                    // so an empty value set earlier is replaced on the next read.
                    if (string.IsNullOrEmpty(m_QuarantineFolderName))
                    {
                        this.m_QuarantineFolderName = cGlobal.QUARANTINE_FOLDERNAME;
                    }
                    return this.m_QuarantineFolderName;
                }
                set
                {
                    m_QuarantineFolderName = value;
                }
            }
            /// <summary>
            /// Sets the flag to List the Quarantine List
            /// </summary>
            public bool QuarantineList
            {
                get
                {
                    return m_QuarantineList;
                }
                set
                {
                    m_QuarantineList = value;
                }
            }
            /// <summary>
            /// Sets the flag to Restore Quarantine item
            /// </summary>
            public bool QuarantineRestore
            {
                get
                {
                    return m_QuarantineRestore ;
                }
                set
                {
                    m_QuarantineRestore = value;
                }
            }

            /// <summary>
            /// Sets the name of the  Quarantine Item name of the restore
            /// </summary>
            public string QuarantineRestoreItemName
            {
                get
                {
                    return m_QuarantineRestoreItemName;
                }
                set
                {
                    m_QuarantineRestoreItemName = value;
                }
            }

            /// <summary>
            /// Gets or Sets the extentions of the file to exclude from scanning
            /// </summary>
            public string ExtentionExcluded
            {
                get
                {
                    return m_ExtentionExcluded;
                }
                set
                {
                    m_ExtentionExcluded = value;
                }
            }
            /// <summary>
            /// Gets or Sets the extentions of the file to include in scanning
            /// </summary>
            public string ExtentionIncluded
            {
                get
                {
                    return m_ExtentionIncluded;
                }
                set
                {
                    m_ExtentionIncluded = value;
                }
            }
            /// <summary>
            /// Gets or Sets the allow to scan compressed files
            /// </summary>
            public bool AllowScanCompressedFiles
            {
                get
                {
                    return m_ScanCompressedFiles;
                }
                set
                {
                    m_ScanCompressedFiles = value;
                }
            }
            /// <summary>
            /// Gets the flag to check for updates of cdb online
            /// </summary>
            public bool UpdateDefinitions
            {
                get
                {
                    return m_UpdateDefinitions;
                }
                set
                {
                    m_UpdateDefinitions = value;
                }
            }
            /// <summary>
            /// Sets the flag to Quarantine Delete the Quarantine item
            /// </summary>
            public bool QuarantineDelete
            {
                get
                {
                    return m_QuarantineDelete;
                }
                set
                {
                    m_QuarantineDelete = value;
                }
            }

            /// <summary>
            /// Sets the name of the Quarantine Item Name to Detele
            /// </summary>
            public string QuarantineDeleteItemName
            {
                get
                {
                    return m_QuarantineDeleteItemName;
                }
                set
                {
                    m_QuarantineDeleteItemName = value;
                }
            }

            /// <summary>
            /// Gets or sets the current action to be take during remove registry and cookei infection
            /// </summary>
            public cEnums.eCurrentAction CurrentAction
            {
                get
                {
                    return this.m_CurrentAction;
                }
                set
                {
                    this.m_CurrentAction = value;
                }
            }
            /// <summary>
            /// Sets the flag to allow pause of the scanning process
            /// </summary>
            public bool PauseScan
            {
                get
                {
                    return m_PauseScan;
                }
                set
                {
                    // Pausing is shared the same way: the delete worker, the quarantine worker,
                    // the Windows settings scan and this engine all take the same value in one
                    // assignment. Resuming has to set false through this property as well, or some
                    // of those workers stay paused while the getter already reports false.
                    this.oDeleteSpyware.PauseDelete= this.oQuarantineSpyware.PauseQuarantine = this.m_PauseScan = this.oScanWindowsSettings.PauseScan= value;
                }
            }
            /// <summary>
            /// Gets or Sets the type of loading the configuration file
            /// </summary>
            public cEnums.eLoadConfiguration LoadConfigurationType
            {
                get
                {
                    // This property holds no field of its own; it reads and writes a global
                    // setting, so a change made through one engine instance is seen by every other
                    // user of that global.
                    return cGlobal.LOAD_CONFIGURATION;
                }
                set
                {
                    cGlobal.LOAD_CONFIGURATION = value;
                }
            }
            /// <summary>
            /// Sets the flag to allow to Add files to the Ingore List
            /// </summary>
            public bool AddIgnoreFileList
            {
                get
                {
                    return m_AddIgnoreFileList;
                }
                set
                {
                    m_AddIgnoreFileList = value;
                }
            }
            /// <summary>
            /// Sets the flag to allow to Add Folder to the Ingore List
            /// </summary>
            public bool AddIgnoreFolderList
            {
                get
                {
                    return m_AddIgnoreFolderList;
                }
                set
                {
                    m_AddIgnoreFolderList = value;
                }
            }
            /// <summary>
            /// Sets the flag to Display Files from the Ingore List
            /// </summary>
            public bool ShowFileIgnoreList
            {
                get
                {
                    return m_ShowFileIgnoreList;
                }
                set
                {
                    m_ShowFileIgnoreList = value;
                }
            }
            /// <summary>
            /// Sets the flag to Display Folder from the Ingore List
            /// </summary>
            public bool ShowDirectoryIgnoreList
            {
                get
                {
                    return m_ShowDirectoryIgnoreList;
                }
                set
                {
                    m_ShowDirectoryIgnoreList = value;
                }
            }
            /// <summary>
            /// Verify the Digital signature of the file being scanned
            /// </summary>
            public bool VerifyDigitalSignature
            {
                get
                {
                    return m_VerifyDigitalSignature;
                }
                set
                {
                    m_VerifyDigitalSignature = value;
                }
            }

            // Flag to show the quarantine options
            public bool ShowQuarantineOptions
            {
                get
                {
                    // This simply keeps the value for the quarantine options display flag; the
                    // getter and setter do nothing else.
                    return this.m_ShowQuarantineOptions;
                }
                set
                {
                    this.m_ShowQuarantineOptions = value;
                }
            }
            #endregion
        }
    }
}
