using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Microsoft.Win32;
using ScanDll;
using ScanEngine;
using ScanEngine.Core;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class ScanTests : IDisposable
    {
        private static readonly string PeFile = typeof(ScanTests).Assembly.Location;
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "ScanJob-" + Guid.NewGuid().ToString("N"));

        public ScanTests()
        {
            Directory.CreateDirectory(m_Folder);
        }

        public void Dispose()
        {
            Directory.Delete(m_Folder, true);
        }

        private static ulong CodeSignature(string sFile)
        {
            cScanFile oScan = new cScanFile { FileName = sFile };
            oScan.ScanFile();
            return oScan.SignatureType == eSignatureType.Md5 ? oScan.Md5Signature : oScan.Signature;
        }

        /// <summary>
        /// A copy of a PE whose entry-point section is made writable, which the reader takes as
        /// packed; such a file is known by its MD5.
        /// </summary>
        private static void WritePackedCopy(string sFile)
        {
            byte[] abPe = File.ReadAllBytes(PeFile);
            int nPe = BitConverter.ToInt32(abPe, 0x3C);
            int nOptional = BitConverter.ToUInt16(abPe, nPe + 20);
            int nSection = nPe + 24 + nOptional;
            abPe[nSection + 39] |= 0x80;
            File.WriteAllBytes(sFile, abPe);
        }

        private static cScanEngine Engine(string sPath)
        {
            return new cScanEngine { ScanType = cEnums.eScanType.CustomScan, CustomFilePathList = new[] { sPath }, DatabaseNew = true };
        }

        private static List<cFoundItems> Found(cScanEngine oEngine, string sSpyware)
        {
            List<cFoundItems> lsItems;
            return oEngine.DFinalResultList != null && oEngine.DFinalResultList.TryGetValue(sSpyware, out lsItems) ? lsItems : new List<cFoundItems>();
        }

        [Fact]
        public void FileSystemScan_FindsListedFiles_AndNotTheCleanOne()
        {
            string sSigned = Path.Combine(m_Folder, "sig.exe");
            string sPacked = Path.Combine(m_Folder, "packed.exe");
            string sListed = Path.Combine(m_Folder, "listed.txt");
            string sBadFolder = Path.Combine(m_Folder, "badfolder");
            string sClean = Path.Combine(m_Folder, "clean.txt");
            File.Copy(PeFile, sSigned);
            WritePackedCopy(sPacked);
            File.WriteAllText(sListed, "listed");
            Directory.CreateDirectory(sBadFolder);
            File.WriteAllText(Path.Combine(sBadFolder, "inside.txt"), "inside");
            File.WriteAllText(sClean, "clean");

            using (new Definitions()
                .Spyware(1, "Test.Signature", 1).Crc("FileSignature", 1, CodeSignature(sSigned))
                .Spyware(2, "Test.Md5", 2).Crc("Md5", 2, CodeSignature(sPacked))
                .Spyware(3, "Test.Path", 3).Crc("FilePaths", 3, Definitions.PathKey(sListed))
                .Spyware(4, "Test.Folder", 2).Crc("Folders", 4, Definitions.PathKey(sBadFolder)))
            {
            }

            cScanEngine oEngine = Engine(m_Folder);
            oEngine.AllowScanFileSystem = true;
            int nFoundEvents = 0;
            oEngine.oFileFoundEventArgs += (int n, ref cFoundItems o, ulong k) => nFoundEvents++;
            oEngine.StartScan();

            Assert.Equal(sSigned, Found(oEngine, "Test.Signature").Single().Value_1);
            Assert.Equal(1, Found(oEngine, "Test.Signature").Single().ThreatLevel);
            Assert.Equal(cEnums.eDbType.Md5, Found(oEngine, "Test.Md5").Single().FoundType);
            Assert.Equal(sListed, Found(oEngine, "Test.Path").Single().Value_1);
            Assert.Contains(Found(oEngine, "Test.Folder"), o => o.Value_1 == sBadFolder);
            Assert.DoesNotContain(oEngine.DFinalResultList.Values.SelectMany(l => l), o => o.Value_1 == sClean);
            Assert.Equal(oEngine.TotalItemsFound, nFoundEvents);
            Assert.Equal(1, oEngine.oFoundItemsByName["Test.Path"].FoundCount);

            oEngine.ResetAllResults();
            Assert.Null(oEngine.DFinalResultList);
            Assert.Equal(0, oEngine.TotalItemsFound);
        }

        [Fact]
        public void ArchiveScan_OpensZipAndRar()
        {
            string sInside = Path.Combine(m_Folder, "payload.exe");
            File.Copy(PeFile, sInside);
            string sZip = Path.Combine(m_Folder, "box.zip");
            using (ZipArchive oZip = ZipFile.Open(sZip, ZipArchiveMode.Create))
            {
                oZip.CreateEntryFromFile(sInside, "payload.exe");
            }
            string sRar = Path.Combine(m_Folder, "box.rar");
            File.WriteAllBytes(sRar, StoredRar.Build("payload.exe", File.ReadAllBytes(sInside)));
            ulong uSignature = CodeSignature(sInside);
            File.Delete(sInside);

            using (new Definitions().Spyware(7, "Test.Archived", 2).Crc("FileSignature", 7, uSignature))
            {
            }

            cScanEngine oEngine = Engine(m_Folder);
            oEngine.AllowScanFileSystem = oEngine.AllowScanCompressedFiles = true;
            oEngine.StartScan();

            List<string> lsFound = Found(oEngine, "Test.Archived").Select(o => o.Value_1).ToList();
            Assert.Contains(sZip, lsFound);
            Assert.Contains(sRar, lsFound);
        }

        [Fact]
        public void RegistryScan_FindsListedKeyWithItsSubtree()
        {
            string sKey = "spytestkey" + Guid.NewGuid().ToString("N").Substring(0, 6);
            using (RegistryKey oKey = Registry.CurrentUser.CreateSubKey(sKey + @"\child"))
            {
                oKey.SetValue("payload", "x");
            }

            try
            {
                using (new Definitions().Spyware(9, "Test.Registry", 3).Text("Registry", 9, @"hkey_current_user\" + sKey))
                {
                }

                cScanEngine oEngine = Engine(m_Folder);
                oEngine.AllowScanRegistry = true;
                oEngine.StartScan();

                List<cFoundItems> lsFound = Found(oEngine, "Test.Registry");
                Assert.Contains(lsFound, o => o.Value_2 == sKey && o.IsParentId);
                Assert.True(lsFound.Count > 1);
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(sKey);
            }
        }

        [Fact]
        public void CookieScan_FindsCookieOfListedHost()
        {
            string sCookies = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_COOKIES);
            Directory.CreateDirectory(sCookies);
            string sHost = "evil" + Guid.NewGuid().ToString("N").Substring(0, 6);
            string sCookie = Path.Combine(sCookies, "user@" + sHost);
            File.WriteAllText(sCookie, "id=1");

            try
            {
                using (new Definitions().Spyware(11, "Test.Cookie", 4).Text("Cookies", 11, sHost))
                {
                }

                cScanEngine oEngine = Engine(m_Folder);
                oEngine.AllowScanCookies = true;
                oEngine.StartScan();

                Assert.Equal(sCookie, Found(oEngine, "Test.Cookie").Single().Value_1);
            }
            finally
            {
                File.Delete(sCookie);
            }
        }

        [Fact]
        public void MemoryScan_FindsListedModuleOfARunningProcess()
        {
            string sModule = Process.GetCurrentProcess().Modules.Cast<ProcessModule>().First().FileName;

            using (new Definitions().Spyware(13, "Test.Memory", 1).Crc("FilePaths", 13, Definitions.PathKey(sModule)))
            {
            }

            cScanEngine oEngine = Engine(m_Folder);
            oEngine.AllowScanMemory = true;
            oEngine.StartScan();

            Assert.Equal(cEnums.eScanArea.Memory, Found(oEngine, "Test.Memory").First().FoundArea);
        }
    }
}
