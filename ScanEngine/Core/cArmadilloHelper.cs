/*
 * Wraps a native library, smpsys.dll, that handles key installation, registration state, trial-day
 * counts and online activation, and turns its raw results into booleans, day counts, strings and
 * localized messages. ActivateOnline is the main path. It checks its inputs against the global
 * registration state in cGlobal.cRegDetails, strips a prefix from the key, fills an
 * ACTIVATION_DATA block and hands it to the native activation check. It then maps the returned
 * codes through the eKeyActionToTake enum. IsKeyNeedToExpire, IsKeyAllowedToRegister,
 * IsClientAllowedToRegister and GetKeyErrorMessage classify those codes for callers. Most wrappers
 * catch exceptions, log them through the CUtils instance built in the constructor, and return a
 * neutral default such as false, 0 or an empty string.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using ScanEngine.Utils;


namespace ScanEngine.Core
{
    /// <summary>
    /// Armadillo Protection Implementation
    /// </summary>
	public class cArmadilloHelper
	{
        /// <summary>
        /// Sequential layout keeps the fields in declared order so the block matches the native
        /// structure passed to CheckActivationStatus. Reordering, adding or resizing a field shifts
        /// every later offset. With CharSet.Unicode each ByValTStr buffer holds SizeConst UTF-16
        /// characters inline, so str_RegisteredKey takes 96 characters, which is 192 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		internal struct ACTIVATION_DATA
		{
            /// <summary>
            /// Window handle copied from ActivateOnline's oHandle argument.
            /// </summary>
            public IntPtr hwnd;
            /// <summary>
            /// Marshaled as a 4-byte Win32 BOOL rather than a 1-byte value so the layout stays
            /// aligned with the native structure; b_forceTakeAction below follows the same rule.
            /// ActivateOnline sets this flag true only for the Register verification time.
            /// </summary>
            [MarshalAs(UnmanagedType.Bool)]
            public bool b_forceActivationCheck;
            [MarshalAs(UnmanagedType.Bool)]
            public bool b_forceTakeAction;
            /// <summary>
            /// ActivateOnline always sends the same fixed number here.
            /// </summary>
            public int app_identifier;
            public int LanguageID;
            /// <summary>
            /// ActivateOnline always sends 0 in this field.
            /// </summary>
            public int nRequestFlags;

            // Input/OUTPUT
            public int REGISTRATION_STATUS;
            /// <summary>
            /// Read back after the native call and parsed into eKeyActionToTake, which feeds
            /// IsKeyNeedToExpire in ActivateOnline.
            /// </summary>
            public int ClientStatus;
            /// <summary>
            /// Read back after the native call and handed to ActivateOnline's caller as oKeyStatus.
            /// </summary>
            public int KeyStatus;
            public int GetNewActivationKey;
            /// <summary>
            /// Filled from cGlobal.cRegDetails.DaysLeft before the call.
            /// </summary>
            public int nDaysRemaining;
            /// <summary>
            /// ActivateOnline sets this field and rid to 0 before the call and does not read either
            /// of them afterward.
            /// </summary>
            public int kti;
            public int rid;
            /// <summary>
            /// Returned to ActivateOnline's caller as nMsgid once the native check reports success.
            /// </summary>
            public int msgid;

            /// <summary>
            /// Receives the key after CheckAndRemovePrependedKey has uppercased it and removed its
            /// prefix.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 96)]
            public string str_RegisteredKey;
            /// <summary>
            /// ActivateOnline puts a fixed text here that says whether the app is registered, not a
            /// version number.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string str_Version;
            /// <summary>
            /// ActivateOnline sends this buffer empty.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 96)]
            public string str_NewActivationKey;
            /// <summary>
            /// Filled with the lowercased version-independent registry key with the machine-wide
            /// prefix removed.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string str_AppRegistryPath;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string str_UserActivationCode;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string str_UserEmailAddress;
            /// <summary>
            /// Filled from CUtils.getCommonAppDataApplicationPath before the call.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string str_AppDataFolder;
		}

		
		#region NATIVE LIBRARY METHODS IMPORT
		/// <summary>
		/// Every import here binds by export ordinal: the "#n" entry point names the ordinal, so
		/// the C# method name is free but the number must match the library's export. Bool returns
		/// are read as 4-byte BOOL values. This one fills a caller-supplied byte buffer of nLength
		/// bytes; see GetUserString.
		/// </summary>
		[DllImport("smpsys.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "#2", ExactSpelling = true)]
		static internal extern bool STGetUserString(int nIndex, byte[] bUserString, int nLength);

		/// <summary>
		/// Called by SetUserString; the string crosses as UTF-16 because of CharSet.Unicode.
		/// </summary>
		[DllImport("smpsys.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "#4", ExactSpelling = true)]
		static internal extern bool STSetUserString(int nIndex, string sUserString);

		[DllImport("smpsys.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "#5", ExactSpelling = true)]
		static internal extern bool ST_ARM_IsExpired();

		/// <summary>
		/// Called from ActivateOnline when an expired copy still needs online activation and either
		/// returned status asks for the key to be expired.
		/// </summary>
		[DllImport("smpsys.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "#6", ExactSpelling = true)]
		static internal extern bool ST_ExpireCurrentKey();

		/// <summary>
		/// Wrapped by DaysInstalled, which widens the int result to long.
		/// </summary>
		[DllImport("smpsys.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "#8", ExactSpelling = true)]
		static internal extern int ST_GetInstalledDays();

		[DllImport("smpsys.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "#9", ExactSpelling = true)]
		static internal extern IntPtr ST_GetKey();

		/// <summary>
		/// Ordinal #11, used by TotalAllowedTrialPeriod; DaysLeft calls the separate ordinal #29
		/// import instead.
		/// </summary>
		[DllImport("smpsys.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "#11", ExactSpelling = true)]
		static internal extern int ST_GetTotalAllowedTrialPeriod();

		[DllImport("smpsys.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "#12", ExactSpelling = true)]
		static internal extern IntPtr ST_GetUSER_NAME_PERMANENT();

		[DllImport("smpsys.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "#13", ExactSpelling = true)]
		static internal extern IntPtr ST_GetUserName();

		[DllImport("smpsys.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "#14", ExactSpelling = true)]
		static internal extern bool ST_InstallArmadilloCode(string strUserName, string strUserPass);

		/// <summary>
		/// Ordinal #15; IsRegistered and InstallKeyNew call the ordinal #32 import
		/// ST_IsRegisteredVersion2 instead.
		/// </summary>
		[DllImport("smpsys.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "#15", ExactSpelling = true)]
		static internal extern bool ST_IsRegisteredVersion();

		[DllImport("smpsys.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "#16", ExactSpelling = true)]
		static internal extern bool ST_IsRetailKey();

		[DllImport("smpsys.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "#17", ExactSpelling = true)]
		static internal extern bool ST_SetDefaultArmadilloKey();

		[DllImport("smpsys.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "#18", ExactSpelling = true)]
		static internal extern bool ST_UnInstallKey();

		/// <summary>
		/// Wrapped by UpdateEnvironment.
		/// </summary>
		[DllImport("smpsys.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "#3", ExactSpelling = true)]
		static internal extern bool ST_UpdateEnviornment();

		[DllImport("smpsys.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "#19", ExactSpelling = true)]
		static internal extern bool ST_VerifyArmadilloKey(string strUserName, string strUserPass);

		/// <summary>
		/// Returns a pointer to a native string or IntPtr.Zero; GetEnvironmentVariable reads it
		/// with PtrToStringAuto.
		/// </summary>
		[DllImport("smpsys.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "#20", ExactSpelling = true)]
		static internal extern IntPtr STGetEnvironmentvariable(string sUserString);

        //oem version.
        [DllImport("smpsys.dll", EntryPoint = "#22", CharSet = CharSet.Unicode, ThrowOnUnmappableChar = true, ExactSpelling = true)]
        internal static extern bool CheckActivationStatus(ref ACTIVATION_DATA p, IntPtr prgCallBack);

        /// <summary>
        /// GetHardwareHash reads the result as an ANSI string.
        /// </summary>
        [DllImport("smpsys.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "#23", ExactSpelling = true, ThrowOnUnmappableChar = true)]
        static internal extern IntPtr STGetHardwareHash();

        /// <summary>
        /// Returns the string behind the native hash pointer. It returns an empty string when the
        /// pointer is IntPtr.Zero or when any call throws; the exception is logged, not rethrown.
        /// </summary>
        public string GetHardwareHash()
		{
			string sHash = string.Empty;
			try
			{
				IntPtr ptr = cArmadilloHelper.STGetHardwareHash();
				if (ptr != IntPtr.Zero)
				{
					// PtrToStringAnsi reads single-byte characters up to the first zero byte.
					sHash = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(ptr);
					System.Runtime.InteropServices.Marshal.Release(ptr);
				}
			}
			catch (Exception ex)
			{
				oUtils.WriteToFile("[GetHardwareHash] ", ex.Message);
			}
			return sHash;
		}

        /// <summary>
        /// Fills the logging details.
        /// </summary>
		private void FillLoggingDetails()
		{
		}

        /// <summary>
        /// Gets the activation stat.
        /// </summary>
        /// <param name="oActivationstruct">The o activationstruct.</param>
        /// <returns></returns>
		internal bool GetActivationStat(ref ACTIVATION_DATA oActivationstruct)
		{
            // Passes IntPtr.Zero as the callback pointer. The struct goes by ref, so whatever the
            // native side writes into it, such as KeyStatus, ClientStatus, msgid or
            // REGISTRATION_STATUS, is what ActivateOnline reads after this returns.
            return CheckActivationStatus(ref oActivationstruct, IntPtr.Zero);
		}

        /// <summary>
        /// RemovepPrependedKey
        /// </summary>
        /// <param name="sKey"></param>
        /// <returns></returns>
        public string CheckAndRemovePrependedKey(string sKey)
        {
            // Uppercasing comes first so lowercase prefixes such as "pk-" are matched too. The
            // call sits outside the try, so a null sKey throws NullReferenceException to the
            // caller instead of being logged here.
            string sReturnVal = sKey.ToUpper();
            // Example: "pk-abcd-1234" becomes "PK-ABCD-1234" and then "ABCD-1234". The length
            // guards leave a bare prefix such as "PK-" unchanged.
            try
            {
                //Remove "PK-xxxx-xxxx-xxxx-xxxx, VK-xxxx-xxxx-xxxx-xxxx , OLK-xxxx-xxxx-xxxx-xxxx
                if (sReturnVal.StartsWith("PK-") && sReturnVal.Length > 3)
                    sReturnVal = sReturnVal.Substring(3);
                if (sReturnVal.StartsWith("VK-") && sReturnVal.Length > 4)
                    sReturnVal = sReturnVal.Substring(4);
                // The checks run one after another on the running result, so "PK-OLK-ABCD" first
                // loses "PK-" and then "OLK-", leaving "ABCD". A key that is exactly "OLK-" fails
                // the length guard and is returned as it is.
                if (sReturnVal.StartsWith("OLK-") && sReturnVal.Length > 4)
                    sReturnVal = sReturnVal.Substring(4);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("[CheckAndRemovePrependedKey] {0} ", ex.Message));
            }
            return sReturnVal;
        }

        /// <summary>
        /// Activates the online.
        /// </summary>
        /// <param name="sKey">The s key.</param>
        /// <param name="oHandle">The o handle.</param>
        /// <param name="LanguageID">The language identifier.</param>
        /// <param name="oVerificationTime">The o verification time.</param>
        /// <param name="oKeyStatus">The o key status.</param>
        /// <param name="eServiceReturnStatus">The e service return status.</param>
        /// <param name="nMsgid">The n msgid.</param>
        /// <returns></returns>
		public int ActivateOnline(string sKey, IntPtr oHandle, int LanguageID, cEnums.eVerificationTime oVerificationTime, out cEnums.eKeyActionToTake oKeyStatus, out int eServiceReturnStatus, out int nMsgid)
		{
            // The out values start as "nothing decided yet": nMsgid 0, oKeyStatus KEY_RESERVED and
            // eServiceReturnStatus 2, which equals ACTIVATION_VERIFICATION_IN_PROCESS. They keep
            // these values on the offline path and whenever an exception is thrown before the
            // native call.
            nMsgid = 0;
            oKeyStatus = cEnums.eKeyActionToTake.KEY_RESERVED;
            eServiceReturnStatus = 2;
            try
            {
                // Register requires a key and fails with 0 when none is given. Any other
                // verification time skips the server for a trial copy that is neither registered
                // nor expired and reports 1. Only registered or expired copies go on to the online
                // check.
                if (oVerificationTime == cEnums.eVerificationTime.Register)
                {
                    if (string.IsNullOrEmpty(sKey))
                    {
                        eServiceReturnStatus = 0;
                        return eServiceReturnStatus;
                    }
                }
                else if (!cGlobal.cRegDetails.IsRegistered && !cGlobal.cRegDetails.IsExpired)
                {
                    eServiceReturnStatus = 1;
                    return eServiceReturnStatus;
                }
                // For non-Register calls a null sKey reaches this line and throws inside
                // CheckAndRemovePrependedKey. The catch below then returns 0 while
                // eServiceReturnStatus stays at 2.
                sKey = CheckAndRemovePrependedKey(sKey);

                int nReturnStatus = 0;
                this.oUtils.WriteToFile("[ActivateOnline]  IsInternetConnected : " + cWin32APIs.IsInternetConnected().ToString());
                // Without a connection the method returns 0 but leaves eServiceReturnStatus at 2.
                // A failed native call instead sets it to 0, so the out value separates the two
                // cases.
                if (cWin32APIs.IsInternetConnected())
                {
                    //force the activation only for the register window
                    bool bForceActivation = oVerificationTime == cEnums.eVerificationTime.Register;

                    // The struct is not created with new, so C# requires every field to be
                    // assigned below before it can be passed by ref. Adding a field to
                    // ACTIVATION_DATA means adding an assignment here, or the code will not
                    // compile.
                    cArmadilloHelper.ACTIVATION_DATA oActivationData;
                    oActivationData.hwnd = oHandle;
                    oActivationData.b_forceActivationCheck = bForceActivation;
                    oActivationData.b_forceTakeAction = false;
                    oActivationData.app_identifier = 2657;
                    oActivationData.LanguageID = LanguageID;
                    oActivationData.nRequestFlags = 0;
                    
                    // Expired wins over registered: a copy that is both registered and expired is
                    // sent as EXPIRED, and one that is neither is sent as TRIAL_VERSION. The
                    // initial value is always overwritten by the chain below.
                    cEnums.eREG_STATUS eRegStatus = cEnums.eREG_STATUS.TRIAL_VERSION;
                    if (cGlobal.cRegDetails.IsRegistered && !cGlobal.cRegDetails.IsExpired)
                        eRegStatus = cEnums.eREG_STATUS.REGISTERED;
                    else if (cGlobal.cRegDetails.IsExpired)
                        eRegStatus = cEnums.eREG_STATUS.EXPIRED;
                    else
                        eRegStatus = cEnums.eREG_STATUS.TRIAL_VERSION;
                    

                    // Convert.ToInt32 sends the enum's underlying numeric value.
                    oActivationData.REGISTRATION_STATUS = Convert.ToInt32(eRegStatus);
                    oActivationData.ClientStatus = 0;
                    oActivationData.KeyStatus = 0;
                    oActivationData.GetNewActivationKey = 0;
                    oActivationData.nDaysRemaining = Convert.ToInt32(cGlobal.cRegDetails.DaysLeft);
                    oActivationData.kti = 0;
                    oActivationData.rid = 0;
                    oActivationData.msgid = 0;
                    oActivationData.str_RegisteredKey = sKey;
                    oActivationData.str_Version = cGlobal.cRegDetails.IsRegistered ? "App is registered" : "App is not registered";
                    oActivationData.str_NewActivationKey = string.Empty;
                    // String.Replace is case-sensitive, so the prefix is removed only if
                    // REG_MACHINE_HEAD_ALL_USERS matches the lowercased key text; otherwise the
                    // full path is sent.
                    oActivationData.str_AppRegistryPath = cGlobal.VersionIndependentRegKey.ToLower().Replace(cGlobal.REG_MACHINE_HEAD_ALL_USERS, "");
                    oActivationData.str_UserActivationCode = string.Empty;
                    oActivationData.str_UserEmailAddress = string.Empty;
                    oActivationData.str_AppDataFolder = this.oUtils.getCommonAppDataApplicationPath();
                    // A false return makes the method fail with 0, leaving oKeyStatus at
                    // KEY_RESERVED and nMsgid at 0.
                    if (!this.GetActivationStat(ref oActivationData))
                    {
                        eServiceReturnStatus = 0;
                        return eServiceReturnStatus;
                    }
                    nMsgid = oActivationData.msgid;
                    // Enum.Parse on the numeric string accepts any integer, including one with no
                    // name in eKeyActionToTake. An unknown server code therefore becomes an
                    // unnamed enum value that the classifying methods send to their default
                    // handling, rather than an exception.
                    oKeyStatus = (cEnums.eKeyActionToTake)Enum.Parse(typeof(cEnums.eKeyActionToTake), oActivationData.KeyStatus.ToString());
                    oUtils.WriteToFile("[ActivateOnline] KeyStatus : " + oKeyStatus);
                    cEnums.eKeyActionToTake eClientStatus =  (cEnums.eKeyActionToTake)Enum.Parse(typeof(cEnums.eKeyActionToTake), oActivationData.ClientStatus.ToString());
                    // Both the out status and the return value report success once the native call
                    // returns true. The branch below decides only whether the current key gets
                    // expired, never the result.
                    eServiceReturnStatus = 1;
                    nReturnStatus = 1;

                    if (oVerificationTime == cEnums.eVerificationTime.Register)
                    {
                        nReturnStatus = 1;
                    }
                    else if ((oActivationData.REGISTRATION_STATUS != 0) && cGlobal.cRegDetails.IsExpired)
                    {
                        // Reached only outside Register, when the returned registration status is
                        // non-zero and the global state says the copy is expired. Example: if
                        // ClientStatus comes back as KEY_BAD_EXPIRE_IT and App_Activation_Status
                        // is ONLINE_ACTIVATION_NEEDED, the current key is expired. If both
                        // statuses are KEY_GOOD_CONTINUE, nothing changes.
                        if (IsKeyNeedToExpire(eClientStatus) || IsKeyNeedToExpire(oKeyStatus))
                        {
                            //case of HWIDChange machine change..
                            if(cGlobal.cRegDetails.App_Activation_Status == cEnums.ACTIVATION_STATUS.ONLINE_ACTIVATION_NEEDED)
                                ST_ExpireCurrentKey();//for app to continue trial..
                        }
                    }
                    return nReturnStatus;
                  }
                else //not connected
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("[ActivateOnline] {0} ", ex.Message));
            }
            // Reached only after a caught exception, and it reports failure.
            return 0;
        }

        /// <summary>
        /// Keys the need to be expired.
        /// </summary>
        /// <param name="nReturnStatus">The n return status.</param>
        /// <returns></returns>
        public bool IsKeyNeedToExpire(cEnums.eKeyActionToTake nReturnStatus)
        {
            // Returns true only for the five KEY_BAD_EXPIRE_IT variants and
            // KEY_GOOD_BUT_DO_NOT_ALLOW_REGISTRATION. Every other named value and any unnamed
            // number give false. For every input the result is the opposite of
            // IsClientAllowedToRegister.
            bool bNeedtoExpire = false;
            switch (nReturnStatus)
            {
                case cEnums.eKeyActionToTake.KEY_RESERVED:
                case cEnums.eKeyActionToTake.KEY_EVERYTHING_OK:
                case cEnums.eKeyActionToTake.KEY_GOOD_CONTINUE:
                case cEnums.eKeyActionToTake.KEY_BAD_DO_NOTHING:
                case cEnums.eKeyActionToTake.KEY_BAD_ONLY_SHOW_MSG:
                case cEnums.eKeyActionToTake.KEY_BAD_ONLY_OPEN_BROWSER:
                case cEnums.eKeyActionToTake.KEY_BAD_DOWNLOAD_EXE_AND_EXEC_SILENT:
                case cEnums.eKeyActionToTake.INSTALL_A_NEW_KEY:
                case cEnums.eKeyActionToTake.SET_DEFAULT_KEY:
                case cEnums.eKeyActionToTake.GET_AND_INSTALL_A_NEW_KEY_ONBASEOF_CURRENT_KEY:
                case cEnums.eKeyActionToTake.EXTEND_KEY_EXPIRY_DAYS:
                    bNeedtoExpire = false;
                    break;
                case cEnums.eKeyActionToTake.KEY_BAD_EXPIRE_IT:
                case cEnums.eKeyActionToTake.KEY_BAD_EXPIRE_IT_SHOW_MSG:
                case cEnums.eKeyActionToTake.KEY_BAD_EXPIRE_IT_SHOW_MSG_OPEN_BROWSER:
                case cEnums.eKeyActionToTake.KEY_BAD_EXPIRE_IT_OPEN_BROWSER:
                case cEnums.eKeyActionToTake.KEY_BAD_EXPIRE_IT_DOWNLOAD_EXE_AND_EXEC_SILENT:
                case cEnums.eKeyActionToTake.KEY_GOOD_BUT_DO_NOT_ALLOW_REGISTRATION:
                    bNeedtoExpire = true;
                    break;
                default:
                    bNeedtoExpire = false;
                    break;
            }
            return bNeedtoExpire;
        }

        /// <summary>
        /// Keys the allowed to register.
        /// </summary>
        /// <param name="nReturnStatus">The n return status.</param>
        /// <returns></returns>
        public bool IsKeyAllowedToRegister(cEnums.eKeyActionToTake nReturnStatus)
        {
            // Stricter than IsClientAllowedToRegister: all nine KEY_BAD_* values and
            // KEY_GOOD_BUT_DO_NOT_ALLOW_REGISTRATION give false, including the four non-expiring
            // bad codes the client check accepts. There is no default branch, so an unnamed value
            // keeps the initial true.
            bool bReturnVal = true;
            switch (nReturnStatus)
            {
                case cEnums.eKeyActionToTake.KEY_RESERVED:
                case cEnums.eKeyActionToTake.KEY_EVERYTHING_OK:
                case cEnums.eKeyActionToTake.KEY_GOOD_CONTINUE:
                case cEnums.eKeyActionToTake.INSTALL_A_NEW_KEY:
                case cEnums.eKeyActionToTake.SET_DEFAULT_KEY:
                case cEnums.eKeyActionToTake.GET_AND_INSTALL_A_NEW_KEY_ONBASEOF_CURRENT_KEY:
                case cEnums.eKeyActionToTake.EXTEND_KEY_EXPIRY_DAYS:
                    bReturnVal = true;
                    break;
                case cEnums.eKeyActionToTake.KEY_BAD_EXPIRE_IT:
                case cEnums.eKeyActionToTake.KEY_BAD_DO_NOTHING:
                case cEnums.eKeyActionToTake.KEY_BAD_ONLY_SHOW_MSG:
                case cEnums.eKeyActionToTake.KEY_BAD_EXPIRE_IT_SHOW_MSG:
                case cEnums.eKeyActionToTake.KEY_BAD_EXPIRE_IT_SHOW_MSG_OPEN_BROWSER:
                case cEnums.eKeyActionToTake.KEY_BAD_ONLY_OPEN_BROWSER:
                case cEnums.eKeyActionToTake.KEY_BAD_EXPIRE_IT_OPEN_BROWSER:
                case cEnums.eKeyActionToTake.KEY_BAD_DOWNLOAD_EXE_AND_EXEC_SILENT:
                case cEnums.eKeyActionToTake.KEY_BAD_EXPIRE_IT_DOWNLOAD_EXE_AND_EXEC_SILENT:
                case cEnums.eKeyActionToTake.KEY_GOOD_BUT_DO_NOT_ALLOW_REGISTRATION:
                    bReturnVal = false;
                    break;
            }
            return bReturnVal;
        }

        /// <summary>
        /// Clients the allowed to register.
        /// </summary>
        /// <param name="nReturnStatus">The n return status.</param>
        /// <returns></returns>
        public bool IsClientAllowedToRegister(cEnums.eKeyActionToTake nReturnStatus)
        {
            // There is no default branch, so an unnamed value keeps the initial true.
            bool bReturnVal = true;
            switch (nReturnStatus)
            {
                case cEnums.eKeyActionToTake.KEY_RESERVED:
                case cEnums.eKeyActionToTake.KEY_EVERYTHING_OK:
                case cEnums.eKeyActionToTake.KEY_GOOD_CONTINUE:
                case cEnums.eKeyActionToTake.INSTALL_A_NEW_KEY:
                case cEnums.eKeyActionToTake.SET_DEFAULT_KEY:
                case cEnums.eKeyActionToTake.GET_AND_INSTALL_A_NEW_KEY_ONBASEOF_CURRENT_KEY:
                case cEnums.eKeyActionToTake.EXTEND_KEY_EXPIRY_DAYS:
                    bReturnVal = true;
                    break;
                // These four bad codes do not block the client because none of them is in the
                // expire set. For example, KEY_BAD_ONLY_SHOW_MSG gives true here but false in
                // IsKeyAllowedToRegister.
                case cEnums.eKeyActionToTake.KEY_BAD_DO_NOTHING:
                case cEnums.eKeyActionToTake.KEY_BAD_ONLY_SHOW_MSG:
                case cEnums.eKeyActionToTake.KEY_BAD_ONLY_OPEN_BROWSER:
                case cEnums.eKeyActionToTake.KEY_BAD_DOWNLOAD_EXE_AND_EXEC_SILENT:
                    bReturnVal = true;
                    break;
                case cEnums.eKeyActionToTake.KEY_BAD_EXPIRE_IT:
                case cEnums.eKeyActionToTake.KEY_BAD_EXPIRE_IT_SHOW_MSG:
                case cEnums.eKeyActionToTake.KEY_BAD_EXPIRE_IT_SHOW_MSG_OPEN_BROWSER:
                case cEnums.eKeyActionToTake.KEY_BAD_EXPIRE_IT_OPEN_BROWSER:
                case cEnums.eKeyActionToTake.KEY_BAD_EXPIRE_IT_DOWNLOAD_EXE_AND_EXEC_SILENT:
                case cEnums.eKeyActionToTake.KEY_GOOD_BUT_DO_NOT_ALLOW_REGISTRATION:
                    bReturnVal = false;
                    break;
            }
            return bReturnVal;
        }


        /// <summary>
        /// Gets the key error message.
        /// </summary>
        /// <param name="nReturnStatus">The n return status.</param>
        /// <returns></returns>
        public string GetKeyErrorMessage(cEnums.eKeyActionToTake nReturnStatus)
        {
            // There are four outcomes. The nine KEY_BAD_* codes share the "Bad" text, and
            // KEY_GOOD_BUT_DO_NOT_ALLOW_REGISTRATION has its own text. The seven good or action
            // codes give an empty string, and an unnamed number gets the "VerificationFailed"
            // text. An empty result therefore means the code carries no error.
            string strApplicction = string.Empty;
            switch (nReturnStatus)
            {
                case cEnums.eKeyActionToTake.KEY_BAD_EXPIRE_IT:
                case cEnums.eKeyActionToTake.KEY_BAD_DO_NOTHING:
                case cEnums.eKeyActionToTake.KEY_BAD_ONLY_SHOW_MSG:
                case cEnums.eKeyActionToTake.KEY_BAD_EXPIRE_IT_SHOW_MSG:
                case cEnums.eKeyActionToTake.KEY_BAD_EXPIRE_IT_SHOW_MSG_OPEN_BROWSER:
                case cEnums.eKeyActionToTake.KEY_BAD_ONLY_OPEN_BROWSER:
                case cEnums.eKeyActionToTake.KEY_BAD_EXPIRE_IT_OPEN_BROWSER:
                case cEnums.eKeyActionToTake.KEY_BAD_DOWNLOAD_EXE_AND_EXEC_SILENT:
                case cEnums.eKeyActionToTake.KEY_BAD_EXPIRE_IT_DOWNLOAD_EXE_AND_EXEC_SILENT:
                    strApplicction = cResourceManager.LoadString("Bad");
                    break;
                case cEnums.eKeyActionToTake.KEY_GOOD_BUT_DO_NOT_ALLOW_REGISTRATION:
                    strApplicction = cResourceManager.LoadString("Akeyhasnotyetregistered");
                    break;
                case cEnums.eKeyActionToTake.KEY_RESERVED:
                case cEnums.eKeyActionToTake.KEY_EVERYTHING_OK:
                case cEnums.eKeyActionToTake.KEY_GOOD_CONTINUE:
                case cEnums.eKeyActionToTake.INSTALL_A_NEW_KEY:
                case cEnums.eKeyActionToTake.SET_DEFAULT_KEY:
                case cEnums.eKeyActionToTake.GET_AND_INSTALL_A_NEW_KEY_ONBASEOF_CURRENT_KEY:
                case cEnums.eKeyActionToTake.EXTEND_KEY_EXPIRY_DAYS:
                    break;
                default:
                    strApplicction = cResourceManager.LoadString("VerificationFailed");
                    break;
            }
            return strApplicction;
        }



        /// <summary>
        /// Gets the activation messege.
        /// </summary>
        /// <param name="oMsg">The o MSG.</param>
        /// <returns></returns>
		public string GetActivationMessege(cEnums.ACTIVATION_MESSAGES oMsg)
		{
			// Maps a server message code to localized text. The three OK codes and any unnamed
			// value return an empty string, and a resource lookup that throws is logged and also
			// yields an empty string.
			string result = string.Empty;
			try
			{
				switch (oMsg)
				{
                    case cEnums.ACTIVATION_MESSAGES.MSG_KEY_RESERVED:
                    case cEnums.ACTIVATION_MESSAGES.MSG_KEY_EVERYTHING_OK:
                    case cEnums.ACTIVATION_MESSAGES.MSG_KEY_GOOD_CONTINUE:
						break;
					case cEnums.ACTIVATION_MESSAGES.MSG_KEY_PIRATED:
						result = cResourceManager.LoadString("ProductKeyIsPiratedOrUsedByOtherAccount");
						break;
					case cEnums.ACTIVATION_MESSAGES.MSG_KEY_FALSE:
						result = cResourceManager.LoadString("CouldNotVerifyTheProductKeyPleasetryAfewMl");
                        break;
					case cEnums.ACTIVATION_MESSAGES.MSG_KEY_BLOCKED:
						result = cResourceManager.LoadString("RegistrationProductKeyIsBlockedPleaseContac");
						break;
					case cEnums.ACTIVATION_MESSAGES.MSG_KEY_REFUND:
						result = cResourceManager.LoadString("PleaseEnterANewValidProductKey");
						break;
					case cEnums.ACTIVATION_MESSAGES.MSG_KEY_EXPIRED:
						result = cResourceManager.LoadString("ThisApplicationHasExpired");
						break;
					case cEnums.ACTIVATION_MESSAGES.MSG_KEY_LIMIT_EXCEEDED:
						result = cResourceManager.LoadString("CouldNotExportFileServerRefusesKeyupdate");
						break;
					case cEnums.ACTIVATION_MESSAGES.MSG_KEY_ALREADY_NOT_IN_DB:
						result = cResourceManager.LoadString("AKeyWithTheSameNameAlreadyExistsInTheDatab");
						break;
					case cEnums.ACTIVATION_MESSAGES.MSG_KEY_FOUND_FOR_OTHER_PRODUCT:
                        result = cResourceManager.LoadString("TheProductKeyIsNotValidForThisProduct");
						break;
					case cEnums.ACTIVATION_MESSAGES.MSG_AUTO_EXPIRE_AFTER_TIME:
						result = cResourceManager.LoadString("YourRegistrationHasExpiredBecauseYourUpgradeOrExte");
						break;
                    case cEnums.ACTIVATION_MESSAGES.MSG_REFUND:
                        result = cResourceManager.LoadString("YourProductKeyHasExpiredBecauseYouRequestedg	"); 
						break;
					case cEnums.ACTIVATION_MESSAGES.MSG_CHARGEBACK:
						result = cResourceManager.LoadString("YourProductKeyHasExpiredBecauseYouDisputedYou");
						break;
					case cEnums.ACTIVATION_MESSAGES.MSG_EXCEED_DOWNLOAD:
						result = cResourceManager.LoadString("YourProductKeyHasExpiredBecauseYouHaveExceedec2");
						break;
					case cEnums.ACTIVATION_MESSAGES.MSG_MISUSED:
						result = cResourceManager.LoadString("YourProductKeyHasBeenSuspendedAndBlockedBecaus2");
						break;
					default:
						break;
				}
			}
			catch (Exception ex)
			{
				this.oUtils.WriteToFile(string.Format("[cArmadilloHelper][GetActivationMessege] {0} ", ex.Message));
			}
			return result;
		}

        /// <summary>
        /// Determines whether this instance is registered.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is registered; otherwise, <c>false</c>.
        /// </returns>
		public bool IsRegistered()
		{
			bool bRet = false;
			try
			{
				// Uses ordinal #32 rather than the #15 import; an exception counts as not
				// registered.
				bRet = ST_IsRegisteredVersion2();
			}
			catch (Exception ex)
			{
				this.oUtils.WriteToFile(string.Format("[IsRegistered] {0} ", ex.Message));
			}
			return bRet;
		}
		
        /// <summary>
        /// Users the name.
        /// </summary>
        /// <returns></returns>
		public string UserName()
		{
			string strUserName = string.Empty;
			try
			{
				// Returns an empty string when the native pointer is IntPtr.Zero or the call
				// throws.
				IntPtr rgUserName = ST_GetUserName();
				if (rgUserName != IntPtr.Zero)
				{
					// PtrToStringAuto reads the pointer as a UTF-16 string on Windows.
					strUserName = Marshal.PtrToStringAuto(rgUserName);
					Marshal.Release(rgUserName);
				}
			}
			catch (Exception ex)
			{
				this.oUtils.WriteToFile(string.Format("[UserName] {0} ", ex.Message));
			}
			return strUserName;
		}

        /// <summary>
        /// Returns the number of days since activation or trial start date.
        /// </summary>
        /// <returns></returns>
		public long DaysInstalled()
		{
			long lngDaysPassed = 0;
			try
			{
				// The int result is widened to long; the method returns 0 when the call throws.
				lngDaysPassed = cArmadilloHelper.ST_GetInstalledDays();
			}
			catch (Exception ex)
			{
				this.oUtils.WriteToFile("[DaysInstalled] ", ex.Message);
			}
			return lngDaysPassed;
		}

        /// <summary>
        /// Gets the user key.
        /// </summary>
        /// <returns></returns>
		public string UserKey()
		{
			string lpUserKey = string.Empty;
			try
			{
				// The stored registry value wins. The native key is fetched only when that value
				// is empty or missing and IsRegistered reports true, so an unregistered copy with
				// nothing stored returns an empty string. Convert.ToString turns a null registry
				// result into an empty string.
				lpUserKey = Convert.ToString(cGlobal.GetCommonAppDataRegistryValue(cGlobal.RegKeyName));
				if (string.IsNullOrEmpty(lpUserKey) && this.IsRegistered())
				{
					IntPtr rgUserName = ST_GetUserKey2();
					if (rgUserName != IntPtr.Zero)
					{
						lpUserKey = Marshal.PtrToStringAuto(rgUserName);
						
                        if (!string.IsNullOrEmpty(lpUserKey))
						{
							Marshal.Release(rgUserName);
						}
					}
				}
			}
			catch (Exception ex)
			{
				this.oUtils.WriteToFile(string.Format("[UserKey] {0} ", ex.Message));
			}
			return lpUserKey;
		}

        /// <summary>
        /// Returns the number of days left until application is expired.
        /// </summary>
        /// <returns></returns>
		public long DaysLeft()
		{
			int nDaysLeft = 0;
			try
			{
                // Calls ordinal #29, not the #11 import that TotalAllowedTrialPeriod uses; returns
                // 0 when the call throws.
                nDaysLeft = ST_GetTotalAllowedTrialPeriod2();
			}
			catch (Exception ex)
			{
				this.oUtils.WriteToFile(string.Format("[DaysLeft] {0} ", ex.Message));
			}
			return nDaysLeft;
		}

        /// <summary>
        /// Indicates whether the application has expired.
        /// </summary>
        /// <returns></returns>
		public bool Expired()
		{
			bool bExpired = false;
			try
			{
				// Only the two expired codes give true. The activation-failed and remaining codes,
				// and any code not listed in eSYS_TRIAL_VERSION_STATUS, give false, since the
				// switch has no default.
				switch (ST_XGetRegStatus())
				{
					case (int)eSYS_TRIAL_VERSION_STATUS.STATUS_SUBSCRIPTION_EXPIRED:
					case (int)eSYS_TRIAL_VERSION_STATUS.STATUS_EVAL_VERSION_EXPIRED:
						bExpired = true;
						break;
					case (int)eSYS_TRIAL_VERSION_STATUS.STATUS_SUBSCRIPTION_ACTIVATION_FAILED:
						bExpired = false;
						break;
					case (int)eSYS_TRIAL_VERSION_STATUS.STATUS_SUBSCRIPTION_REMAINING:
					case (int)eSYS_TRIAL_VERSION_STATUS.STATUS_EVAL_PERIOD_REMAINING:
						bExpired = false;
						break;
				}
			}
			catch (Exception ex)
			{
				this.oUtils.WriteToFile(string.Format("[Expired] {0} ", ex.Message));
			}
			return bExpired;
		}

        /// <summary>
        /// Resets evalution dates, activation key if present
        /// </summary>
		public void ResetKey()
		{
			RegistryKey key;
			try
			{
                // Each cleanup step has its own try, so a failure in one, such as a missing
                // permission, does not stop the later ones. This step deletes the roaming
                // ApplicationData folder named after cGlobal.APP_NAME together with all its
                // contents.
                string appDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), cGlobal.APP_NAME);
                if (Directory.Exists(appDataPath))
                {
                    Directory.Delete(appDataPath, true);
                }
            }
			catch (Exception ex)
			{
                oUtils.WriteToFile("[ResetKey] " + ex.Message); 
            }

            try
            {

                // The read-only open only tests whether the key exists under REG_MACHINE_ATRRIB,
                // while the delete works under REG_MACHINE_HEAD. Both prefixes must lead to the
                // same parent for the test to match what is removed, and the subtree name is
                // lowercased in both places.
                key = Registry.LocalMachine.OpenSubKey(string.Format("{0}{1}", cGlobal.REG_MACHINE_ATRRIB, cGlobal.RegKey.ToLower()));
                if (key != null)
                {
                    // Opening a HKEY_LOCAL_MACHINE key for writing needs administrative rights; a
                    // refusal surfaces as an exception that the catch below logs.
                    RegistryKey rkSKEY = Registry.LocalMachine.OpenSubKey(cGlobal.REG_MACHINE_HEAD, true);
                    rkSKEY.DeleteSubKeyTree(cGlobal.RegKey.ToLower());
                    rkSKEY.Close();
                    key.Close();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile("[ResetKey]  HKEY_LOCAL_MACHINE" + ex.Message); 
            }


            try
            {

                // Same existence test and subtree delete as the block above, applied to the
                // current user's hive.
                key = Registry.CurrentUser.OpenSubKey(string.Format("{0}{1}", cGlobal.REG_CURRENTUSER_ATRRIB, cGlobal.RegKey.ToLower()));
                if (key != null)
                {
                    RegistryKey rkSKEY = Registry.CurrentUser.OpenSubKey(cGlobal.REG_CURRENTUSER_HEAD, true);
                    rkSKEY.DeleteSubKeyTree(cGlobal.RegKey.ToLower());
                    rkSKEY.Close();
                    key.Close();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile("[ResetKey]  HKEY_CURRENT_USER" + ex.Message);
            }
			try
			{
				// Opened writable so the RegKeyName value can be deleted; that is the same value
				// name UserKey looks up first. DeleteValue throws when the value is absent, which
				// the catch logs.
				key = Registry.LocalMachine.OpenSubKey(string.Format("{0}{1}{2}{3}", cGlobal.REG_MACHINE_ATRRIB, cGlobal.REG_COMMON_APPDATA_ATRRIB, cGlobal.GetCompanyName(), cGlobal.DATABASE_DIR_APP_NAME), true);
				if (key != null)
				{
                    key.DeleteValue(cGlobal.RegKeyName);
                    key.Close();
				}
			}
			catch (Exception ex)
			{
                oUtils.WriteToFile("[ResetKey]  REG_COMMON_APPDATA" + ex.Message);
			}

		}


        /// <summary>
        /// Sets the expire key.
        /// </summary>
        /// <returns></returns>
		public bool SetExpireKey()
		{
			bool flag = false;
			try
			{
                // The registration status is read right after the key is expired; its return value
                // is discarded.
                ST_XXExpireCurrentKey();
                ST_XGetRegStatus();
			}
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("[SetExpireKey] {0} ", ex.Message));    
            }
			return flag;
		}
        /// <summary>
        /// Installs the key.
        /// </summary>
        /// <param name="sName">Name of the s.</param>
        /// <param name="sKey">The s key.</param>
        /// <param name="bInstallOnExit">if set to <c>true</c> [b install on exit].</param>
        /// <returns></returns>
		public bool InstallKey(string sName, string sKey, bool bInstallOnExit, bool isResetKey = false)
		{
            bool flag = false;
			try
			{
                if (isResetKey)
                {
                    // ResetKey catches and logs its own failures, so a failed reset never stops
                    // the install that follows.
                    ResetKey();
                }
                flag = ST_InstallArmadilloCode2(sKey);
			}
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("[InstallKey] {0} ", ex.Message));           
            }
            return flag;
        }
        /// <summary>
        /// Installs the key new.
        /// </summary>
        /// <param name="sName">Name of the s.</param>
        /// <param name="sKey">The s key.</param>
        /// <param name="bInstallOnExit">if set to <c>true</c> [b install on exit].</param>
        /// <returns></returns>
		public bool InstallKeyNew(string sName, string sKey, bool bInstallOnExit)
		{
			bool flag = false;
			try
			{
                  // The result is the registration check from ordinal #32, the same one
                  // IsRegistered uses.
                  flag = ST_IsRegisteredVersion2();
			}
			catch (Exception ex)
			{
                oUtils.WriteToFile(String.Format("[InstallKeyNew] {0} ", ex.Message));
			}
			return flag;
		}

        /// <summary>
        /// Uninstalls the key.
        /// </summary>
        /// <returns></returns>
		public bool UninstallKey()
		{
			bool flag = false;
			try
			{
                // Returns false when the native call fails or throws.
                flag = ST_UnInstallKey();
			}
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("[UninstallKey] {0} ", ex.Message));
            }
			return flag;
		}

        /// <summary>
        /// Determines whether [is valid key] [the specified s name].
        /// </summary>
        /// <param name="sName">Name of the s.</param>
        /// <param name="sKey">The s key.</param>
        /// <param name="bUpdateEnvironment">if set to <c>true</c> [b update environment].</param>
        /// <returns></returns>
		public bool IsValidKey(string sName, string sKey, bool bUpdateEnvironment)
		{
			bool flag = false;
			try
			{
				// Verification goes through ordinal #33; a thrown exception counts as an invalid
				// key.
				flag = ST_VerifyArmadilloKey2(sKey);
			}
			catch (Exception ex)
			{
                oUtils.WriteToFile(String.Format("[IsValidKey] {0} ", ex.Message));
			}
			return flag;
		}

        /// <summary>
        /// Updates the environment.
        /// </summary>
        /// <returns></returns>
		public bool UpdateEnvironment()
		{
			bool flag = false;
			try
			{
                // Returns false when the native call fails or throws.
                flag = ST_UpdateEnviornment();
			}
			catch (Exception ex)
			{
                oUtils.WriteToFile(String.Format("[UpdateEnvironment] {0} ", ex.Message));
			}
			return flag;
		}
        /// <summary>
        /// Gets the user string.
        /// </summary>
        /// <param name="nIndex">Index of the n.</param>
        /// <param name="sUserString">The s user string.</param>
        /// <param name="nLength">Length of the n.</param>
        /// <returns></returns>
		public bool GetUserString(int nIndex, out string sUserString, int nLength)
		{
			bool bSuccess = false;
			string sStr = string.Empty;
			try
			{
				// nLength sets both the buffer size and the length passed to the native side. A
				// negative value makes the allocation throw, which is logged and leaves the method
				// returning false with an empty string.
				byte[] rg_byte = new byte[nLength];
				bSuccess = cArmadilloHelper.STGetUserString(nIndex, rg_byte, nLength);
				if (bSuccess)
				{
					// The bytes are decoded with Encoding.Default, and Trim removes zero padding
					// at both ends. Example: an 8-byte buffer holding "abc" and five zero bytes
					// becomes "abc".
					sStr = Encoding.Default.GetString(rg_byte);
                    if (!string.IsNullOrEmpty(sStr))
                    {
                        sStr = sStr.Trim('\0');
                    }
				}
			}
			catch (Exception ex)
			{
				this.oUtils.WriteToFile(string.Format("[GetUserString] {0} ", ex.Message));
			}
			// The out value is assigned on every path and is empty whenever the native call fails
			// or throws.
			sUserString = sStr;
			return bSuccess;
		}
        /// <summary>
        /// Sets the user string.
        /// </summary>
        /// <param name="nIndex">Index of the n.</param>
        /// <param name="sUserString">The s user string.</param>
        /// <returns></returns>
		public bool SetUserString(int nIndex, string sUserString)
		{
			bool flag = false;
			try
			{
				// Returns false when the native call fails or throws.
				flag = cArmadilloHelper.STSetUserString(nIndex, sUserString);
			}
			catch (Exception ex)
			{
				this.oUtils.WriteToFile(string.Format("[SetUserString] {0} ", ex.Message));
			}
			return flag;
		}
        /// <summary>
        /// Returns the application trial period in number of days.
        /// </summary>
        /// <returns></returns>
		public long TotalAllowedTrialPeriod()
		{
			long totalAllowedTrialPeriod = 0;
			try
			{
				// The int result from ordinal #11 is widened to long; the method returns 0 when
				// the call throws.
				totalAllowedTrialPeriod = cArmadilloHelper.ST_GetTotalAllowedTrialPeriod();
			}
			catch (Exception ex)
			{
				this.oUtils.WriteToFile(string.Format("[TotalAllowedTrialPeriod] {0} ", ex.Message));
			}
			return totalAllowedTrialPeriod;
		}

        /// <summary>
        /// Gets the environment variable.
        /// </summary>
        /// <param name="sEnvName">Name of the s env.</param>
        /// <returns></returns>
		public string GetEnvironmentVariable(string sEnvName)
		{
			string environmentVariable = string.Empty;
			try
			{
				// An IntPtr.Zero result leaves the empty string in place.
				IntPtr lpVariable = cArmadilloHelper.STGetEnvironmentvariable(sEnvName);
				if (lpVariable != IntPtr.Zero)
				{
					environmentVariable = Marshal.PtrToStringAuto(lpVariable);
				}
			}
			catch (Exception ex)
			{
				this.oUtils.WriteToFile(string.Format("[GetEnvironmentVariable] {0} ", ex.Message));
			}
			return environmentVariable;
		}

        /// <summary>
        /// The CUtils instance created here is the logger that every catch block in this class
        /// writes to.
        /// </summary>
        public cArmadilloHelper()
		{
			
			oUtils = new CUtils();
		}

		/// <summary>
		/// These are the status codes compared against ST_XGetRegStatus in Expired. Each member is
		/// cast to int there, so the numbers must equal the native return values exactly.
		/// </summary>
		public enum eSYS_TRIAL_VERSION_STATUS
		{
			STATUS_EVAL_VERSION_EXPIRED = 181991,
			STATUS_SUBSCRIPTION_EXPIRED = 162997,
			STATUS_SUBSCRIPTION_ACTIVATION_FAILED = 324931,
			STATUS_EVAL_PERIOD_REMAINING = 648973,
			STATUS_SUBSCRIPTION_REMAINING = 1896161
		}

		#endregion    

        /// <summary>
        /// The product name
        /// </summary>
        public const string ProductName = "SECRV";
        /// <summary>
        /// The u utils
        /// </summary>
		private CUtils oUtils;

        /// <summary>
        /// The Activation key is invalid and set to default key
        /// </summary>
        public const int ACTIVATION_CHECK_FAILED = 0;
        /// <summary>
        /// The Activation key is valid
        /// </summary>
        public const int ACTIVATION_CHECK_SUCCESS = 1;
        /// <summary>
        /// The Activation key verification is in process.
        /// </summary>
        public const int ACTIVATION_VERIFICATION_IN_PROCESS = 2;

        #region ARMADILLO_FUNCTIONAL_CALLS
        #region NEW METHODS OEM VERSION
        //oem version..
        [DllImport("smpsys.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "#29", ExactSpelling = true)]
        static internal extern int ST_GetTotalAllowedTrialPeriod2();

        /// <summary>
        /// UserKey uses this as the fallback source of the key string when no value is stored in
        /// the registry.
        /// </summary>
        [DllImport("smpsys.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "#30", ExactSpelling = true)]
        static internal extern IntPtr ST_GetUserKey2();

        /// <summary>
        /// Called by InstallKey with the key string only.
        /// </summary>
        [DllImport("smpsys.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "#31", ExactSpelling = true)]
        static internal extern bool ST_InstallArmadilloCode2(string strUserPass);

        /// <summary>
        /// Shared by IsRegistered and InstallKeyNew.
        /// </summary>
        [DllImport("smpsys.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "#32", ExactSpelling = true)]
        static internal extern bool ST_IsRegisteredVersion2();

        /// <summary>
        /// Called by IsValidKey.
        /// </summary>
        [DllImport("smpsys.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "#33", ExactSpelling = true)]
        static internal extern bool ST_VerifyArmadilloKey2(string strUserPass);

        /// <summary>
        /// Read by Expired and SetExpireKey; Expired treats any value it does not list as not
        /// expired.
        /// </summary>
        [DllImport("smpsys.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "#34", ExactSpelling = true)]
        static internal extern int ST_XGetRegStatus();

        /// <summary>
        /// Called by SetExpireKey, which ignores its int result.
        /// </summary>
        [DllImport("smpsys.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "#35", ExactSpelling = true)]
        static internal extern int ST_XXExpireCurrentKey();

        [DllImport("smpsys.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "#36", ExactSpelling = true)]
        static internal extern int ST_XXResetKey();
        #endregion
        #endregion



    }
}
