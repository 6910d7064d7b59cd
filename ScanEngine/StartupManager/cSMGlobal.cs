using System;
using System.Drawing;
using System.IO;

namespace ScanEngine.StartupManager
{
    /// <summary>
    /// Shared types, registry locations and the logger of the startup manager.
    /// </summary>
    public static class cSMGlobal
    {
        public enum eResult
        {
            FAIL,
            SUCCESS,
            ITEMEXISTS
        }

        public enum eScheduleLocation
        {
            Registry,
            TaskScheduler,
            Path
        }

        public enum eCurrentStatus
        {
            Enabled,
            Disabled
        }

        public enum eUserType
        {
            AllUsers,
            CurrentUser
        }

        public enum eStartType
        {
            Run,
            RunOnce
        }

        public enum ePlatform
        {
            X86,
            X64
        }

        public enum eFilePlateform
        {
            Unknown,
            X86,
            X64
        }

        /// <summary>
        /// The predefined Windows handle values of the two hives, as int. They are stored in the
        /// backup keys (sKeyRegistryHive), so they must not change; 0 means no hive.
        /// </summary>
        public const int HKEY_CURRENT_USER = unchecked((int)0x80000001);
        public const int HKEY_LOCAL_MACHINE = unchecked((int)0x80000002);

        /// <summary>
        /// Backup root, under HKLM or HKCU as the disabled item was. Each disabled Run value is
        /// moved into its own GUID subkey here. It sits under the engine's own key
        /// (Software\ScanEngine, as cGlobal.HKCU_ASP_ROOTKEY) and must not move between versions,
        /// or disabled items are no longer found.
        /// </summary>
        public static readonly string sRegistryPath = @"Software\ScanEngine\StartupManager\Backup";

        /// <summary>
        /// Names of the bookkeeping values in a backup key: the original Run key (with its hive),
        /// the Wow6432Node flag and the hive. The prefix keeps them apart from the backed-up value.
        /// </summary>
        public static readonly string sKeyScheduleLocation = "SM_ScheduleLocation";
        public static readonly string sKeyWow6432Node = "SM_Wow6432Node";
        public static readonly string sKeyRegistryHive = "SM_RegistryHive";

        /// <summary>
        /// Folder, relative to the user's and to the common application data, where disabled
        /// startup-folder files are moved.
        /// </summary>
        public static readonly string sBackupsStartupFilesPath = Path.Combine("ScanEngine", "StartupManager", "Backup");

        /// <summary>
        /// Run keys read under HKLM through the process's default view and, on a 64-bit OS, through
        /// the 64-bit view as well.
        /// </summary>
        public static readonly string[] strHKLM =
        {
            @"Software\Microsoft\Windows\CurrentVersion\Run",
            @"Software\Microsoft\Windows\CurrentVersion\RunOnce"
        };

        /// <summary>
        /// The Run keys of 32-bit programs on a 64-bit OS.
        /// </summary>
        public static readonly string[] strHKLMWOW =
        {
            @"Software\Wow6432Node\Microsoft\Windows\CurrentVersion\Run",
            @"Software\Wow6432Node\Microsoft\Windows\CurrentVersion\RunOnce"
        };

        public static readonly string[] strHKCU =
        {
            @"Software\Microsoft\Windows\CurrentVersion\Run",
            @"Software\Microsoft\Windows\CurrentVersion\RunOnce"
        };

        /// <summary>
        /// The platform of the operating system, not of this process.
        /// </summary>
        public static readonly ePlatform Plateform = Environment.Is64BitOperatingSystem ? ePlatform.X64 : ePlatform.X86;

        public static readonly ScanDll.cLogger oLogger = CreateLogger();

        private static ScanDll.cLogger CreateLogger()
        {
            ScanDll.cLogger oLog = new ScanDll.cLogger();
            oLog.Area = "StartupManager";
            oLog.ClassName = "cStartupManager";
            return oLog;
        }

        /// <summary>
        /// Maps a hive name such as "HKEY_LOCAL_MACHINE" or "HKLM" (any case) to its handle value,
        /// or 0 when it is neither HKLM nor HKCU.
        /// </summary>
        public static int GetRegistryHive(string sHive)
        {
            switch ((sHive ?? string.Empty).Trim().ToUpperInvariant())
            {
                case "HKEY_LOCAL_MACHINE":
                case "HKLM":
                    return HKEY_LOCAL_MACHINE;
                case "HKEY_CURRENT_USER":
                case "HKCU":
                    return HKEY_CURRENT_USER;
            }

            return 0;
        }

        /// <summary>
        /// One program that starts at logon, enabled or disabled.
        /// </summary>
        public class STARTUP_PROGRAM
        {
            public eCurrentStatus Status { get; set; }
            /// <summary>
            /// Run value name, task name or startup-folder file name.
            /// </summary>
            public string Item { get; set; }
            public string Command { get; set; }
            public eScheduleLocation ScheduleLocation { get; set; }
            /// <summary>
            /// Where the item is now: its Run key (with hive), task path or folder; for a disabled
            /// item the backup key or backup folder.
            /// </summary>
            public string SchedulePath { get; set; }
            /// <summary>
            /// True when the HKLM item is reached through the normal registry API, false when it
            /// was read through the 64-bit view.
            /// </summary>
            public bool Wow6432Node { get; set; }
            public int RegistryHive { get; set; }
            /// <summary>
            /// For a backed-up item, the Run key or startup folder it is restored to; else empty.
            /// </summary>
            public string RestoredPath { get; set; }
            public string FilePath { get; set; }
            public bool InvalidPath { get; set; }
            public string Publisher { get; set; }
            public eFilePlateform FilePlateformTarget { get; set; }
            public Image Icon { get; set; }

            public STARTUP_PROGRAM()
            {
                Item = string.Empty;
                Command = string.Empty;
                SchedulePath = string.Empty;
                RestoredPath = string.Empty;
                FilePath = string.Empty;
                Publisher = string.Empty;
                FilePlateformTarget = eFilePlateform.Unknown;
            }

            /// <summary>
            /// The place the item starts from: RestoredPath for a backup, else SchedulePath. This
            /// lets a backup compare equal to the same item enabled in its original place.
            /// </summary>
            private string OriginalLocation
            {
                get
                {
                    if (!string.IsNullOrWhiteSpace(RestoredPath))
                        return RestoredPath;

                    return SchedulePath ?? string.Empty;
                }
            }

            /// <summary>
            /// Two entries are the same program when name, command, kind of location, hive and
            /// original location match (text without regard to case). Status, the backup place
            /// and the details read from the file are not compared.
            /// </summary>
            public override bool Equals(object obj)
            {
                STARTUP_PROGRAM oOther = obj as STARTUP_PROGRAM;
                if (oOther == null)
                    return false;

                return ScheduleLocation == oOther.ScheduleLocation
                    && RegistryHive == oOther.RegistryHive
                    && string.Equals(Item, oOther.Item, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(Command, oOther.Command, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(OriginalLocation, oOther.OriginalLocation, StringComparison.OrdinalIgnoreCase);
            }

            public override int GetHashCode()
            {
                StringComparer oComparer = StringComparer.OrdinalIgnoreCase;
                unchecked
                {
                    int nHash = (int)ScheduleLocation;
                    nHash = nHash * 31 + RegistryHive;
                    nHash = nHash * 31 + oComparer.GetHashCode(Item ?? string.Empty);
                    nHash = nHash * 31 + oComparer.GetHashCode(Command ?? string.Empty);
                    nHash = nHash * 31 + oComparer.GetHashCode(OriginalLocation);
                    return nHash;
                }
            }
        }
    }
}
