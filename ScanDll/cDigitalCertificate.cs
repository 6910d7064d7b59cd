/*
 * Reads a file's Authenticode signer certificate and checks the file's trust through the Windows
 * WinVerifyTrust API, keeping the results in instance fields. GetDigitalSignature takes the signer
 * certificate out of the file, stores its subject, issuer and validity dates, and reduces its
 * public key to a 64-bit value with Crc64; on any exception it only logs through cGlobal.oLogger.
 * VerifyTrust copies a file-info structure and a trust-data structure into unmanaged memory, calls
 * WinVerifyTrust with no UI, frees that memory, and maps the returned code onto IsDigitallySigned
 * and IsExpired. The two methods share no state but the object's fields, so they can run in either
 * order.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.InteropServices;
using Checksum;

namespace ScanDll
{
    public class cDigitalCertificate
    {
        /// <summary>
        /// Subject and issuer start empty, so a caller that reads them after a failed or skipped
        /// GetDigitalSignature gets empty strings rather than null.
        /// </summary>
        private string m_Subject = string.Empty;
        private string m_Issuer = string.Empty;
        /// <summary>
        /// The validity dates keep the default DateTime value and m_PublicKey stays 0 until
        /// GetDigitalSignature succeeds.
        /// </summary>
        private DateTime m_dtFrom;
        private DateTime m_dtTo;
        private UInt64 m_PublicKey;

        /// <summary>
        /// Both flags are written only by VerifyTrust, which clears them at the start of its result
        /// handling, so they describe the most recent verification.
        /// </summary>
        private bool m_IsDigitallySigned;
        private bool m_IsExpired;

        /// <summary>
        /// True after VerifyTrust when WinVerifyTrust returned success or CERT_E_EXPIRED; false for
        /// every other code, including a missing signature.
        /// </summary>
        public bool IsDigitallySigned
        {
            get { return m_IsDigitallySigned; }
            set { m_IsDigitallySigned = value; }
        }

        /// <summary>
        /// True only when VerifyTrust last saw CERT_E_EXPIRED; in that case IsDigitallySigned is
        /// true as well.
        /// </summary>
        public bool IsExpired
        {
            get { return m_IsExpired; }
            set { m_IsExpired = value; }
        }

        /// <summary>
        /// Signature subject
        /// </summary>
        public string Subject
        {
            get { return m_Subject; }
            set { m_Subject = value; }
        }

        /// <summary>
        /// Signature issuer
        /// </summary>
        public string Issuer
        {
            get { return m_Issuer; }
            set { m_Issuer = value; }
        }

        /// <summary>
        /// Validity from
        /// </summary>
        public DateTime dtFrom
        {
            get { return m_dtFrom; }
            set { m_dtFrom = value; }
        }

        /// <summary>
        /// Validity to
        /// </summary>
        public DateTime ValidTo
        {
            // Returns the certificate's NotAfter date as stored by GetDigitalSignature.
            get { return m_dtTo; }
            set { m_dtTo = value; }
        }

        /// <summary>
        /// Digital signature public key
        /// </summary>
        public UInt64 PublicKey
        {
            // Holds the Crc64 value of the raw public key bytes, not the key itself, so two
            // certificates can be compared through one number.
            get { return m_PublicKey; }
            set { m_PublicKey = value; }
        }

        /// <summary>
        /// Get signer details if any
        /// </summary>
        /// <param name="filePath"></param>
        public void GetDigitalSignature(string filePath)
        {
            // X509Certificate.CreateFromSignedFile throws a CryptographicException when the file
            // carries no signature or has an unreadable one; the catch logs it and leaves every
            // field holding its earlier value.
            try
            {
                // Extract signer details
                X509Certificate2 x509cert2 = new X509Certificate2(System.Security.Cryptography.X509Certificates.X509Certificate.CreateFromSignedFile(filePath));
                // GetPublicKey returns only the encoded key bytes, so the value computed from them
                // depends on the key and not on the rest of the certificate.
                byte[] pubKey = x509cert2.GetPublicKey();

                // Calculate pubkey hash
                UInt64 nPublicKey = Crc64.Compute(0, pubKey);

                // Publisher and validity
                PublicKey = nPublicKey;
                // The subject and issuer are the distinguished-name strings that X509Certificate2
                // formats, stored as they are with no parsing.
                m_Subject = x509cert2.Subject;
                m_Issuer = x509cert2.Issuer;
                // NotBefore and NotAfter are copied without comparison to the current date; the
                // expiry flag comes from VerifyTrust, not from these dates.
                m_dtFrom = x509cert2.NotBefore;
                m_dtTo = x509cert2.NotAfter;

                x509cert2 = null;
                pubKey = null;
            }
            catch(Exception x)
            { 
                // Catch any unknown format certificate it throws CryptographicExcetion            
                ScanDll.cGlobal.oLogger.WriteLog("cDigitalCertificate", x.Message);
            }
        }

        #region WIN32 function wintrust
        /// <summary>
        /// Binds the native WinVerifyTrust entry point; it returns the trust result as a uint
        /// status code, which VerifyTrust compares against the constants below.
        /// </summary>
        [DllImport("wintrust.dll", EntryPoint = "WinVerifyTrust", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, ThrowOnUnmappableChar = true)]
        private static extern uint WinVerifyTrust(IntPtr hWnd, IntPtr pgActionID, IntPtr pWinTrustData);

        /// <summary>
        /// The native API reads this struct by field order and size, so its fields must stay in
        /// this order with these types; cbStruct carries its unmanaged size.
        /// </summary>
        public struct WINTRUST_DATA
        {
            public uint cbStruct;
            public IntPtr pPolicyCallbackData;
            public IntPtr pSIPCallbackData;
            public uint dwUIChoice;
            public uint fdwRevocationChecks;
            public uint dwUnionChoice;
            public IntPtr pInfoStruct;
            public uint dwStateAction;
            public IntPtr hWVTStateData;
            public IntPtr pwszURLReference;
            public uint dwProvFlags;
            public uint dwUIContext;
        }

        /// <summary>
        /// With dwUnionChoice set to File, pInfoStruct in WINTRUST_DATA points to a copy of this
        /// struct; the path string is marshalled as a native string pointer that DestroyStructure
        /// later frees.
        /// </summary>
        public struct WINTRUST_FILE_INFO
        {
            public uint cbStruct;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string pcwszFilePath;
            public IntPtr hFile;
            public IntPtr pgKnownSubject;
        }

        /// <summary>
        /// The enum values are the numbers that WinVerifyTrust expects in dwUIChoice; VerifyTrust
        /// uses only NoUI.
        /// </summary>
        public enum UiChoice : int
        {
            All = 1,
            NoUI = 2,
            NoBad = 3,
            NoGood = 4
        }

        /// <summary>
        /// Selects what pInfoStruct points to; VerifyTrust uses only File, which matches the
        /// WINTRUST_FILE_INFO it builds.
        /// </summary>
        public enum UnionChoice : int
        {
            File = 1,
            Catalog = 2,
            Blob = 3,
            Signer = 4,
            Cert = 5
        }

        /// <summary>
        /// Ignore asks WinVerifyTrust to keep no state data, so no second call with Close is needed
        /// afterwards.
        /// </summary>
        public enum StateAction : int
        {
            Ignore = 0,
            Verify = 1,
            Close = 2,
            AutoCache = 3,
            AutoCacheFlush = 4,
        }

        public enum UIContext : int
        {
            Execute = 0,
            Install = 1
        }

        /// <summary>
        /// These are bit flags that can be ORed together in dwProvFlags; VerifyTrust sets only
        /// RecovationCheckChainExcludeRoot.
        /// </summary>
        public enum TrustProviderFlags : int
        {
            UseIE4Trust = 1,
            NoIE4Chain = 2,
            NoPolicyUsage = 4,
            RevocationCheckNone = 16,
            RevocationCheckEndCert = 32,
            RevocationCheckChain = 64,
            RecovationCheckChainExcludeRoot = 128,
            Safer = 256,
            HashOnly = 512,
            UseDefaultOSVerCheck = 1024,
            LifetimeSigning = 2048,
            DisableMD2andMD4 = 8192
        }

        public enum RevocationCheckFlags : int
        {
            None = 0,
            WholeChain = 1
        }

        /// <summary>
        /// ERROR_SUCCESS is the code that VerifyTrust counts as a good signature; the constants
        /// below are the failure codes its switch names.
        /// </summary>
        public const uint ERROR_SUCCESS = 0;
        public const uint TRUST_E_SUBJECT_NOT_TRUSTED = 0x800B0004;

        /// <summary>
        /// Codes in this group share the 0x80092 prefix; VerifyTrust names them but leaves both
        /// flags false for all of them.
        /// </summary>
        public const uint CRYPT_E_BAD_LEN = 0x80092001;
        public const uint CRYPT_E_BAD_ENCODE = 0x80092002;
        public const uint CRYPT_E_FILE_ERROR = 0x80092003;
        public const uint CRYPT_E_NOT_FOUND = 0x80092004;
        public const uint CRYPT_E_EXISTS = 0x80092005;
        public const uint CRYPT_E_NO_PROVIDER = 0x80092006;
        public const uint CRYPT_E_SELF_SIGNED = 0x80092007;
        public const uint CRYPT_E_DELETED_PREV = 0x80092008;
        public const uint CRYPT_E_NO_MATCH = 0x80092009;
        public const uint CRYPT_E_UNEXPECTED_MSG_TYPE = 0x8009200A;
        public const uint CRYPT_E_NO_KEY_PROPERTY = 0x8009200B;
        public const uint CRYPT_E_NO_DECRYPT_CERT = 0x8009200C;
        public const uint CRYPT_E_BAD_MSG = 0x8009200D;
        public const uint CRYPT_E_NO_SIGNER = 0x8009200E;
        public const uint CRYPT_E_PENDING_CLOSE = 0x8009200F;
        public const uint CRYPT_E_REVOKED = 0x80092010;
        public const uint CRYPT_E_NO_REVOCATION_DLL = 0x80092011;
        public const uint CRYPT_E_NO_REVOCATION_CHECK = 0x80092012;
        public const uint CRYPT_E_REVOCATION_OFFLINE = 0x80092013;
        public const uint CRYPT_E_NOT_IN_REVOCATION_DATABASE = 0x80092014;
        public const uint CRYPT_E_INVALID_NUMERIC_STRING = 0x80092020;
        public const uint CRYPT_E_INVALID_PRINTABLE_STRING = 0x80092021;
        public const uint CRYPT_E_INVALID_IA5_STRING = 0x80092022;
        public const uint CRYPT_E_INVALID_X500_STRING = 0x80092023;
        public const uint CRYPT_E_NOT_CHAR_STRING = 0x80092024;
        public const uint CRYPT_E_FILERESIZED = 0x80092025;
        public const uint CRYPT_E_SECURITY_SETTINGS = 0x80092026;
        public const uint CRYPT_E_NO_VERIFY_USAGE_DLL = 0x80092027;
        public const uint CRYPT_E_NO_VERIFY_USAGE_CHECK = 0x80092028;
        public const uint CRYPT_E_VERIFY_USAGE_OFFLINE = 0x80092029;
        public const uint CRYPT_E_NOT_IN_CTL = 0x8009202A;
        public const uint CRYPT_E_NO_TRUSTED_SIGNER = 0x8009202B;
        public const uint CRYPT_E_MISSING_PUBKEY_PARA = 0x8009202C;
        public const uint CRYPT_E_OSS_ERROR = 0x80093000;

        /// <summary>
        /// Among this group, only TRUST_E_NOSIGNATURE and CERT_E_EXPIRED get their own handling in
        /// VerifyTrust; the rest leave both flags false.
        /// </summary>
        public const uint TRUST_E_NOSIGNATURE = 0x800B0100;
        public const uint CERT_E_EXPIRED = 0x800B0101;
        public const uint CERT_E_VALIDITYPERIODNESTING = 0x800B0102;
        public const uint CERT_E_ROLE = 0x800B0103;
        public const uint CERT_E_PATHLENCONST = 0x800B0104;
        public const uint CERT_E_CRITICAL = 0x800B0105;
        public const uint CERT_E_PURPOSE = 0x800B0106;
        public const uint CERT_E_ISSUERCHAINING = 0x800B0107;
        public const uint CERT_E_MALFORMED = 0x800B0108;
        public const uint CERT_E_UNTRUSTEDROOT = 0x800B0109;
        public const uint CERT_E_CHAINING = 0x800B010A;
        public const uint TRUST_E_FAIL = 0x800B010B;
        public const uint CERT_E_REVOKED = 0x800B010C;
        public const uint CERT_E_UNTRUSTEDTESTROOT = 0x800B010D;
        public const uint CERT_E_REVOCATION_FAILURE = 0x800B010E;
        public const uint CERT_E_CN_NO_MATCH = 0x800B010F;
        public const uint CERT_E_WRONG_USAGE = 0x800B0110;
        public const uint TRUST_E_EXPLICIT_DISTRUST = 0x800B0111;
        public const uint CERT_E_UNTRUSTEDCA = 0x800B0112;
        public const uint CERT_E_INVALID_POLICY = 0x800B0113;
        public const uint CERT_E_INVALID_NAME = 0x800B0114;

        /// <summary>
        /// These codes, with the 0x800B000x group after them, report trust-provider, action or
        /// subject-form problems rather than certificate faults.
        /// </summary>
        public const uint TRUST_E_SYSTEM_ERROR = 0x80096001;
        public const uint TRUST_E_NO_SIGNER_CERT = 0x80096002;
        public const uint TRUST_E_COUNTER_SIGNER = 0x80096003;
        public const uint TRUST_E_CERT_SIGNATURE = 0x80096004;
        public const uint TRUST_E_TIME_STAMP = 0x80096005;
        public const uint TRUST_E_BAD_DIGEST = 0x80096010;
        public const uint TRUST_E_BASIC_CONSTRAINTS = 0x80096019;
        public const uint TRUST_E_FINANCIAL_CRITERIA = 0x8009601E;
        public const uint TRUST_E_PROVIDER_UNKNOWN = 0x800B0001;
        public const uint TRUST_E_ACTION_UNKNOWN = 0x800B0002;
        public const uint TRUST_E_SUBJECT_FORM_UNKNOWN = 0x800B0003;

        /// <summary>
        /// Verifies the digital signature of a file
        /// </summary>
        /// <param name="filePath"></param>
        public void VerifyTrust(string filePath)
        {
            // Initialize the WINTRUST_FILE_INFO structure.            
            string FilePath = filePath;
            // This GUID selects the generic Authenticode verification policy in WinVerifyTrust; it
            // must be copied to unmanaged memory because the API takes a pointer to it.
            Guid WINTRUST_ACTION_GENERIC_VERIFY_V2 = new Guid("{00AAC56B-CD44-11d0-8CC2-00C04FC295EE}");
            WINTRUST_FILE_INFO fileInfo = new WINTRUST_FILE_INFO();
            fileInfo.pcwszFilePath = FilePath;
            // Marshal.SizeOf gives the unmanaged size, which the API reads to know how much of the
            // struct it was given.
            fileInfo.cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_FILE_INFO));

            // Initialize the WinVerifyTrust input data structure.

            // Default verification.
            WINTRUST_DATA winTrustData = new WINTRUST_DATA();
            // As with the file info, cbStruct must be the unmanaged size of WINTRUST_DATA, not a
            // managed size.
            winTrustData.cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_DATA));

            // Allocate memory for WINTRUST_FILE_INFO structure.
            winTrustData.pInfoStruct = Marshal.AllocHGlobal
            (
              Marshal.SizeOf(typeof(WINTRUST_FILE_INFO))
            );

            // Copy the WINTRUST_FILE_INFO structure to allocated memory.
            Marshal.StructureToPtr(fileInfo, winTrustData.pInfoStruct, false);
            // File tells WinVerifyTrust that pInfoStruct holds a WINTRUST_FILE_INFO; a different
            // choice would make the API read that memory as another structure.
            winTrustData.dwUnionChoice = (uint)UnionChoice.File;

            // Initialize WINTRUST_DATA structure.
            winTrustData.pPolicyCallbackData = IntPtr.Zero;
            winTrustData.pSIPCallbackData = IntPtr.Zero; ;
            // NoUI, together with the window handle passed in the call, keeps verification from
            // showing any dialog, so it can run unattended.
            winTrustData.dwUIChoice = (uint)UiChoice.NoUI;
            // No revocation checks are requested through this field; the revocation setting in
            // dwProvFlags below is passed separately.
            winTrustData.fdwRevocationChecks = (uint)RevocationCheckFlags.None;
            // With Ignore, hWVTStateData is neither filled nor needed, so the call leaves nothing
            // open to close.
            winTrustData.dwStateAction = (uint)StateAction.Ignore;
            winTrustData.hWVTStateData = IntPtr.Zero;
            winTrustData.pwszURLReference = IntPtr.Zero;
            // Passes a single provider flag; adding more means ORing further TrustProviderFlags
            // values into this field.
            winTrustData.dwProvFlags = (uint)TrustProviderFlags.RecovationCheckChainExcludeRoot;
            winTrustData.dwUIContext = (uint)UIContext.Execute;

            // Marshal the WINTRUST_ACTION_GENERIC_VERIFY_V2 GUID.
            IntPtr pGuid = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid)));
            // fDeleteOld is false because the freshly allocated block holds no earlier structure
            // whose contents would need freeing.
            Marshal.StructureToPtr(WINTRUST_ACTION_GENERIC_VERIFY_V2, pGuid, false);

            // Allocate memory and marshal the WINTRUST_DATA structure.
            IntPtr pWinTrustData = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WINTRUST_DATA)));
            // The copied struct holds the pInfoStruct pointer, so that block must stay allocated
            // until WinVerifyTrust returns, which is why all freeing comes after the call.
            Marshal.StructureToPtr(winTrustData, pWinTrustData, false);

            // Call WinVerifyTrust.
            uint lStatus = WinVerifyTrust(new IntPtr(-1), pGuid, pWinTrustData);

            // Release the native copies, including the marshalled path string.
            Marshal.DestroyStructure(winTrustData.pInfoStruct, typeof(WINTRUST_FILE_INFO));
            // DestroyStructure must come before FreeHGlobal: it frees the path string that
            // StructureToPtr allocated inside the block, which is lost once the block itself is
            // freed; the GUID and trust-data blocks are then freed regardless of the result.
            Marshal.FreeHGlobal(winTrustData.pInfoStruct);
            Marshal.FreeHGlobal(pGuid);
            Marshal.FreeHGlobal(pWinTrustData);

            // Both flags are cleared before the switch, so only the success and expired cases set
            // them and every other code leaves them false.
            m_IsDigitallySigned = false;
            m_IsExpired = false;

            // The switch below records a name for each known code in this local string.
            string status = string.Empty;

            // Return value as string
            switch (lStatus)
            {
                // ERROR_SUCCESS means the signature and chain passed under the requested policy,
                // so the file is marked signed and not expired.
                case ERROR_SUCCESS:
                    status = "Success";
                    m_IsDigitallySigned = true;
                    break;
                // A file without a signature returns here with both flags false, skipping the rest
                // of the switch.
                case TRUST_E_NOSIGNATURE:
                    status = "TRUST_E_NOSIGNATURE";
                    return;
                // An expired certificate still means the file was signed, so this case sets both
                // flags true; for example, a file signed with a certificate past its NotAfter date
                // reads as IsDigitallySigned true and IsExpired true.
                case CERT_E_EXPIRED:                    
                    status = "CERT_E_EXPIRED";
                    m_IsDigitallySigned = true;
                    m_IsExpired = true;
                    break;
                // From here on, every listed code only records its name; the file is reported as
                // unsigned and not expired whatever the reason.
                case CERT_E_VALIDITYPERIODNESTING:
                    status = "CERT_E_VALIDITYPERIODNESTING";                    
                    break;
                case CERT_E_ROLE:
                    status = "CERT_E_ROLE";                    
                    break;
                case CERT_E_PATHLENCONST:
                    status = "CERT_E_PATHLENCONST";                    
                    break;
                case CERT_E_CRITICAL:
                    status = "CERT_E_CRITICAL";
                    break;
                case CERT_E_PURPOSE:
                    status = "CERT_E_PURPOSE";                    
                    break;
                case CERT_E_ISSUERCHAINING:
                    status = "CERT_E_ISSUERCHAINING";                    
                    break;
                case CERT_E_MALFORMED:
                    status = "CERT_E_MALFORMED";                    
                    break;
                case CERT_E_UNTRUSTEDROOT:
                    status = "CERT_E_UNTRUSTEDROOT";                    
                    break;
                case CERT_E_CHAINING:
                    status = "CERT_E_CHAINING";                    
                    break;
                case TRUST_E_FAIL:
                    status = "TRUST_E_FAIL";                    
                    break;
                case CERT_E_REVOKED:
                    status = "CERT_E_REVOKED";                    
                    break;
                case CERT_E_UNTRUSTEDTESTROOT:
                    status = "CERT_E_UNTRUSTEDTESTROOT";                    
                    break;
                case CERT_E_REVOCATION_FAILURE:
                    status = "CERT_E_REVOCATION_FAILURE";                    
                    break;
                case CERT_E_CN_NO_MATCH:
                    status = "CERT_E_CN_NO_MATCH";                    
                    break;
                case CERT_E_WRONG_USAGE:
                    status = "CERT_E_WRONG_USAGE";                    
                    break;
                case TRUST_E_EXPLICIT_DISTRUST:
                    status = "TRUST_E_EXPLICIT_DISTRUST";                    
                    break;
                case CERT_E_UNTRUSTEDCA:
                    status = "CERT_E_UNTRUSTEDCA";                    
                    break;
                case CERT_E_INVALID_POLICY:
                    status = "CERT_E_INVALID_POLICY";                   
                    break;
                case CERT_E_INVALID_NAME:
                    status = "CERT_E_INVALID_NAME";
                    break;
                // Other errors 
                case TRUST_E_SYSTEM_ERROR:
                    status = "TRUST_E_SYSTEM_ERROR";
                    break;
                case TRUST_E_NO_SIGNER_CERT:
                    status = "TRUST_E_NO_SIGNER_CERT";
                    break;
                case TRUST_E_COUNTER_SIGNER:
                    status = "TRUST_E_COUNTER_SIGNER";
                    break;
                case TRUST_E_CERT_SIGNATURE:
                    status = "TRUST_E_CERT_SIGNATURE";
                    break;
                case TRUST_E_TIME_STAMP:
                    status = "TRUST_E_TIME_STAMP";                    
                    break;
                case TRUST_E_BAD_DIGEST:
                    status = "TRUST_E_BAD_DIGEST";                    
                    break;
                case TRUST_E_BASIC_CONSTRAINTS:
                    status = "TRUST_E_BASIC_CONSTRAINTS";
                    break;
                case TRUST_E_FINANCIAL_CRITERIA:
                    status = "TRUST_E_FINANCIAL_CRITERIA";
                    break;
                case TRUST_E_PROVIDER_UNKNOWN:
                    status = "TRUST_E_PROVIDER_UNKNOWN";
                    break;
                case TRUST_E_ACTION_UNKNOWN:
                    status = "TRUST_E_ACTION_UNKNOWN";
                    break;
                case TRUST_E_SUBJECT_FORM_UNKNOWN:
                    status = "TRUST_E_SUBJECT_FORM_UNKNOWN";
                    break;
                case TRUST_E_SUBJECT_NOT_TRUSTED:
                    status = "TRUST_E_SUBJECT_NOT_TRUSTED";
                    break;
                // The CRYPT_E codes usually come from lower-level message or certificate decoding,
                // and they leave the flags false like the cases above.
                case CRYPT_E_BAD_LEN:
                    status = "CRYPT_E_BAD_LEN";
                    break;
                case CRYPT_E_BAD_ENCODE:
                    status = "CRYPT_E_BAD_ENCODE";
                    break;
                case CRYPT_E_FILE_ERROR:
                    status = "CRYPT_E_FILE_ERROR";
                    break;
                case CRYPT_E_NOT_FOUND:
                    status = "CRYPT_E_NOT_FOUND";
                    break;
                case CRYPT_E_EXISTS:
                    status = "CRYPT_E_EXISTS";
                    break;
                case CRYPT_E_NO_PROVIDER:
                    status = "CRYPT_E_NO_PROVIDER";
                    break;
                case CRYPT_E_SELF_SIGNED:
                    status = "CRYPT_E_SELF_SIGNED";
                    break;
                case CRYPT_E_DELETED_PREV:
                    status = "CRYPT_E_DELETED_PREV";
                    break;
                case CRYPT_E_NO_MATCH:
                    status = "CRYPT_E_NO_MATCH";
                    break;
                case CRYPT_E_UNEXPECTED_MSG_TYPE:
                    status = "CRYPT_E_UNEXPECTED_MSG_TYPE";
                    break;
                case CRYPT_E_NO_KEY_PROPERTY:
                    status = "CRYPT_E_NO_KEY_PROPERTY";
                    break;
                case CRYPT_E_NO_DECRYPT_CERT:
                    status = "CRYPT_E_NO_DECRYPT_CERT";
                    break;
                case CRYPT_E_BAD_MSG:
                    status = "CRYPT_E_BAD_MSG";
                    break;
                case CRYPT_E_NO_SIGNER:
                    status = "CRYPT_E_NO_SIGNER";
                    break;
                case CRYPT_E_PENDING_CLOSE:
                    status = "CRYPT_E_PENDING_CLOSE";
                    break;
                case CRYPT_E_REVOKED:
                    status = "CRYPT_E_REVOKED";
                    break;
                case CRYPT_E_NO_REVOCATION_DLL:
                    status = "CRYPT_E_NO_REVOCATION_DLL";
                    break;
                case CRYPT_E_NO_REVOCATION_CHECK:
                    status = "CRYPT_E_NO_REVOCATION_CHECK";
                    break;
                case CRYPT_E_REVOCATION_OFFLINE:
                    status = "CRYPT_E_REVOCATION_OFFLINE";
                    break;
                case CRYPT_E_NOT_IN_REVOCATION_DATABASE:
                    status = "CRYPT_E_NOT_IN_REVOCATION_DATABASE";
                    break;
                case CRYPT_E_INVALID_NUMERIC_STRING:
                    status = "CRYPT_E_INVALID_NUMERIC_STRING";
                    break;
                case CRYPT_E_INVALID_PRINTABLE_STRING:
                    status = "CRYPT_E_INVALID_PRINTABLE_STRING";
                    break;
                case CRYPT_E_INVALID_IA5_STRING:
                    status = "CRYPT_E_INVALID_IA5_STRING";
                    break;
                case CRYPT_E_INVALID_X500_STRING:
                    status = "CRYPT_E_INVALID_X500_STRING";
                    break;
                case CRYPT_E_NOT_CHAR_STRING:
                    status = "CRYPT_E_NOT_CHAR_STRING";
                    break;
                case CRYPT_E_FILERESIZED:
                    status = "CRYPT_E_FILERESIZED";
                    break;
                case CRYPT_E_SECURITY_SETTINGS:
                    status = "CRYPT_E_SECURITY_SETTINGS";
                    break;
                case CRYPT_E_NO_VERIFY_USAGE_DLL:
                    status = "CRYPT_E_NO_VERIFY_USAGE_DLL";
                    break;
                case CRYPT_E_NO_VERIFY_USAGE_CHECK:
                    status = "CRYPT_E_NO_VERIFY_USAGE_CHECK";
                    break;
                case CRYPT_E_VERIFY_USAGE_OFFLINE:
                    status = "CRYPT_E_VERIFY_USAGE_OFFLINE";
                    break;
                case CRYPT_E_NOT_IN_CTL:
                    status = "CRYPT_E_NOT_IN_CTL";
                    break;
                case CRYPT_E_NO_TRUSTED_SIGNER:
                    status = "CRYPT_E_NO_TRUSTED_SIGNER";
                    break;
                case CRYPT_E_MISSING_PUBKEY_PARA:
                    status = "CRYPT_E_MISSING_PUBKEY_PARA";
                    break;
                case CRYPT_E_OSS_ERROR:
                    status = "CRYPT_E_OSS_ERROR";
                    break;

               // Any code not listed above lands here, and the flags stay false as for the named
               // failures.
               default:
                    status = string.Format("Unknown error {0}", status);
                    break;
            }
        }
        #endregion WIN32 function wintrust
    }
}
