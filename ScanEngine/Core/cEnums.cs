using System;

namespace ScanEngine.Core
{
    /// <summary>
    /// The enums the scanner, the updater and both programs share. Several are written by name
    /// into XML logs, bin file names, SQL table names and quarantine records, so member names stay
    /// exactly as the callers spell them.
    /// </summary>
    public static class cEnums
    {
        /// <summary>
        /// Message ids from the activation library. MSG_KEY_RESERVED is 0 because the msgid field
        /// is sent as 0 and read back unchanged when there is no message.
        /// </summary>
        public enum ACTIVATION_MESSAGES
        {
            MSG_KEY_RESERVED = 0,
            MSG_KEY_EVERYTHING_OK,
            MSG_KEY_GOOD_CONTINUE,
            MSG_KEY_PIRATED,
            MSG_KEY_FALSE,
            MSG_KEY_BLOCKED,
            MSG_KEY_REFUND,
            MSG_KEY_EXPIRED,
            MSG_KEY_LIMIT_EXCEEDED,
            MSG_KEY_ALREADY_NOT_IN_DB,
            MSG_KEY_FOUND_FOR_OTHER_PRODUCT,
            MSG_AUTO_EXPIRE_AFTER_TIME,
            MSG_REFUND,
            MSG_CHARGEBACK,
            MSG_EXCEED_DOWNLOAD,
            MSG_MISUSED
        }

        public enum ACTIVATION_STATUS
        {
            ONLINE_ACTIVATION_NEEDED
        }

        /// <summary>
        /// The dwFlags of user32's AnimateWindow; the values are Win32's AW_* constants.
        /// </summary>
        [Flags]
        public enum AnimateWindowFlags : uint
        {
            AW_VER_NEGATIVE = 0x00000008,
            AW_ACTIVATE = 0x00020000,
            AW_SLIDE = 0x00040000
        }

        /// <summary>
        /// Shell folder ids passed to SHGetFolderPath; the values are Win32's CSIDL_* constants.
        /// </summary>
        public enum CSIDL
        {
            CSIDL_FAVORITES = 0x0006,
            CSIDL_STARTUP = 0x0007,
            CSIDL_STARTMENU = 0x000b,
            CSIDL_DESKTOPDIRECTORY = 0x0010,
            CSIDL_NETHOOD = 0x0013,
            CSIDL_COMMON_STARTMENU = 0x0016,
            CSIDL_COMMON_STARTUP = 0x0018,
            CSIDL_COMMON_DESKTOPDIRECTORY = 0x0019,
            CSIDL_APPDATA = 0x001a,
            CSIDL_LOCAL_APPDATA = 0x001c,
            CSIDL_COMMON_FAVORITES = 0x001f,
            CSIDL_COOKIES = 0x0021,
            CSIDL_WINDOWS = 0x0024,
            CSIDL_SYSTEM = 0x0025,
            CSIDL_PROGRAM_FILES = 0x0026,
            CSIDL_PROFILE = 0x0028,
            CSIDL_SYSTEMX86 = 0x0029,
            CSIDL_PROGRAM_FILESX86 = 0x002a,
            CSIDL_PROGRAM_FILES_COMMON = 0x002b
        }

        /// <summary>
        /// Not 0: items with this type are dropped before sending, so an unset value must not
        /// match it.
        /// </summary>
        public enum DetectionType
        {
            ApplicationDirectoryTimeMatch = 1
        }

        /// <summary>
        /// Stored as the number LanguagePref. 33 is the default written to Tbl_GeneralSettings and
        /// set by cScanSettings, and must parse as English; the others only follow it so that
        /// each language has its own value.
        /// </summary>
        public enum LanguageIdentifier
        {
            Lang_English = 33,
            Lang_Danish,
            Lang_Dutch__Standard_,
            Lang_French__Standard_,
            Lang_German__Standard_,
            Lang_Italian__Standard_,
            Lang_Japanese,
            Lang_Norwegian__Nynorsk_,
            Lang_Portuguese__Brazil_,
            Lang_Spanish__Spain_,
            Lang_Swedish,
            Lang_Finnish,
            Lang_Russian,
            Lang_Chinese__Taiwan_
        }

        public enum PBInstalledState
        {
            NotInstalled = 0,
            Installed,
            Registered,
            UnRegistered,
            Expired
        }

        /// <summary>
        /// Not 0, so a platform left unset is not taken for 64-bit.
        /// </summary>
        public enum Platform
        {
            X64 = 1
        }

        public enum POWER_BUNDLE_MSG
        {
            POWER_BUNDLE_MSG_NONE = 0
        }

        public enum SCHEDULE_OPTIONS
        {
        }

        /// <summary>
        /// Not 0, so an item with no server answer does not read as named by the server.
        /// </summary>
        public enum ServerResponseStatus
        {
            DetectionName = 1
        }

        /// <summary>
        /// None is 0, the value a found item serialises with when nothing is set.
        /// </summary>
        public enum eActionToPerform
        {
            None = 0,
            AddValue,
            ChangeValue,
            DeleteValue,
            RESET_REG_VALUE
        }

        public enum eActionType
        {
            NoActionTaken = 0,
            Skipped,
            Ignored,
            Quarantine,
            Quarantine_Failed,
            DELETE_VALUE
        }

        public enum eCheckForUpdateType
        {
            Check_All_Servers = 0,
            Check_Primary_Server,
            Check_Alternate_Server_1
        }

        public enum eCurrentAction
        {
            Quarantine_In_Progress,
            Delete_In_Progress,
            Update_In_Progress,
            Update_Finished,
            QuarantineDelete_In_Progress,
            QuarantineDelete_In_Finished,
            QuarantineRestore_In_Progess,
            QuarantineRestore_Finished
        }

        /// <summary>
        /// The names are the signature table names and the bin file names (lower-cased), and are
        /// stored in quarantine records, so each value has one name.
        /// </summary>
        public enum eDbType
        {
            None = 0,
            Cookies,
            FilePaths,
            Md5,
            Registry,
            FileSignature,
            Folders,
            FilePathFIX,
            YARARuleSet,
            Checksum64,
            Spyware,
            AddonSafelist
        }

        public enum eDetectedRegistryType
        {
            None = 0,
            RegistryValue,
            RegistryValueData
        }

        public enum eDownloadStatus
        {
            DownloadSucessFull = 0,
            DownloadError,
            PartialDownload,
            DownloadAborted,
            InstallError,
            DownloadFailed_LowDiskSpace
        }

        public enum eFeedbackType
        {
            ReportFalsePositive,
            SubmitSample,
            SubmitFeedback
        }

        public enum eFileType
        {
            NONPE = 0,
            PE,
            PE_BY_EXT
        }

        public enum eIgnoreListType
        {
            Files,
            Folder,
            Any
        }

        public enum eItemStatus
        {
            InProgress = 0,
            Complete,
            Fail
        }

        /// <summary>
        /// KEY_RESERVED is 0 because the key and client status fields are sent as 0 and
        /// KEY_RESERVED is the status preset before the server answers.
        /// </summary>
        public enum eKeyActionToTake
        {
            KEY_RESERVED = 0,
            KEY_EVERYTHING_OK,
            KEY_GOOD_CONTINUE,
            KEY_BAD_DO_NOTHING,
            KEY_BAD_ONLY_SHOW_MSG,
            KEY_BAD_ONLY_OPEN_BROWSER,
            KEY_BAD_DOWNLOAD_EXE_AND_EXEC_SILENT,
            INSTALL_A_NEW_KEY,
            SET_DEFAULT_KEY,
            GET_AND_INSTALL_A_NEW_KEY_ONBASEOF_CURRENT_KEY,
            EXTEND_KEY_EXPIRY_DAYS,
            KEY_BAD_EXPIRE_IT,
            KEY_BAD_EXPIRE_IT_SHOW_MSG,
            KEY_BAD_EXPIRE_IT_SHOW_MSG_OPEN_BROWSER,
            KEY_BAD_EXPIRE_IT_OPEN_BROWSER,
            KEY_BAD_EXPIRE_IT_DOWNLOAD_EXE_AND_EXEC_SILENT,
            KEY_GOOD_BUT_DO_NOT_ALLOW_REGISTRATION
        }

        public enum eLoadConfiguration
        {
            BEST_APPLICATION_PERFORMANCE = 0,
            BEST_SYSTEM_PERFORMANCE
        }

        public enum eOpenHelpMenuItem
        {
            HelpFile,
            RegistrationDialog,
            AboutDialog,
            UpdateDialog,
            CompanyWebsite,
            SendFeedback
        }

        public enum ePackedType
        {
            NotPacked = 0,
            Packed,
            Setup,
            CompressedZip
        }

        public enum ePBProducts
        {
        }

        /// <summary>
        /// Sent to the activation library as a number. The values run in order from 0, and
        /// EXPIRED is not 0 because ActivateOnline tests for a non-zero status when expired.
        /// </summary>
        public enum eREG_STATUS
        {
            TRIAL_VERSION = 0,
            REGISTERED = 1,
            EXPIRED = 2
        }

        /// <summary>
        /// NONE is 0, the value a found item serialises with when nothing is set.
        /// </summary>
        public enum eRestartType
        {
            NONE = 0,
            Restart,
            LogOff
        }

        /// <summary>
        /// None is 0, the area of a found item or progress report that has none set.
        /// </summary>
        public enum eScanArea
        {
            None = 0,
            FileSystem,
            Registry,
            RegistryValueData,
            Cookies,
            Memory,
            WindowsSettings,
            FileFix
        }

        /// <summary>
        /// Saved as a byte in Tbl_ScanSettings. None is 0, the value before any command-line
        /// option chooses a scan.
        /// </summary>
        public enum eScanType : byte
        {
            None = 0,
            QuickScan,
            DeepScan,
            CustomScan,
            SingleFileScan,
            ContextMenuScan,
            NoScanSelected
        }

        public enum eShieldType
        {
            HostFileMonitor,
            IEHomePageMonitor
        }

        public enum eThreatLevel
        {
        }

        /// <summary>
        /// Not 0: any result with this type starts the optional clean, so an unset value must not
        /// match it.
        /// </summary>
        public enum eThreatType
        {
            Other = 1
        }

        public enum eUpdateStatus
        {
            None = 0,
            UptoDate,
            NewUpdateAvailable,
            NewAppUpdateAvailable,
            NewAppUpdateAvailableMandatory,
            NewAppUpDateOpenBrowser,
            NewAppUpDateOpenBrowserMandatory,
            ConnectionError
        }

        public enum eVerificationTime
        {
            Register
        }

        public enum eWebBrowserSettings
        {
        }

        /// <summary>
        /// None is 0, the value a found item serialises with when nothing is set.
        /// </summary>
        public enum eWindowsSettingSection
        {
            None = 0,
            APPINIT_DLLS,
            Show_Desktop_Icon
        }

        /// <summary>
        /// NotChecked is 0, the status of a file not looked up yet.
        /// </summary>
        public enum fileStatus
        {
            NotChecked = 0,
            Unknown,
            Infected
        }
    }
}
