using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using ScanEngine.Core;
using Xunit;

namespace Tests
{
    public class QuarantineTests : IDisposable
    {
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "QuarJob-" + Guid.NewGuid().ToString("N"));

        public QuarantineTests()
        {
            Directory.CreateDirectory(m_Folder);
        }

        public void Dispose()
        {
            Directory.Delete(m_Folder, true);
        }

        private static System.Collections.Generic.List<cFoundItems> QuarantineList(cScanEngine oEngine)
        {
            var lsItems = new System.Collections.Generic.List<cFoundItems>();
            cScanEngine.delShowQuarantineList oHandler = lsReceived => lsItems.AddRange(lsReceived);
            oEngine.OnQuarantineListReceived += oHandler;
            oEngine.RaiseQuarantineListEvent();
            oEngine.OnQuarantineListReceived -= oHandler;
            return lsItems;
        }

        /// <summary>
        /// Lists each file under a spyware of its own and scans the folder.
        /// </summary>
        private cScanEngine ScanFolder(params string[] asFiles)
        {
            using (Definitions oDefinitions = new Definitions())
            {
                for (int i = 0; i < asFiles.Length; i++)
                {
                    File.WriteAllText(asFiles[i], "payload " + i);
                    oDefinitions.Spyware(100 + i, "Test.Quarantine" + i, 2).Crc("FilePaths", 100 + i, Definitions.PathKey(asFiles[i]));
                }
            }

            cScanEngine oEngine = new cScanEngine { ScanType = cEnums.eScanType.CustomScan, CustomFilePathList = new[] { m_Folder }, DatabaseNew = true, AllowScanFileSystem = true };
            oEngine.StartScan();
            return oEngine;
        }

        [Fact]
        public void Quarantine_List_Restore_And_DeleteFromQuarantine()
        {
            string sFirst = Path.Combine(m_Folder, "first.txt");
            string sSecond = Path.Combine(m_Folder, "second.txt");
            cScanEngine oEngine = ScanFolder(sFirst, sSecond);
            Assert.Equal(2, oEngine.TotalItemsFound);

            oEngine.AllowQuarantine = true;
            oEngine.RemoveSpywares(false);
            Assert.False(File.Exists(sFirst));
            Assert.False(File.Exists(sSecond));

            cScanEngine oQuarantine = new cScanEngine();
            Assert.Contains(oQuarantine.GetGroupedQuarantineList().Tables[0].Rows.Cast<System.Data.DataRow>(), r => Convert.ToString(r["SpywareName"]) == "Test.Quarantine0");
            var lsListed = QuarantineList(oQuarantine);
            Assert.Contains(lsListed, o => o.DisplayValue == sFirst && o.SpywareName == "Test.Quarantine0");

            Assert.True(oQuarantine.QuarantineRestoreSpyware(sFirst));
            Assert.Equal("payload 0", File.ReadAllText(sFirst));
            Assert.DoesNotContain(QuarantineList(oQuarantine), o => o.DisplayValue == sFirst);

            oQuarantine.QuarantineDeleteSpyware(sSecond);
            Assert.DoesNotContain(QuarantineList(oQuarantine), o => o.DisplayValue == sSecond);
            Assert.False(File.Exists(sSecond));
        }

        [Fact]
        public void Delete_RemovesTheFileWithoutAQuarantineCopy()
        {
            string sFile = Path.Combine(m_Folder, "deleteme.txt");
            cScanEngine oEngine = ScanFolder(sFile);
            int nQuarantined = QuarantineList(new cScanEngine()).Count;

            oEngine.AllowDelete = true;
            oEngine.oDeleteAskForConfirmationEvent += sQuestion => true;
            oEngine.oAskForConfirmationEvent += sQuestion => true;
            oEngine.RemoveSpywares(false);

            Assert.False(File.Exists(sFile));
            Assert.Equal(nQuarantined, QuarantineList(new cScanEngine()).Count);
        }

        [Fact]
        public void Exclusions_AreKept_AndAScanSkipsAnExcludedFile()
        {
            string sExcluded = Path.Combine(m_Folder, "excluded.txt");
            string sFolder = Path.Combine(m_Folder, "excludedfolder");
            cScanEngine oEngine = new cScanEngine();
            bool bError;
            oEngine.AddToIgnoreList(sExcluded, cEnums.eIgnoreListType.Files, true, out bError);
            oEngine.AddToIgnoreList(sFolder, cEnums.eIgnoreListType.Folder, true, out bError);
            Assert.False(bError);
            oEngine.AddToIgnoreList(sFolder, cEnums.eIgnoreListType.Folder, true, out bError);
            Assert.True(bError);

            try
            {
                Assert.Contains(sExcluded.ToLower(), oEngine.GetFromIgnoreList(cEnums.eIgnoreListType.Files));
                Assert.Contains(sFolder.ToLower(), oEngine.GetFromIgnoreList(cEnums.eIgnoreListType.Folder));

                string sListed = Path.Combine(m_Folder, "listed.txt");
                cScanEngine oScan = ScanFolder(sExcluded, sListed);
                Assert.Equal(1, oScan.TotalItemsFound);
                Assert.Equal(sListed, oScan.DFinalResultList.Values.Single().Single().Value_1);

                oEngine.RemoveFromIgnoreList(new[] { sFolder }, cEnums.eIgnoreListType.Folder);
                Assert.DoesNotContain(sFolder.ToLower(), oEngine.GetFromIgnoreList(cEnums.eIgnoreListType.Folder));
            }
            finally
            {
                oEngine.RemoveFromIgnoreList(new[] { sExcluded, sFolder }, cEnums.eIgnoreListType.Any);
            }
        }
    }
}
