/*
 * Wraps a native helper library that handles licensing and updates, and keeps the license state
 * that the rest of the program reads through static fields. The private imports fill fixed
 * 260-char buffers, and the public wrappers of the same names cut each buffer at its first null to
 * return plain strings. GetLicenseInfo sets nRegistered, nIsExpired, nDaysLeft and nInstalledDays
 * from the native status and expiry, and on an active license it stores the key it is given
 * through WriteSecureKeyData. ReturnSecureKey reads a stored key back, trying the file before the
 * two registry copies that WriteSecureKeyData writes.
 */
using Microsoft.Win32;
using ScanEngine.Utils;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace ScanEngine.Core
{
    public class APIController
    {
        /// <summary>
        /// Set by the constructor; every other member is static and works without an instance.
        /// </summary>
        private CUtils oUtils;

        /// <summary>
        /// Names the subkey under Software where WriteSecureKeyData and ReturnSecureKey keep the
        /// licensecode value.
        /// </summary>
        public const string PRODUCT_CODE = "SMP";
        public const string PRODUCT_CODE_OLD = "smpv9";
        /// <summary>
        /// License state shared by the whole process; GetLicenseInfo is the only code here that
        /// changes these, and until it runs they read as unregistered and expired with zero days.
        /// </summary>
        public static bool nRegistered = false;
        public static long nDaysLeft = 0;
        public static bool nIsExpired = true;
        public static long nInstalledDays = 0;

        /// <summary>
        /// Each string is marshalled as a null-terminated ANSI string, and the three callbacks are
        /// passed as raw native function pointers; the native result is returned to the caller
        /// unchanged.
        /// </summary>
        [DllImport(@".\helper.dll", EntryPoint = "RW_InitLicensingAndUpdates", CallingConvention = CallingConvention.Cdecl)]
        public static extern int InitLicensingAndUpdates([In, MarshalAs(UnmanagedType.LPStr)] string lang, 
            [In, MarshalAs(UnmanagedType.LPStr)] string version, 
            [In, MarshalAs(UnmanagedType.LPStr)] string product_code,
            [In, MarshalAs(UnmanagedType.LPStr)] string buildid, 
            [In, MarshalAs(UnmanagedType.LPStr)] string licensefilepath, 
            [In] IntPtr updateCallback, [In] IntPtr messageCallbck, [In] IntPtr licenseCallback);

        [DllImport(@".\helper.dll", EntryPoint = "RW_FinalizeLicensingAndUpdates", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FinalizeLicensingAndUpdates();

        [DllImport(@".\helper.dll", EntryPoint = "RW_CheckUpdates", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CheckUpdates();
        

        [DllImport(@".\helper.dll", EntryPoint = "RW_SetLanguage", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetLanguage([In, MarshalAs(UnmanagedType.LPStr)] string language);

        [DllImport(@".\helper.dll", EntryPoint = "RW_SetLicenseCode", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetLicenseCode([In, MarshalAs(UnmanagedType.LPStr)] string code);
        
        [DllImport(@".\helper.dll", EntryPoint = "RW_ShowIPM", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ShowIPM(ref CAppDetails appDetails);
        [DllImport(@".\helper.dll", EntryPoint = "RW_ShowIPMOnly", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ShowIPMOnly(ref CIPMDetails ipmDetails);
        

        /// <summary>
        /// Fills caller-owned buffers up to the given lengths; the public overload below passes 260
        /// for each and turns the results into strings.
        /// </summary>
        [DllImport(@".\helper.dll", EntryPoint = "RW_GetUpdateInfo", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetUpdateInfo([Out] char[] version, [In] uint version_length, ref uint FileSize, [Out] char[] md5, [In] uint md5_length, [Out] char[] url, [In] uint url_length, ref int autoload);
        

        /// <summary>
        /// The public overload below passes 260-char buffers and turns them into the status and
        /// expiry strings.
        /// </summary>
        [DllImport(@".\helper.dll", EntryPoint = "RW_GetLicenseInfo", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetLicenseInfo([Out] char[]status, [In] uint status_length, [Out] char[]expiry, [In] uint expiry_length, ref int subscription);

        
        [DllImport(@".\helper.dll", EntryPoint = "RW_GetUID", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetUID([Out] char[] uid, [In] int length);
        

        /// <summary>
        /// Asks the native library for the license status and expiry, then updates the static
        /// license fields from them. Returns the native result, or 0 if anything here throws;
        /// fields already set before the failure keep their new values.
        /// </summary>
        public static int GetLicenseInfo(ref string status, ref string expiration, string nKey)
        {
            int retVal = 0;
            try
            {
                // Fresh arrays are zero-filled, so when the native call writes fewer than 260
                // chars, the IndexOf('\0') below finds a terminator.
                char[] pStatus = new char[260];
                char[] pExpiration = new char[260];
                int subscription = 0;

                retVal = GetLicenseInfo(pStatus, 260, pExpiration, 260, ref subscription);

                status = new string(pStatus);
                // Drops the terminator and the unused tail of the buffer.
                status = status.Remove(status.IndexOf('\0'));
                expiration = new string(pExpiration);
                expiration = expiration.Remove(expiration.IndexOf('\0'));

                // The status is matched against the enum member's name as Convert.ToString renders
                // it, so the native text must spell that name exactly, case included.
                if (status == Convert.ToString(LICENSE_STATUS.ACTIVE))
                {
                    nRegistered = true;
                    nIsExpired = false;

                    // The key is persisted only for an active license and only when one is given;
                    // an empty nKey leaves the stored copies as they are.
                    if (!string.IsNullOrEmpty(nKey))
                    {
                        WriteSecureKeyData(nKey);
                    }
                }
                else if (status == Convert.ToString(LICENSE_STATUS.EXPIRED))
                {
                    nRegistered = true;
                    nIsExpired = true;
                }
                else
                {
                    // Any status other than ACTIVE or EXPIRED, TRIAL included, counts as
                    // unregistered and not expired.
                    nRegistered = false;
                    nIsExpired = false;
                }

                
                // With no expiry text, the day counters keep whatever values they held before.
                if (!string.IsNullOrEmpty(expiration))
                {
                    DateTime installDate = DateTime.Now;
                    // Convert.ToDateTime parses with the current culture; text it cannot parse
                    // throws and lands in the catch.
                    TimeSpan ts = (Convert.ToDateTime(expiration) - installDate);

                    if (status == Convert.ToString(LICENSE_STATUS.EXPIRED))
                    {
                        nDaysLeft = 0;
                        nInstalledDays = 0;
                    }
                    else
                    {
                        // Math.Round(x, 0) rounds halves to even. An expiry 30.6 days away gives
                        // nDaysLeft 31 and nInstalledDays 364 - 31 = 333, while 30.5 days gives 30
                        // and 334. A past expiry on a status other than EXPIRED gives a negative
                        // count, such as -2 and 366.
                        nDaysLeft = (long)Math.Round(ts.TotalDays, 0);
                        nInstalledDays = 364 - Convert.ToInt64(nDaysLeft);
                    }
                }
                
            }
            catch
            {
                retVal = 0;
            }

            return retVal;

        }

        /// <summary>
        /// Uses the same buffer and terminator handling as GetLicenseInfo, but has no catch, so any
        /// exception reaches the caller.
        /// </summary>
        public static int GetUID(ref string uid)
        {
            char[] retVal = new char[260];
            int nRetVal = GetUID(retVal, 260);
            uid = new string(retVal);
            uid = uid.Remove(uid.IndexOf('\0'));
            return nRetVal;
        }
        
        /// <summary>
        /// Version, MD5 and URL come back as trimmed strings. FileSize is written by the native
        /// call directly through the ref, and any nonzero native autoload flag becomes true.
        /// </summary>
        public static int GetUpdateInfo(ref string version, ref uint FileSize, ref string md5, ref string url, ref bool autoload)
        {
            char[] pVersion = new char[260];
            char[] pMd5 = new char[260];
            char[] pUrl = new char[260];
            int auto = 0;

            int retVal = GetUpdateInfo(pVersion, 260, ref FileSize, pMd5, 260, pUrl, 260, ref auto);
            version = new string(pVersion);
            version = version.Remove(version.IndexOf('\0'));
            md5 = new string(pMd5);
            md5 = md5.Remove(md5.IndexOf('\0'));
            url = new string(pUrl);
            url = url.Remove(url.IndexOf('\0'));
            autoload = Convert.ToBoolean(auto);
            return retVal;
        }

        /// <summary>
        /// Reads the value that WriteSecureKeyData stores through
        /// cGlobal.SetCommonAppDataRegistryValue. Convert.ToString turns a null value into an empty
        /// string, and any exception also yields an empty string.
        /// </summary>
        public static string UserKey()
        {
            string sKey = string.Empty;

            try
            {
                sKey = Convert.ToString(cGlobal.GetCommonAppDataRegistryValue(cGlobal.MALWARE_REMOVAL_USERKEY));
            }
            catch (Exception e)
            {
            }

            return sKey;
        }

        /// <summary>
        /// Maps a status to a localized message; ACTIVE, any status without a case, and a failure
        /// to load the resource all give an empty string.
        /// </summary>
        public static string GetActivationMessege(LICENSE_STATUS oMsg)
        {
            string sMsg = string.Empty;

            try
            {
                switch (oMsg)
                {
                    case LICENSE_STATUS.ACTIVE:
                        sMsg = string.Empty;
                        break;
                    case LICENSE_STATUS.DISABLED:
                        sMsg = Convert.ToString(cResourceManager.LoadString(cGlobal.LANG_INDEX_MSG_316));
                        break;
                    case LICENSE_STATUS.EXPIRED:
                        sMsg = Convert.ToString(cResourceManager.LoadString(cGlobal.LANG_INDEX_COMMON_9));
                        break;
                    case LICENSE_STATUS.FRAUD:
                        sMsg = Convert.ToString(cResourceManager.LoadString(cGlobal.LANG_COMMON_10));
                        break;
                    case LICENSE_STATUS.TRIAL:
                        sMsg = Convert.ToString(cResourceManager.LoadString(cGlobal.LANG_COMMON_TRIAL));
                        break;
                }
            }
            catch (Exception e)
            {
            }

            return sMsg;
        }

        /// <summary>
        /// Accepts a key made only of ASCII letters and digits, or a switch-style form: '-', '/' or
        /// the URL-encoded '%2F', then 'c', four digits, and two dash-separated groups of four, the
        /// last in uppercase hex. Null makes Match throw, which the catch turns into false; an
        /// empty string fails both patterns.
        /// </summary>
        public static bool IsValidKey(string sKey)
        {
            bool blnRetVal = false;

            try
            {
                Regex oRegex = new Regex(@"^[a-zA-Z0-9]+$");

                if (oRegex.Match(sKey).Success)
                {
                    blnRetVal = true;
                }
                else
                {
                    Regex oRegex1 = new Regex(@"^(-|\/|%2F)c[0-9]{4}-[A-Z0-9]{4}-[0-9A-F]{4}$");

                    if(oRegex1.Match(sKey).Success)
                    {
                        blnRetVal = true;
                    }
                    else
                    {
                        blnRetVal = false;
                    }
                }
            }
            catch (Exception e)
            {
                blnRetVal = false;
            }
            finally
            {
            }

            return blnRetVal;
        }

        /// <summary>
        /// Stores the key in five places, in this order: as UTF-16 bytes under
        /// Software\PRODUCT_CODE in two registry roots, as a string in two values through cGlobal,
        /// and as a file in the per-user application data folder. Any exception ends the method
        /// silently, so a failed registry write also skips the file.
        /// </summary>
        public static void WriteSecureKeyData(string nKey)
        {
            try
            {
                CUtils oUtils = new CUtils();
                byte[] byteString = System.Text.Encoding.Unicode.GetBytes(nKey);
                Registry.SetValue(string.Format(@"{0}Software\{1}", cGlobal.HKEY_USERS_DEFAULT, PRODUCT_CODE), "licensecode", byteString, RegistryValueKind.Binary);
                Registry.SetValue(string.Format(@"{0}Software\{1}", cGlobal.HKEY_CURRENT_USER_DEFAULT, PRODUCT_CODE), "licensecode", byteString, RegistryValueKind.Binary);
                cGlobal.SetCommonAppDataRegistryValue(cGlobal.MALWARE_REMOVAL_USERKEY, nKey, RegistryValueKind.String);
                cGlobal.SetUserAppDataRegistryValue(cGlobal.MALWARE_REMOVAL_USERKEY, nKey, RegistryValueKind.String);


                string sCommonAppDataFolderCopy = string.Format(@"{0}\{1}", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), cGlobal.APP_FULL_NAME);
                string sFilePath = Path.Combine(sCommonAppDataFolderCopy, cGlobal.STR_LICENSE_FILE_NAME);

                if (!Directory.Exists(sCommonAppDataFolderCopy))
                {
                    Directory.CreateDirectory(sCommonAppDataFolderCopy);
                }

                // The old file is deleted first because FileMode.CreateNew throws when the file
                // already exists.
                if (File.Exists(sFilePath))
                {
                    File.Delete(sFilePath);
                }

                FileStream fileStream = new FileStream(sFilePath, FileMode.CreateNew, FileAccess.Write);

                BinaryWriter w = new BinaryWriter(fileStream);
                // Writes only the raw bytes, with no length prefix, which is the form
                // ReturnSecureKey's ReadBytes expects.
                w.Write(byteString);
                w.Close();
                fileStream.Close();
                sCommonAppDataFolderCopy = string.Empty;
                sFilePath = string.Empty;
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Returns the first non-empty key from the file, then from the copy under the
        /// HKEY_CURRENT_USER_DEFAULT prefix, then from the copy under the HKEY_USERS_DEFAULT
        /// prefix. Each source that is missing, empty or fails to read is skipped, and if all of
        /// them are, the result is empty.
        /// </summary>
        public static string ReturnSecureKey()
        {
            string sKey = string.Empty;

            string sCommonAppDataFolderCopy = string.Format(@"{0}\{1}", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), cGlobal.APP_FULL_NAME);
            
            try
            {

                if (Directory.Exists(sCommonAppDataFolderCopy))
                {
                    string sFilePath = Path.Combine(sCommonAppDataFolderCopy, cGlobal.STR_LICENSE_FILE_NAME);

                    if (File.Exists(sFilePath))
                    {
                        FileStream fileStream = new FileStream(sFilePath, FileMode.Open, FileAccess.Read);
                        BinaryReader r = new BinaryReader(fileStream);
                        // At most 4096 bytes are read, which is 2048 UTF-16 characters.
                        byte[] byteString = r.ReadBytes(4096);

                        sKey = Encoding.Unicode.GetString(byteString);

                        fileStream.Close();
                        r.Close();

                        if (!string.IsNullOrEmpty(sKey))
                        {
                            return sKey;
                        }
                    }
                    sFilePath = string.Empty;
                }
            }
            catch
            {
                sKey = string.Empty;
            }
            sCommonAppDataFolderCopy = string.Empty;
            try
            {
                object objRegKeyValue = Registry.GetValue(string.Format(@"{0}Software\{1}", cGlobal.HKEY_CURRENT_USER_DEFAULT, PRODUCT_CODE), "licensecode", RegistryValueKind.Binary);
                // A missing key or value leaves objRegKeyValue null or not a byte array, so the
                // decode throws and the catch moves on to the next source.
                sKey = Encoding.Unicode.GetString((byte[])objRegKeyValue);

                if (!string.IsNullOrEmpty(sKey))
                {
                    return sKey;
                }

                objRegKeyValue = null;
            }
            catch
            {
                sKey = string.Empty;
            }

            try
            {
                object objRegKeyValue = Registry.GetValue(string.Format(@"{0}Software\{1}", cGlobal.HKEY_USERS_DEFAULT, PRODUCT_CODE), "licensecode", RegistryValueKind.Binary);
                // Same decode as above; if it fails or gives nothing, the empty key falls through
                // to the return below.
                sKey = Encoding.Unicode.GetString((byte[])objRegKeyValue);

                if (!string.IsNullOrEmpty(sKey))
                {
                    return sKey;
                }

                objRegKeyValue = null;
            }
            catch
            {
                sKey = string.Empty;
            }

            return sKey;
        }

        public APIController()
        {
            oUtils = new CUtils();
        }
    }
}
