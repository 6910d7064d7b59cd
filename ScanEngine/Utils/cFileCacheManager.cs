/*
 * Converts between concrete folder paths of the current Windows machine and user and placeholder
 * tokens such as %Temp%\ or %UserProfile%\, in both directions. The constructor fills the folder
 * fields through initEnvironmentVars, which must run before any conversion because every field
 * starts empty. ValidateFilePath and CheckForEnvVars collapse real paths into tokens, while
 * ValidateRegPath expands tokens back into the stored folders. Each method tries its substitutions
 * in a fixed order and stops at the first one for which cWin32APIs.Replace returns 1, so the order
 * decides which token wins when one folder lies inside another. ValidateFilePath also uses Mozilla
 * profile folders that GetProfilePath reads from profiles.ini, and it picks an XP or a
 * later-Windows rule set from a flag set during initialisation.
 */
namespace ScanEngine.Utils
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    using ScanEngine.Core;
    using ScanEngine.Core.Globals;

    public partial class cFileCacheManager
    {
        private static ulong arrindex = 0;

        /// <summary>
        /// These m_s fields hold the current machine's and user's folder paths. initEnvironmentVars
        /// fills them, and they are the search or replacement text for every conversion method
        /// below.
        /// </summary>
        private string m_sAppData;
        private string m_sAutoStart;
        private string m_sCommonProgramFiles;
        private string m_sDesktop;
        private string m_sFavorites;
        private string m_sAllFavorites;
        private string m_sProgramFiles;
        private string m_sStartMenu;
        private string m_sCommonStartMenu;
        private string m_sStartUpPrograms;
        private string m_sCommonStartUpPrograms;
        private string m_sAllUserDesktop;
        private string m_sAllProfile;
        private string m_sSystem;
        private string m_sTemp;
        /// <summary>
        /// Temp folder in a second form, produced by Path.GetFullPath on the short form in m_sTemp.
        /// Both forms are tried so that a path written either way maps to %Temp%\.
        /// </summary>
        private string m_sTempFull;
        private string m_sUserProfile;
        private string m_sWinDir;
        private string m_sCookieDir;
        private string m_sSystemDrive;
        private string m_sLocalAppData;
        /// <summary>
        /// True only when GetProfilePath found at least one Mozilla profile folder. When it is
        /// true, ValidateFilePath tries those folders before any other rule.
        /// </summary>
        private bool bHashMozillaProfile;
        private string m_MozillaProfilePath;
        /// <summary>
        /// Chooses between ValidateFilePathXP and ValidateFilePathWin7_or_Above at the end of
        /// ValidateFilePath.
        /// </summary>
        private bool bIsWindowsXP = false;

        #region Dynamic Envs
        /// <summary>
        /// Token strings that CheckForEnvVars writes in place of real folders. Most are an
        /// environment-variable name followed by a relative folder taken from Constants.
        /// </summary>
        private string sEnvAllVarAppdata = "%Allusersprofile%" + Constants.strApplicationData;
        private string sEnvVarAppdata = "%UserProfile%" + Constants.strApplicationData;
        private string sEnvVarAllProfile = "%Allusersprofile%";
        private string sEnvVarPrgFile = "%ProgramFiles%";
        private string sEnvVarWinDir = "%SystemRoot%";
        private string sEnvVarSysDrive = "%SystemDrive%";
        private string sEnvVarTemp = "%Temp%";
        private string sEnvVarAllStartMenu = "%Allusersprofile%" + Constants.strProgramStartMenu;
        private string sEnvVarUserStartMenu = "%UserProfile%" + Constants.strProgramStartMenu;
        private string sEnvVarMyDoc = "%UserProfile%" + Constants.strMyDocuments;
        private string sEnvVarAllMyDoc = "%Allusersprofile%" + Constants.strAllMyDocuments;

        private string sEnvVarUserDesktop = "%UserProfile%" + Constants.strDesktopDirectory;
        private string sEnvVarAllDesktop = "%Allusersprofile%" + Constants.strDesktopDirectory;
        private string sEnvVarUserProfile = "%UserProfile%";
        private string sEnvVarAllStartMenuDir = "%Allusersprofile%" + Constants.strStartMenu;
        private string sEnvVarUserStartMenuDir = "%UserProfile%" + Constants.strStartMenu;
        #endregion

        private string sEnvVarUserMyDoc = "%UserProfile%" + Constants.strMyDocuments;

        /// <summary>
        /// Mozilla profile folders, each ending in a backslash. GetProfilePath appends to this list
        /// and nothing here clears it, so each further call of initEnvironmentVars adds the folders
        /// again.
        /// </summary>
        private List<string> sProfilesPath = new List<string>();

        /// <summary>
        /// Empties every path field and then calls initEnvironmentVars, so a new instance is ready
        /// for conversion as soon as it is built.
        /// </summary>
        public cFileCacheManager()
        {
            m_sAppData = string.Empty;
            m_sAutoStart = string.Empty;
            m_sCommonProgramFiles = string.Empty;
            m_sDesktop = string.Empty;
            m_sFavorites = string.Empty;
            m_sAllFavorites = string.Empty;
            m_sProgramFiles = string.Empty;
            m_sStartMenu = string.Empty;
            m_sCommonStartMenu = string.Empty;
            m_sStartUpPrograms = string.Empty;
            m_sCommonStartUpPrograms = string.Empty;
            m_sAllUserDesktop = string.Empty;
            m_sAllProfile = string.Empty;
            m_sSystem = string.Empty;
            m_sTemp = string.Empty;
            m_sTempFull = string.Empty;
            m_sUserProfile = string.Empty;
            m_sWinDir = string.Empty;
            m_sCookieDir = string.Empty;
            m_sSystemDrive = string.Empty;
            m_sLocalAppData = string.Empty;
            m_MozillaProfilePath = string.Empty;

            this.initEnvironmentVars();
        }

        /// <summary>
        /// Public so that callers can refresh the folders later. It resets bHashMozillaProfile
        /// first, so the flag reflects only the profile list that exists after this run.
        /// </summary>
        public void initEnvironmentVars()
        {
            bHashMozillaProfile = false;
            this.m_sAppData = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_APPDATA).AddBackSlash();
            this.m_sAutoStart = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_STARTUP).AddBackSlash();
            this.m_sCommonProgramFiles = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILES_COMMON).AddBackSlash();
            this.m_sDesktop = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_DESKTOPDIRECTORY).AddBackSlash();
            this.m_sFavorites = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_FAVORITES).AddBackSlash();
            this.m_sAllFavorites = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_COMMON_FAVORITES).AddBackSlash();
            this.m_sProgramFiles = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILES).AddBackSlash();
            this.m_sStartMenu = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_STARTMENU).AddBackSlash();
            this.m_sCommonStartMenu = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_COMMON_STARTMENU).AddBackSlash();
            this.m_sStartUpPrograms = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_STARTUP).AddBackSlash();
            this.m_sCommonStartUpPrograms = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_COMMON_STARTUP).AddBackSlash();
            this.m_sAllUserDesktop = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_COMMON_DESKTOPDIRECTORY).AddBackSlash();
            this.m_sAllProfile = Environment.GetEnvironmentVariable("ALLUSERSPROFILE").AddBackSlash();
            this.m_sSystem = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_SYSTEM).AddBackSlash();
            this.m_sUserProfile = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROFILE).AddBackSlash();
            this.m_sWinDir = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_WINDOWS).AddBackSlash();;
            this.m_sCookieDir = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_COOKIES).AddBackSlash();
            this.m_sSystemDrive = Environment.GetEnvironmentVariable("SystemDrive").AddBackSlash();

            // Path.GetTempPath returns a path ending in a separator. GetShortPathName writes the
            // short form of it into this 255-character buffer, and m_sTemp is taken from the
            // buffer without AddBackSlash.
            StringBuilder shortPath = new StringBuilder(255);
            cWin32APIs.GetShortPathName(Path.GetTempPath(), shortPath, shortPath.Capacity);
            this.m_sTemp = shortPath.ToString();
            shortPath = null;
            this.m_sTempFull = Path.GetFullPath(m_sTemp);

            // Fills sProfilesPath. Any failure is logged inside GetProfilePath, so initialisation
            // always goes on to the remaining steps.
            GetProfilePath();
            if (sProfilesPath != null && sProfilesPath.Count > 0)
            {
                bHashMozillaProfile = true;
            }

            bIsWindowsXP = cGlobal.oUtils.IsWindowsXP();
            this.m_sLocalAppData = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_LOCAL_APPDATA).AddBackSlash();
        }

        /// <summary>
        /// XP rule set, used only after every shared rule in ValidateFilePath has failed. Local
        /// application data is tried before application data, and each startup folder before the
        /// start menu that contains it. The user profile, which holds most of these folders, is
        /// tried near the end.
        /// </summary>
        private void ValidateFilePathXP(ref string sFilePath)
        {
            // On XP both application-data folders lie inside the profile, so they must be tried
            // before the %UserProfile%\ rule further down.
            if (cWin32APIs.Replace(sFilePath, this.m_sLocalAppData, "%LocalAppData%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, this.m_sAppData, "%AppData%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, this.m_sCommonStartUpPrograms, "%Startupcommon%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, this.m_sCommonStartMenu, "%StartMenuCommon%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, this.m_sStartUpPrograms, "%StartupUser%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, this.m_sStartMenu, "%Startmenu%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, this.m_sCookieDir, "%CookieDir%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, this.m_sFavorites, "%FavouritesUser%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return;
           
            if (cWin32APIs.Replace(sFilePath, this.m_sAllFavorites, "%FavouritesAll%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, this.m_sUserProfile, "%UserProfile%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return; 

            // Last resort: any path on the system drive gets %SYSTEMDRIVE%\. After that a second
            // replacement of the Local Settings application-data sequence is tried, and its result
            // does not change the flow because the method returns either way.
            if (cWin32APIs.Replace(sFilePath, this.m_sSystemDrive, "%SYSTEMDRIVE%\\", ref sFilePath, StringComparison.Ordinal) == 1)
            {
                cWin32APIs.Replace(sFilePath, "%userprofile%\\Local Settings\\Application Data\\", "%AppData%\\", ref sFilePath, StringComparison.Ordinal);
                return;
            }
        }

        /// <summary>
        /// Rule set for Windows after XP. Its order differs from the XP set because both start
        /// menus sit inside application data here, so they are tried before %AppData%\. The common
        /// start menu maps to %ProgramDataMenu%\ instead of %StartMenuCommon%\.
        /// </summary>
        private void ValidateFilePathWin7_or_Above(ref string sFilePath)
        {
            
            // Startup folders lie inside the matching start menu, so each startup rule comes
            // before its start menu rule. Otherwise startup entries would be reported as
            // %Startmenu%\ paths.
            if (cWin32APIs.Replace(sFilePath, this.m_sCommonStartUpPrograms, "%Startupcommon%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, this.m_sCommonStartMenu, "%ProgramDataMenu%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return;
            
            if (cWin32APIs.Replace(sFilePath, this.m_sStartUpPrograms, "%StartupUser%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, this.m_sStartMenu, "%Startmenu%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return;
            
            // Local application data is tried before application data and before the profile,
            // since both lie inside the user profile.
            if (cWin32APIs.Replace(sFilePath, this.m_sLocalAppData, "%LocalAppData%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return;
            
            if (cWin32APIs.Replace(sFilePath, this.m_sAppData, "%AppData%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return;
            
            if (cWin32APIs.Replace(sFilePath, this.m_sCookieDir, "%CookieDir%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return;
            
            if (cWin32APIs.Replace(sFilePath, this.m_sFavorites, "%FavouritesUser%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return;
            
            if (cWin32APIs.Replace(sFilePath, this.m_sAllFavorites, "%FavouritesAll%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return;
            
            if (cWin32APIs.Replace(sFilePath, this.m_sUserProfile, "%UserProfile%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            // When only the drive matched, a path that now begins with %SYSTEMDRIVE%\Users\ is
            // rewritten to begin with %UserProfile%\. This covers paths under profile folders
            // other than the current one.
            if (cWin32APIs.Replace(sFilePath, this.m_sSystemDrive, "%SYSTEMDRIVE%\\", ref sFilePath, StringComparison.Ordinal) == 1)
            {
                cWin32APIs.Replace(sFilePath, "%SYSTEMDRIVE%\\Users\\", "%UserProfile%\\", ref sFilePath, StringComparison.Ordinal);
                return;
            }
        }

        /// <summary>
        /// Collapses a real file path into tokens in place. It tries, in order, Mozilla profiles,
        /// Temp, desktops, system folders, Windows and Program Files, then the OS-specific set. It
        /// returns after the first rule for which Replace returns 1, so at most one rule from this
        /// method applies.
        /// </summary>
        public void ValidateFilePath(ref string sFilePath)
        {
            // Every Mozilla profile folder maps to %APPDATA%\. These folders lie under the user's
            // application data, so they must come before the broader rules.
            if (bHashMozillaProfile)
            {
                foreach (string sProfilePath in sProfilesPath)
                {
                    if (cWin32APIs.Replace(sFilePath, sProfilePath, "%APPDATA%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                        return;
                }
            }

            // Temp is tried before any profile-based rule because the temp folder usually lies
            // inside the user profile.
            if (cWin32APIs.Replace(sFilePath, this.m_sTemp, "%Temp%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, this.m_sTempFull, "%Temp%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            // The user desktop is tried before the all-users desktop, and both come before the
            // OS-specific set, which would otherwise match their parent folders.
            if (cWin32APIs.Replace(sFilePath, this.m_sDesktop, "%Userdesktop%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, this.m_sAllUserDesktop, "%AllUsersDesktop%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            // m_sSystem is tried first, so the %SysWow64%\ rule that follows applies only to paths
            // that m_sSystem did not match.
            if (cWin32APIs.Replace(sFilePath, this.m_sSystem, "%System32%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, this.m_sWinDir + "System32\\", "%SysWow64%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            // Both this rule and the next search for m_sWinDir. %WINDIR%\ is produced only if the
            // %SYSTEMROOT%\ attempt does not return 1.
            if (cWin32APIs.Replace(sFilePath, this.m_sWinDir, "%SYSTEMROOT%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, this.m_sWinDir, "%WINDIR%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            // Common program files are tried before program files, which is the folder that
            // usually contains them.
            if (cWin32APIs.Replace(sFilePath, this.m_sCommonProgramFiles, "%COMMONPROGRAMFILES%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, this.m_sProgramFiles, "%ProgramFiles%\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (bIsWindowsXP)
                ValidateFilePathXP(ref sFilePath);
            else
                ValidateFilePathWin7_or_Above(ref sFilePath);
        }

        /// <summary>
        /// Reads profiles.ini under the roaming application data's Mozilla folder and adds one
        /// folder per profile section to sProfilesPath. Any exception is logged with a DEBUG::
        /// prefix, which stops the remaining sections, but entries already added are kept.
        /// </summary>
        private void GetProfilePath()
        {                       
            try
            {
                string sProfilePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Mozilla\\";
                string sProfilePathIni = sProfilePath + @"profiles.ini";
                string[] sSections =  null;
                string sSectionsNames = string.Empty;      
                // If the ini file is missing, a message is logged and the list is left unchanged,
                // so bHashMozillaProfile stays false.
                if (!File.Exists(sProfilePathIni))
                {
                    cGlobal.oUtils.WriteToFile(@"Firefox Path not found ");
                    return;
                }

                cReadINI oReadIni = new cReadINI();
                oReadIni.FileName = sProfilePathIni;

                // Section names come back as one string separated by NUL characters, which the
                // Split on the next lines breaks into individual names.
                sSectionsNames = oReadIni.GetSectionNames();
                if (!string.IsNullOrEmpty(sSectionsNames))
                {
                    sSections = sSectionsNames.Split('\0');
                    foreach(string str in sSections) 
                    { 
                        // The general section holds no profile, so it is skipped, whatever its
                        // case.
                        if (str.ToLower() != "general")
                        {
                            string sPath;
                            oReadIni.GetValue(str, "Path", out sPath);
                            // Forward slashes in the Path value become backslashes so that the
                            // result can match Windows paths by ordinal comparison.
                            sPath = sPath.Replace("/", "\\");

                            string sIsRelative;
                            oReadIni.GetValue(str, "IsRelative", out sIsRelative);
                            // A section with no IsRelative value adds nothing. A value of 1 places
                            // Path under the Mozilla folder's Profiles subfolder, and 0 uses Path
                            // as it stands.
                            if (!string.IsNullOrEmpty(sIsRelative))
                            {
                                string sFullProfilePath = string.Empty;
                                // Example: IsRelative=1 and Path=abc.default give the Mozilla
                                // folder plus Profiles\abc.default\ once the trailing backslash is
                                // appended below.
                                if(sIsRelative == "1")
                                {
                                    sFullProfilePath = sProfilePath + "Profiles\\" + sPath;
                                }
                                else if(sIsRelative == "0")
                                {
                                    sFullProfilePath = sPath;
                                }
                                // Any other non-empty IsRelative value leaves sFullProfilePath
                                // empty, so only a backslash is added for that section.
                                sProfilesPath.Add(sFullProfilePath + @"\");
                            }
                        }
                    }
                }

                if (oReadIni != null)
                    oReadIni = null;

                if (sSections != null)
                    sSections = null;
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(@"DEBUG:: " + ex.Message);
            }
        }

        /// <summary>
        /// Reverse direction: expands a token, or a hard-coded folder, into this machine's folder
        /// in place. It stops at the first rule for which Replace returns 1.
        /// </summary>
        public void ValidateRegPath(ref string sFilePath)
        {
            if (cWin32APIs.Replace(sFilePath, "%Allusersprofile%", this.m_sAllProfile, ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            // Hard-coded literal paths, here and on the Program Files rule, are mapped to the
            // current machine's folders as if they were tokens.
            if (cWin32APIs.Replace(sFilePath, "C:\\Documents and Settings\\All Users\\Desktop\\", this.m_sAllUserDesktop, ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, "%Temp%\\", this.m_sTemp, ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, "%System32%\\", this.m_sSystem, ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            // The WOW64 token is more specific than %WINDIR%\, so it is tried before the plain
            // %WINDIR%\ rule, which would otherwise match first.
            if (cWin32APIs.Replace(sFilePath, "%WINDIR%\\" + "System32\\" + "WOW64\\", this.m_sWinDir + "System32\\Wow64\\", ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, "%SYSTEMROOT%\\", this.m_sWinDir, ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, "%WINDIR%\\", this.m_sWinDir, ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, "%ProgramFiles%\\", this.m_sProgramFiles, ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, "C:\\Program Files\\", this.m_sProgramFiles, ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, "%Startupcommon%\\", this.m_sCommonStartUpPrograms, ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, "%Startmenu%\\", this.m_sStartMenu, ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, "%StartMenuCommon%\\", this.m_sCommonStartMenu, ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, "%CookieDir%\\", this.m_sCookieDir, ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, "%WINDIR%\\20\\", this.m_sWinDir, ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, "%FavouritesUser%\\", this.m_sFavorites, ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            // Matching is ordinal and therefore case-sensitive, so the upper-case and lower-case
            // spellings of the profile token are tried separately.
            if (cWin32APIs.Replace(sFilePath, "%UserProfile%\\", this.m_sUserProfile, ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, "%userprofile%\\", this.m_sUserProfile, ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            // After %SYSTEMDRIVE%\ is expanded, a second replacement with the drive plus Users\ is
            // attempted, and the method returns either way.
            if (cWin32APIs.Replace(sFilePath, "%SYSTEMDRIVE%\\", this.m_sSystemDrive, ref sFilePath, StringComparison.Ordinal) == 1)
            {
                cWin32APIs.Replace(sFilePath, "%SYSTEMDRIVE%\\", this.m_sSystemDrive + "Users\\", ref sFilePath, StringComparison.Ordinal);
                return;
            }
        }

        /// <summary>
        /// Value-returning form of the ref overload. The caller's string is left unchanged, and
        /// after token substitution every { in the result becomes %.
        /// </summary>
        public string CheckForEnvVars(string sFilePath)
        {
            CheckForEnvVars(ref sFilePath);
            return sFilePath.Replace("{", "%");
        }

        /// <summary>
        /// Collapses a real path into the dynamic tokens held in the sEnv fields. Ordering follows
        /// nesting: application data and Temp first, the all-users desktop before the user desktop,
        /// and the all-users profile before the user profile.
        /// </summary>
        internal void CheckForEnvVars(ref string sFilePath)
        {
            if (cWin32APIs.Replace(sFilePath, this.m_sAppData, sEnvVarAppdata, ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, this.m_sTemp, this.sEnvVarTemp, ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, this.m_sTempFull, this.sEnvVarTemp, ref sFilePath, StringComparison.Ordinal) == 1)
                return;
        
            if (cWin32APIs.Replace(sFilePath, this.m_sAllUserDesktop, this.sEnvVarAllDesktop, ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, this.m_sDesktop, this.sEnvVarUserDesktop, ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            // Windows is tried before the start menus and Program Files, which lie outside it, so
            // it can be tried at this point without hiding them.
            if (cWin32APIs.Replace(sFilePath, this.m_sWinDir, this.sEnvVarWinDir, ref sFilePath, StringComparison.Ordinal) == 1)
                return;
      
            if (cWin32APIs.Replace(sFilePath, this.m_sCommonStartMenu, this.sEnvVarAllStartMenuDir, ref sFilePath, StringComparison.Ordinal) == 1)
                return;
                  
            if (cWin32APIs.Replace(sFilePath, this.m_sProgramFiles, this.sEnvVarPrgFile, ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, this.m_sStartMenu, this.sEnvVarUserStartMenuDir, ref sFilePath, StringComparison.Ordinal) == 1)
                return;
            
            // The all-users profile is tried before the user profile, and both are tried before
            // the bare drive rule.
            if (cWin32APIs.Replace(sFilePath, this.m_sAllProfile, this.sEnvVarAllProfile, ref sFilePath, StringComparison.Ordinal) == 1)
                return;

            if (cWin32APIs.Replace(sFilePath, this.m_sUserProfile, this.sEnvVarUserProfile, ref sFilePath, StringComparison.Ordinal) == 1)
                return;
            
            // Fallback for any path on the system drive. Users\ is then turned into %UserProfile%\
            // or, failing that, Documents and settings\ into %USERPROFILE%\, with a case-sensitive
            // match in each case.
            if (cWin32APIs.Replace(sFilePath, this.m_sSystemDrive, "%SYSTEMDRIVE%\\", ref sFilePath, StringComparison.Ordinal) == 1)
            {
                if (cWin32APIs.Replace(sFilePath, "%SYSTEMDRIVE%\\Users\\", "%UserProfile%\\", ref sFilePath, StringComparison.Ordinal) != 1)
                {
                    cWin32APIs.Replace(sFilePath, "%SYSTEMDRIVE%\\Documents and settings\\", "%USERPROFILE%\\", ref sFilePath, StringComparison.Ordinal);
                    return;
                }
                return;
            }

            return;
        }

        /// <summary>
        /// Changes the path only when removing the %ALLUSERSPROFILE%\Application Data\Microsoft
        /// sequence succeeds. Otherwise the path is left exactly as it was.
        /// </summary>
        public void ExpandEnvVarReverse(ref string sFilePath)
        {
            if (cWin32APIs.Replace(sFilePath, @"%ALLUSERSPROFILE%\Application Data\Microsoft", "", ref sFilePath, StringComparison.Ordinal) == 1)
            {
                // Only after that removal succeeds is the DATOS DE PROGRAMA sequence replaced with
                // %ALLUSERSPROFILE%\Documents, and the method returns whether or not this second
                // replacement matches.
                cWin32APIs.Replace(sFilePath, @"%ALLUSERSPROFILE%\DATOS DE PROGRAMA", "%ALLUSERSPROFILE%\\Documents", ref sFilePath, StringComparison.Ordinal);
                return;
            }
        }
    }
}
