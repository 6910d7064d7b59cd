using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace BrowserCleaner
{
    public static class cCommon
    {
        /*
		' *  ----------------------------------------------------------------------
		' *      @PURPOSE    :   Return common desktop diresctory path
		' *      @INPUT      :   Nothing
		' *      @OUTPUT     :   STRING - REturn Path of Common Desktop DIrectory
		' *  ----------------------------------------------------------------------
		*/
        public static string Get_CommonDesktopDir()
        {
            // Stays empty only when an exception was logged. If the chosen environment variable is
            // unset, the result is null.
            string sDesktopDir = string.Empty;

            try
            {
                OperatingSystem osVersion = Environment.OSVersion;
                // Only versions 5.1, 5.2 and 6.0 read ALLUSERSPROFILE. Every other version,
                // including any later one, reads the Public variable.
                if ((osVersion.Version.Major == 5) && (osVersion.Version.Minor == 1 || osVersion.Version.Minor == 2) ||
                    (osVersion.Version.Major == 6) && (osVersion.Version.Minor == 0))
                {
                    // Windows XP or Windows 2003 or Vista
                    sDesktopDir = Environment.GetEnvironmentVariable("ALLUSERSPROFILE");
                }
                else // Win 7 or Win 8 or Win 8.1 or Win 10
                {
                    sDesktopDir = Environment.GetEnvironmentVariable("Public");
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cCommon", "Get_CommonDesktopDir", ex.Message);
            }

            return sDesktopDir;
        }

        /*
        ' *  ----------------------------------------------------------------------
        ' *      @PURPOSE    :   Find file info recursively
        ' *      @INPUT      :   STRING - Folderpath
        ' *      @INPUT      :   LIST - file info of the Selected folder
        ' *      @OUTPUT     :   LIST - file info of the Selected folder
        ' *  ----------------------------------------------------------------------
        */
        public static List<string> GetFilesList(string sDir, ref List<string> files)
        {
            // Adds to the caller's list and returns that same list. A folder's files come before
            // its subfolders' files. A missing folder adds nothing. A failure is logged and ends
            // that folder's walk, but paths already added stay in the list.
            try
            {
                if (Directory.Exists(sDir))
                {
                    foreach (string path in Directory.GetFiles(sDir))
                        files.Add(path);

                    foreach (string path in Directory.GetDirectories(sDir))
                        GetFilesList(path, ref files);
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cCommon", "GetFilesList", ex.Message);
            }

            return files;
        }
    }
}
