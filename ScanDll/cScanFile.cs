/*
 * Scans a PE file through PeFileReader and derives one 64-bit value to identify it, along with
 * flags that describe its layout. ScanFile copies the reader's flags and, when the header read
 * returns SignatureSuccess, chooses between a CRC64 of the file's MD5 hash (for setup files and
 * some packed ones) and a CRC64 of entry-point or section bytes. Packed files go to an external
 * unpacker, and a recursive ScanFile call on the same instance rescans the output; the outer
 * file's name and several flags are then restored. VerifyDigitalSignature uses the security
 * directory values saved by a successful ScanFile, so it must be called after it.
 */
using System;
using System.IO;
using System.Diagnostics;
using Checksum;
using ReadHeader;

namespace ScanDll
{
    public class cScanFile
    {
        private bool m_Packed;
        private bool m_SelfWriteCode;
        private bool m_Overlay;
        private UInt64 m_Signature;
        private UInt64 m_Md5Signature;
        private String m_FileName;
        private bool m_Setup;
        /// <summary>
        /// This is None until a generator succeeds; Signature or Md5 then says whether m_Signature
        /// or m_Md5Signature holds the result.
        /// </summary>
        private eSignatureType m_SignatureType;
        /// <summary>
        /// When true, marks a scan of unpacked output: EPNotInSections is not refreshed,
        /// PackedEqualSize files are signed directly, and the MD5 fallback after unpacking is
        /// skipped.
        /// </summary>
        private bool m_NoRecursion;
        private bool m_EPNotInSections;
        private bool m_IsDigitallySigned;
        private UInt64 m_PublicKey;
        private String m_Subject;
        private String m_Issuer;
        private DateTime m_dtFrom;
        private DateTime m_dtTo;
        private bool m_IsExpired;
        /// <summary>
        /// These are copied from the reader only on SignatureSuccess, and both must be non-zero for
        /// VerifyDigitalSignature to check the file.
        /// </summary>
        private UInt64 m_IMAGE_DIRECTORY_ENTRY_SECURITY_VirtualAddress;
        private UInt64 m_IMAGE_DIRECTORY_ENTRY_SECURITY_Size;
        public cDigitalCertificate oDigitalCertificate;

        #region Property Accessors

        public bool IsDigitallySigned
        {
            get
            {
                return this.m_IsDigitallySigned;
            }
            set
            {
                this.m_IsDigitallySigned = value;
            }
        }

        public UInt64 PublicKey
        {
            get
            {
                return this.m_PublicKey;
            }
            set
            {
                this.m_PublicKey = value;
            }
        }

        public String DigSignSubject
        {
            get
            {
                return this.m_Subject;
            }
            set
            {
                this.m_Subject = value;
            }
        }

        public String DigSignIssuer
        {
            get
            {
                return this.m_Issuer;
            }
            set
            {
                this.m_Issuer = value;
            }
        }

        public DateTime dtDigSignFrom
        {
            get
            {
                return this.m_dtFrom;
            }
            set
            {
                this.m_dtFrom = value;
            }
        }

        public DateTime dtDigSignTo
        {
            get
            {
                return this.m_dtTo;
            }
            set 
            {
                this.m_dtTo = value;
            }
        }

        public bool IsExpired
        {
            get
            {
                return this.m_IsExpired;
            }
            set
            {
                this.m_IsExpired = value;
            }
        }

        public String FileName
        {
            get
            {
                return this.m_FileName;
            }
            set 
            {
                this.m_FileName = value;    
            }
        }

        public bool Packed
        {
            get
            {
                return this.m_Packed;
            }
        }

        public bool SelfWriteCode
        {
            get
            {
                return this.m_SelfWriteCode;
            }
        }

        public bool Overlay
        {
            get
            {
                return this.m_Overlay;
            }
        }

        public UInt64 Signature
        {
            get
            {
                return this.m_Signature;
            }
        }

        public UInt64 Md5Signature
        {
            get
            {
                return this.m_Md5Signature;
            }
        }

        public bool Setup
        {
            get
            {
                return this.m_Setup;
            }
        }

        public eSignatureType SignatureType
        {
            get
            {
                return this.m_SignatureType;
            }
        }

        public bool NoRecursion
        {
            get
            {
                return this.m_NoRecursion;
            }
            set 
            {
                this.m_NoRecursion = value;
            }
        }

        public bool EPNotInSections
        {
            get
            {
                return this.m_EPNotInSections;
            }
        }

        #endregion

        /// <summary>
        /// Every generator sets this, including GenerateMd5 when the hash is empty. ScanFile does
        /// not reset it, so it carries into the recursive call and into later scans on this
        /// instance.
        /// </summary>
        private bool m_SignGenerated = false;

        /// <summary>
        /// This timely scans the file.
        /// This determines whether the file is packed, contains overlay, get the signature / md5 signature of the file, etc.
        /// </summary>
        /// <returns></returns>
        public eScanResult ScanFile()
        {
            eScanResult iReturn = eScanResult.None;

            try
            {
                PeFileReader oReader = new PeFileReader();
                oReader.filePath = this.m_FileName;
                // The header result is returned to the caller unchanged, and only SignatureSuccess
                // leads to a signature being generated.
                iReturn = (eScanResult)oReader.GetHeaderInformation();

                // The flags are overwritten from the reader before branching, so in a recursive
                // scan they describe the unpacked file until the caller restores some of them.
                this.m_SignatureType = eSignatureType.None;
                this.m_Overlay = oReader.Overlay;
                this.m_Packed = oReader.Packed;
                this.m_Setup = oReader.Setup;
                this.m_SelfWriteCode = oReader.SelfWriteCode;

                if (this.m_NoRecursion == false)
                {
                    this.m_EPNotInSections = oReader.EPNotInSections;
                }

                // The reader is disposed on each branch: after generating a signature where that
                // needs its data, and before GenerateMd5, which reads the file by name.
                if (iReturn != eScanResult.SignatureSuccess)
                {
                    oReader.Dispose();
                }
                else
                {
                    m_IMAGE_DIRECTORY_ENTRY_SECURITY_VirtualAddress = oReader.IMAGE_DIRECTORY_ENTRY_SECURITY_VirtualAddress;
                    m_IMAGE_DIRECTORY_ENTRY_SECURITY_Size = oReader.IMAGE_DIRECTORY_ENTRY_SECURITY_Size;

                    if (oReader.Setup == true)
                    {
                        oReader.Dispose();
                        GenerateMd5();
                    }
                    else if (oReader.Packed == true)
                    {
                        // When PackedEqualSize is reported during a nested scan, the file is
                        // signed from its own bytes rather than unpacked again.
                        if(NoRecursion && oReader.PackedEqualSize)
                        {
                            GenerateSignature(oReader);
                            oReader.Dispose();
                        }
                        else 
                        {
                            // The tick count keeps output names distinct; for "a.exe" and 12345
                            // ticks the expected output is ExtractionPath\a.exe_12345.
                            String sExtractionPath = Path.Combine(cGlobal.ExtractionPath, Path.GetFileName(this.m_FileName) + "_" + DateTime.Now.Ticks);

                            UnpackFile(this.m_FileName, cGlobal.ExtractionPath, Path.GetFileName(sExtractionPath));

                            // The unpacker's only success signal is that this file exists, since
                            // its exit code is not read.
                            if (File.Exists(sExtractionPath) == true)
                            {
                                bool bTempNoRecursion = this.NoRecursion;

                                // These save the outer state that the recursive call overwrites.
                                // m_Signature, m_Md5Signature, SignatureType and SelfWriteCode
                                // keep the values the inner scan set, so the result describes the
                                // unpacked file.
                                String sTempFileName = this.m_FileName;

                                this.NoRecursion = true;
                                this.m_FileName = sExtractionPath;
                                bool bSetup = this.m_Setup;
                                bool bOverlay = this.m_Overlay;
                                UInt64 uTempIMAGE_DIRECTORY_ENTRY_SECURITY_VirtualAddress = this.m_IMAGE_DIRECTORY_ENTRY_SECURITY_VirtualAddress;
                                UInt64 uTempIMAGE_DIRECTORY_ENTRY_SECURITY_Size = this.m_IMAGE_DIRECTORY_ENTRY_SECURITY_Size;
                                // Its return value is ignored, so the outer result stays the
                                // original file's header result.
                                this.ScanFile();
                                
                                // Packed is forced back to true because the inner scan set it from
                                // the unpacked file.
                                m_Packed = true;
                                m_Setup = bSetup;
                                m_Overlay = bOverlay;
                                NoRecursion = bTempNoRecursion;
                                m_FileName = sTempFileName;
                                m_IMAGE_DIRECTORY_ENTRY_SECURITY_VirtualAddress = uTempIMAGE_DIRECTORY_ENTRY_SECURITY_VirtualAddress;
                                m_IMAGE_DIRECTORY_ENTRY_SECURITY_Size = uTempIMAGE_DIRECTORY_ENTRY_SECURITY_Size;
                                oReader.Dispose();

                                // The extracted copy is removed once the rescan is done, and later
                                // steps use only the restored original name.
                                File.Delete(sExtractionPath);

                                // Generating Md5 if md5 is not already generated during scanning of unpacked file
                                //	In case of nested packed file, Md5 is generated inside recursive call
                                if (!this.NoRecursion && !m_SignGenerated)
                                {
                                    this.GenerateMd5();
                                }
                            }
                            else
                            {
                                // If no unpacked file was produced and Entry point is not inside sections, generating signature
                                if (EPNotInSections)
                                {
                                    GenerateSignature(oReader);
                                    oReader.Dispose();
                                }
                                // If the file is packed, but no sections exists (SizeOfRawData == 0) and no recursion, generate Signature
                                else if(NoRecursion && oReader.SizeOfRawData==0)
                                {
                                    GenerateSignature(oReader);
                                    oReader.Dispose();
                                }
                                else
                                {
                                    oReader.Dispose();
                                    this.GenerateMd5();
                                }
                            }
                        }
                    }
                    else
                    {
                        this.GenerateSignature(oReader);
                        oReader.Dispose();
                    }
                }

                oReader = null;
            }
            catch (Exception oException)
            {
                cGlobal.oLogger.WriteLog("ScanFile", oException.Message);
            }

            return (iReturn);
        }

        /// <summary>
        /// Scans file and generates all the details
        /// </summary>
        /// <returns></returns>
        public eScanResult ScanFileForAllDetails()
        {
            cGlobal.GetAllDetails = true;

            return (this.ScanFile());
        }

        /// <summary>
        /// Runs the unpacker on the file and waits for it to finish
        /// </summary>
        /// <param name="sUnpackedFile"></param>
        /// <param name="sExtractionPath"></param>
        /// <param name="sUnpackedFileName"></param>
        private void UnpackFile(String sUnpackedFile, String sExtractionPath, String sUnpackedFileName)
        {
            try
            {
                Process oProcess = new Process();
                oProcess.StartInfo = new ProcessStartInfo(cGlobal.UnpackerExePath);
                oProcess.StartInfo.CreateNoWindow = true;
                oProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                oProcess.StartInfo.LoadUserProfile = false;
                // Each argument is quoted so paths with spaces pass as one: the source file, the
                // output folder and the output file name. Path.GetFileName is applied again, which
                // leaves a bare name unchanged.
                oProcess.StartInfo.Arguments = "\"" + sUnpackedFile + "\" \"" + sExtractionPath + "\" \"" + Path.GetFileName(sUnpackedFileName) + "\"";
                oProcess.StartInfo.UseShellExecute = false;
                oProcess.StartInfo.ErrorDialog = false;
                oProcess.Start();
                // This blocks with no timeout until the unpacker exits, so ScanFile waits the
                // whole time.
                oProcess.WaitForExit();
                oProcess.Close();
                oProcess.Dispose();
                oProcess = null;
            }
            catch (Exception oException)
            {
                // Failures are only logged, and the caller detects them by the missing output
                // file.
                cGlobal.oLogger.WriteLog("SCANDLL.UnpackFile", oException.Message);
            }
        }

        /// <summary>
        /// Generate Crc64 signature from the Md5 hash of the file
        /// </summary>
        private void GenerateMd5()
        {
            try
            {
                Md5Hasher oCMd5 = new Md5Hasher();

                Byte[] abHashValue = oCMd5.CalculateMd5(this.m_FileName);

                oCMd5.Dispose();

                // An empty hash means CalculateMd5 failed; the signature fields then keep their
                // earlier values, yet m_SignGenerated is still set.
                if (abHashValue.Length != 0)
                {
                    // CRC64 with seed 0 folds the 16-byte hash into the 64-bit value stored in
                    // m_Md5Signature.
                    UInt64 uCrc64Value = Crc64.Compute(0, abHashValue);


                    this.m_Md5Signature = uCrc64Value;
                    this.m_SignatureType = eSignatureType.Md5;
                }

                abHashValue = null;
                m_SignGenerated = true;
            }
            catch (Exception oException)
            {
                cGlobal.oLogger.WriteLog("cScanFile.GenerateMd5", oException.Message);
            }

        }

        /// <summary>
        /// Generate Signature Crc64 signature from file passed in
        /// </summary>
        /// <param name="oReader"></param>
        private void GenerateSignature(PeFileReader oReader)
        {
            try
            {
                // Self-writing code goes straight to section bytes and skips the entry-point
                // block.
                if (SelfWriteCode)
                {
                    GenerateSignatureSelfWriteCode(oReader);
                }
                else
                {
                    // This fills oReader.Entrypointbyte, which is cleared right after hashing.
                    oReader.GetEntryPointBlock();

                    UInt64 uCrc64Value = Crc64.Compute(0, oReader.Entrypointbyte);

                    oReader.Entrypointbyte = null;
                    // A zero CRC counts as no usable data and moves on to the next, wider source:
                    // the sections read with the true argument, then all sections without it, then
                    // the bytes GetOneKBFromStart returns. Whatever the last step yields, even
                    // zero, is stored.
                    if (uCrc64Value == 0)
                    {
                        Byte[] abDataFromSections = oReader.GetBytesFromAllSections(true);

                        uCrc64Value = Crc64.Compute(0, abDataFromSections);

                        if (uCrc64Value == 0)
                        {
                            abDataFromSections = oReader.GetBytesFromAllSections();

                            uCrc64Value = Crc64.Compute(0, abDataFromSections);
                            if (uCrc64Value == 0)
                            {
                                Byte[] abLast1024BytesFromFile = oReader.GetOneKBFromStart();

                                uCrc64Value = Crc64.Compute(0, abLast1024BytesFromFile);

                                abLast1024BytesFromFile = null;
                            }

                        }

                        abDataFromSections = null;
                    }

                    this.m_Signature = uCrc64Value;
                    this.m_SignatureType = eSignatureType.Signature;

                    m_SignGenerated = true;
                }
            }
            catch (Exception oException)
            {
                cGlobal.oLogger.WriteLog("cScanFile.GenerateSignature", oException.Message);
            }
        }

        /// <summary>
        /// Generate Signature Crc64 signature from file passed in
        /// </summary>
        /// <param name="oReader"></param>
        private void GenerateSignatureSelfWriteCode(PeFileReader oReader)
        {
            try
            {
                UInt64 uCrc64Value = 0;

                Byte[] abDataFromSections = oReader.GetBytesFromAllSections();

                uCrc64Value = Crc64.Compute(0, abDataFromSections);
                // The same zero-means-empty rule as in GenerateSignature applies, with a single
                // fallback to the bytes GetOneKBFromStart returns.
                if (uCrc64Value == 0)
                {
                    Byte[] abLast1024BytesFromFile = oReader.GetOneKBFromStart();

                    uCrc64Value = Crc64.Compute(0, abLast1024BytesFromFile);

                    abLast1024BytesFromFile = null;
                }

                abDataFromSections = null;

                this.m_Signature = uCrc64Value;
                this.m_SignatureType = eSignatureType.Signature;

                m_SignGenerated = true;
            }
            catch (Exception oException)
            {
                cGlobal.oLogger.WriteLog("cScanFile.GenerateSignatureForSelfWriteCode", oException.Message);
            }
        }

        public void VerifyDigitalSignature()
        {
            try
            {
                // Both are zero on a new instance and are set only by a ScanFile that reached
                // SignatureSuccess.
                if (m_IMAGE_DIRECTORY_ENTRY_SECURITY_VirtualAddress != 0 && m_IMAGE_DIRECTORY_ENTRY_SECURITY_Size != 0)
                {
                    oDigitalCertificate = new cDigitalCertificate();

                    oDigitalCertificate.VerifyTrust(this.m_FileName);

                    // IsDigitallySigned is only ever set to true here, so an unsigned result
                    // leaves it and the certificate fields unchanged.
                    if (oDigitalCertificate.IsDigitallySigned == true)
                    {
                        this.IsDigitallySigned = oDigitalCertificate.IsDigitallySigned;

                        oDigitalCertificate.GetDigitalSignature(this.m_FileName);

                        this.m_PublicKey = oDigitalCertificate.PublicKey;
                        this.m_Subject = oDigitalCertificate.Subject;
                        this.m_Issuer = oDigitalCertificate.Issuer;
                        this.m_dtTo = oDigitalCertificate.ValidTo;
                        this.m_dtFrom = oDigitalCertificate.dtFrom;
                    }
                }
            }
            catch (Exception oException)
            {
                cGlobal.oLogger.WriteLog("cScanFile.VerifyDigitalSignature", oException.Message);
            }

            // The certificate object is dropped on every path, so callers read the copied fields
            // rather than oDigitalCertificate.
            this.oDigitalCertificate = null;
        }

        public cScanFile()
        {
            // Empty strings rather than null let the name and certificate text be read before any
            // scan.
            this.m_FileName = String.Empty;
            this.m_Subject = String.Empty;
            this.m_Issuer = String.Empty;
        }
    }
}
