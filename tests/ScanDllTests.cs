using System;
using System.IO;
using System.Linq;
using ReadHeader;
using ScanDll;
using Xunit;

namespace Tests
{
    public class ScanDllTests
    {
        // A PE file that the machine has: the test runner's own assembly.
        private static readonly string PeFile = typeof(ScanDllTests).Assembly.Location;

        [Fact]
        public void ScanFile_GivesSignatureForPe_Md5ForSetup_NotPeForText()
        {
            cScanFile oPe = new cScanFile { FileName = PeFile };
            Assert.Equal(eScanResult.SignatureSuccess, oPe.ScanFile());
            Assert.Equal(eSignatureType.Signature, oPe.SignatureType);
            Assert.NotEqual(0UL, oPe.Signature);

            // A copy whose security directory is set reaches the trust check, which has no
            // wintrust here: it ends as not signed without throwing.
            string sSigned = Path.GetTempFileName();
            byte[] abSigned = File.ReadAllBytes(PeFile);
            int nSecurity = BitConverter.ToInt32(abSigned, 0x3C) + 24 + 96 + 4 * 8;
            BitConverter.GetBytes(abSigned.Length).CopyTo(abSigned, nSecurity);
            BitConverter.GetBytes(8).CopyTo(abSigned, nSecurity + 4);
            File.WriteAllBytes(sSigned, abSigned);
            try
            {
                cScanFile oSigned = new cScanFile { FileName = sSigned };
                Assert.Equal(eScanResult.SignatureSuccess, oSigned.ScanFile());
                oSigned.VerifyDigitalSignature();
                Assert.False(oSigned.IsDigitallySigned);
            }
            finally
            {
                File.Delete(sSigned);
            }

            string sSetup = Path.GetTempFileName();
            File.WriteAllBytes(sSetup, File.ReadAllBytes(PeFile));
            File.AppendAllText(sSetup, "TestSetupMarker");
            cGlobal.lsSetupStrings = new System.Collections.Generic.List<string> { "TestSetupMarker" };
            try
            {
                cScanFile oSetup = new cScanFile { FileName = sSetup };
                Assert.Equal(eScanResult.SignatureSuccess, oSetup.ScanFile());
                Assert.True(oSetup.Setup);
                Assert.Equal(eSignatureType.Md5, oSetup.SignatureType);
                Assert.Equal(Checksum.Crc64.Compute(0, System.Security.Cryptography.MD5.Create().ComputeHash(File.ReadAllBytes(sSetup))), oSetup.Md5Signature);
            }
            finally
            {
                cGlobal.lsSetupStrings.Clear();
                File.Delete(sSetup);
            }

            string sText = Path.GetTempFileName();
            File.WriteAllText(sText, "just some text, long enough to pass the size of a DOS header ...............");
            try
            {
                Assert.Equal(eScanResult.NotPe, new cScanFile { FileName = sText }.ScanFile());
            }
            finally
            {
                File.Delete(sText);
            }
        }

        [Fact]
        public void Reader_ErrorPaths()
        {
            PeFileReader oMissing = new PeFileReader { filePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) };
            Assert.Equal((int)eScanResult.InValidFile, oMissing.GetHeaderInformation());

            string sFile = Path.GetTempFileName();
            try
            {
                // Shorter than a DOS header.
                File.WriteAllBytes(sFile, new byte[] { 0x4D, 0x5A, 0 });
                Assert.Equal((int)eScanResult.NotPe, Header(sFile));

                // The PE offset points past the end of the file.
                byte[] abDos = new byte[0x40];
                abDos[0] = 0x4D; abDos[1] = 0x5A; abDos[0x3C] = 0xF0;
                File.WriteAllBytes(sFile, abDos);
                Assert.Equal((int)eScanResult.NotPe, Header(sFile));

                // A real PE cut inside its section table.
                byte[] abPe = File.ReadAllBytes(PeFile);
                int nPe = BitConverter.ToInt32(abPe, 0x3C);
                File.WriteAllBytes(sFile, abPe.Take(nPe + 24 + 20).ToArray());
                Assert.Equal((int)eScanResult.InValidFile, Header(sFile));
            }
            finally
            {
                File.Delete(sFile);
            }
        }

        private static int Header(string sFile)
        {
            PeFileReader oReader = new PeFileReader { filePath = sFile };
            try { return oReader.GetHeaderInformation(); } finally { oReader.Dispose(); }
        }
    }
}
