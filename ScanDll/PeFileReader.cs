using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ScanDll;

namespace ReadHeader
{
    /// <summary>
    /// Reads the headers and sections of a PE file. GetHeaderInformation returns its result as the
    /// number of an eScanResult value: NotPe for a file without the MZ and PE marks, InValidFile
    /// for a missing, unreadable or truncated file, Protected for a file that another process
    /// holds locked, and SignatureSuccess when the headers and the section table were read.
    /// </summary>
    public class PeFileReader : IDisposable
    {
        #region Win32 values used with CreateFile

        [Flags]
        public enum EFileAccess : uint
        {
            GenericRead = 0x80000000
        }

        [Flags]
        public enum EFileShare : uint
        {
            Read = 0x00000001,
            Write = 0x00000002
        }

        public enum ECreationDisposition : uint
        {
            OpenExisting = 3
        }

        [Flags]
        public enum EFileAttributes : uint
        {
        }

        #endregion

        private const UInt32 IMAGE_SCN_CNT_CODE = 0x00000020;
        private const UInt32 IMAGE_SCN_MEM_EXECUTE = 0x20000000;
        private const UInt32 IMAGE_SCN_MEM_WRITE = 0x80000000;
        private const int ENTRY_POINT_BLOCK_SIZE = 256;
        private const int ONE_KB = 1024;

        private class cSection
        {
            public UInt32 VirtualSize;
            public UInt32 VirtualAddress;
            public UInt32 SizeOfRawData;
            public UInt32 PointerToRawData;
            public UInt32 Characteristics;
        }

        public String filePath = String.Empty;
        public Byte[] Entrypointbyte;

        private FileStream m_Stream;
        private List<cSection> m_Sections = new List<cSection>();
        private UInt32 m_AddressOfEntryPoint;

        public bool Overlay { get; private set; }
        public bool Packed { get; private set; }
        public bool Setup { get; private set; }
        public bool SelfWriteCode { get; private set; }
        public bool EPNotInSections { get; private set; }

        /// <summary>
        /// True for a packed file whose entry-point section is as large on disk as in memory,
        /// which is how an already unpacked copy looks.
        /// </summary>
        public bool PackedEqualSize { get; private set; }

        /// <summary>
        /// Raw size of all sections together.
        /// </summary>
        public UInt64 SizeOfRawData { get; private set; }

        public UInt64 IMAGE_DIRECTORY_ENTRY_SECURITY_VirtualAddress { get; private set; }
        public UInt64 IMAGE_DIRECTORY_ENTRY_SECURITY_Size { get; private set; }

        public int GetHeaderInformation()
        {
            try
            {
                m_Stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            }
            catch (UnauthorizedAccessException)
            {
                return (int)eScanResult.Protected;
            }
            catch (IOException oException)
            {
                // A sharing violation means the file exists but is locked by another process.
                return File.Exists(filePath) && !(oException is FileNotFoundException) ? (int)eScanResult.Protected : (int)eScanResult.InValidFile;
            }
            catch (Exception)
            {
                return (int)eScanResult.InValidFile;
            }

            BinaryReader oReader = new BinaryReader(m_Stream);

            if (m_Stream.Length < 0x40 || oReader.ReadUInt16() != 0x5A4D)
            {
                return (int)eScanResult.NotPe;
            }

            m_Stream.Position = 0x3C;
            Int64 lPeOffset = oReader.ReadUInt32();

            if (lPeOffset + 24 > m_Stream.Length)
            {
                return (int)eScanResult.NotPe;
            }

            m_Stream.Position = lPeOffset;

            if (oReader.ReadUInt32() != 0x00004550)
            {
                return (int)eScanResult.NotPe;
            }

            try
            {
                ReadHeaders(oReader, lPeOffset);
            }
            catch (EndOfStreamException)
            {
                return (int)eScanResult.InValidFile;
            }

            return (int)eScanResult.SignatureSuccess;
        }

        private void ReadHeaders(BinaryReader oReader, Int64 lPeOffset)
        {
            oReader.ReadUInt16();
            int nSections = oReader.ReadUInt16();
            m_Stream.Position = lPeOffset + 20;
            int nSizeOfOptionalHeader = oReader.ReadUInt16();
            oReader.ReadUInt16();

            Int64 lOptionalHeader = m_Stream.Position;
            bool bPe32Plus = oReader.ReadUInt16() == 0x20B;
            m_Stream.Position = lOptionalHeader + 16;
            m_AddressOfEntryPoint = oReader.ReadUInt32();

            // The security directory is the fifth data directory; the directories start at 96 in
            // a PE32 optional header and at 112 in a PE32+ one.
            m_Stream.Position = lOptionalHeader + (bPe32Plus ? 112 : 96) + 4 * 8;
            if (m_Stream.Position + 8 <= lOptionalHeader + nSizeOfOptionalHeader)
            {
                IMAGE_DIRECTORY_ENTRY_SECURITY_VirtualAddress = oReader.ReadUInt32();
                IMAGE_DIRECTORY_ENTRY_SECURITY_Size = oReader.ReadUInt32();
            }

            m_Stream.Position = lOptionalHeader + nSizeOfOptionalHeader;
            UInt64 uEndOfSections = 0;
            cSection oEntryPointSection = null;

            for (int i = 0; i < nSections; i++)
            {
                oReader.ReadBytes(8);
                cSection oSection = new cSection();
                oSection.VirtualSize = oReader.ReadUInt32();
                oSection.VirtualAddress = oReader.ReadUInt32();
                oSection.SizeOfRawData = oReader.ReadUInt32();
                oSection.PointerToRawData = oReader.ReadUInt32();
                oReader.ReadBytes(12);
                oSection.Characteristics = oReader.ReadUInt32();
                m_Sections.Add(oSection);

                SizeOfRawData += oSection.SizeOfRawData;
                uEndOfSections = Math.Max(uEndOfSections, (UInt64)oSection.PointerToRawData + oSection.SizeOfRawData);

                if (m_AddressOfEntryPoint >= oSection.VirtualAddress && m_AddressOfEntryPoint < oSection.VirtualAddress + Math.Max(oSection.VirtualSize, oSection.SizeOfRawData))
                {
                    oEntryPointSection = oSection;
                }
            }

            EPNotInSections = oEntryPointSection == null;

            // Certificates are appended after the sections, so they are not counted as overlay.
            UInt64 uEndOfImage = uEndOfSections;
            if (IMAGE_DIRECTORY_ENTRY_SECURITY_VirtualAddress == uEndOfSections)
            {
                uEndOfImage += IMAGE_DIRECTORY_ENTRY_SECURITY_Size;
            }
            Overlay = m_Sections.Count > 0 && (UInt64)m_Stream.Length > uEndOfImage;

            if (oEntryPointSection != null)
            {
                SelfWriteCode = (oEntryPointSection.Characteristics & IMAGE_SCN_MEM_WRITE) != 0 && (oEntryPointSection.Characteristics & IMAGE_SCN_MEM_EXECUTE) != 0;
                Packed = SelfWriteCode || oEntryPointSection.SizeOfRawData < oEntryPointSection.VirtualSize;
                PackedEqualSize = Packed && oEntryPointSection.SizeOfRawData == oEntryPointSection.VirtualSize;
            }

            Setup = IsSetup();
        }

        /// <summary>
        /// A file is an installer when it carries one of the known setup strings, or when it is
        /// signed with one of the known setup signer keys.
        /// </summary>
        private bool IsSetup()
        {
            if (cGlobal.lsSetupStrings != null && cGlobal.lsSetupStrings.Count > 0 && m_Stream.Length <= cGlobal.nMaxFileSize)
            {
                m_Stream.Position = 0;
                string sContent = Encoding.GetEncoding(28591).GetString(new BinaryReader(m_Stream).ReadBytes((int)m_Stream.Length));

                foreach (string sPattern in cGlobal.lsSetupStrings)
                {
                    if (!String.IsNullOrEmpty(sPattern) && sPattern.Length <= cGlobal.MaxLengthOfPatternForSetup && sContent.Contains(sPattern))
                    {
                        return true;
                    }
                }
            }

            if (cGlobal.lsSetupSignatures != null && cGlobal.lsSetupSignatures.Count > 0 && IMAGE_DIRECTORY_ENTRY_SECURITY_Size != 0)
            {
                cDigitalCertificate oCertificate = new cDigitalCertificate();
                oCertificate.GetDigitalSignature(filePath);
                return oCertificate.PublicKey != 0 && cGlobal.lsSetupSignatures.Contains(oCertificate.PublicKey);
            }

            return false;
        }

        private Byte[] ReadAt(UInt64 uOffset, UInt64 uCount)
        {
            if (m_Stream == null || uOffset >= (UInt64)m_Stream.Length)
            {
                return new Byte[0];
            }

            m_Stream.Position = (Int64)uOffset;
            return new BinaryReader(m_Stream).ReadBytes((int)Math.Min(uCount, (UInt64)m_Stream.Length - uOffset));
        }

        /// <summary>
        /// Reads up to 256 bytes at the entry point into Entrypointbyte, never past the end of the
        /// entry point's section. It stays empty when the entry point is outside all sections.
        /// </summary>
        public void GetEntryPointBlock()
        {
            Entrypointbyte = new Byte[0];

            foreach (cSection oSection in m_Sections)
            {
                if (m_AddressOfEntryPoint >= oSection.VirtualAddress && m_AddressOfEntryPoint < oSection.VirtualAddress + oSection.SizeOfRawData)
                {
                    UInt32 uDelta = m_AddressOfEntryPoint - oSection.VirtualAddress;
                    Entrypointbyte = ReadAt((UInt64)oSection.PointerToRawData + uDelta, Math.Min((UInt64)ENTRY_POINT_BLOCK_SIZE, oSection.SizeOfRawData - uDelta));
                    return;
                }
            }
        }

        public Byte[] GetBytesFromAllSections()
        {
            return GetBytesFromAllSections(false);
        }

        /// <summary>
        /// Raw data of the sections in table order; with bCodeOnly only the code or executable ones.
        /// </summary>
        public Byte[] GetBytesFromAllSections(bool bCodeOnly)
        {
            MemoryStream oData = new MemoryStream();

            foreach (cSection oSection in m_Sections)
            {
                if (!bCodeOnly || (oSection.Characteristics & (IMAGE_SCN_CNT_CODE | IMAGE_SCN_MEM_EXECUTE)) != 0)
                {
                    Byte[] abSection = ReadAt(oSection.PointerToRawData, oSection.SizeOfRawData);
                    oData.Write(abSection, 0, abSection.Length);
                }
            }

            return oData.ToArray();
        }

        public Byte[] GetOneKBFromStart()
        {
            return ReadAt(0, ONE_KB);
        }

        public void Dispose()
        {
            if (m_Stream != null)
            {
                m_Stream.Dispose();
                m_Stream = null;
            }

            Entrypointbyte = null;
        }
    }
}
