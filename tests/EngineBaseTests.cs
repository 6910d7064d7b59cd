using System;
using System.IO;

using Microsoft.Win32;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;
using Xunit;

namespace Tests
{
    public class EngineBaseTests
    {
        [Fact]
        public void LastScanLog_IsSavedAndReadBack()
        {
            cScanSettings oSettings = new cScanSettings();
            string sLog = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            oSettings.SaveLastScanLogDetails(sLog, 3, 1, true, 2, 120, "00:01:05");

            cLastScanLogDetails oLast = oSettings.ShowLastScanLogDetails();
            Assert.Equal(3, oLast.FoundItem);
            Assert.Equal(1, oLast.CurrentFixedCount);
            Assert.Equal(120, oLast.ObjectScanned);
            Assert.Equal("00:01:05", oLast.TimeElapsed);
            Assert.Equal(sLog, oLast.LogPath);
            Assert.Equal(1, oLast.LastScanState);

            // A scan whose found items were all fixed.
            oSettings.SaveLastScanLogDetails(sLog, 3, 3, true, 2, 120, "00:01:05");
            Assert.Equal(3, oSettings.ShowLastScanLogDetails().LastScanState);
        }

        [Fact]
        public void LanguageStrings_AreLoadedFromTheIni()
        {
            string sIni = Path.Combine(Path.GetDirectoryName(typeof(cGlobal).Assembly.Location), "AM");
            cLanguageSettings oEnglish = new cLanguageSettings("English", "English", "English", sIni, "en", 0, cEnums.LanguageIdentifier.Lang_English, null, "EN");
            cGlobal.oScanSettings.CurrentLangSettings = oEnglish;

            Assert.True(new cResourceManager(oEnglish).LoadStringsFromIni());
            Assert.Equal("Never", cResourceManager.LoadString("RS_CAPT_NEVER"));
            Assert.Equal("Never", cResourceManager.LoadString("rs_capt_never"));
            Assert.Equal("Resource Not found", cResourceManager.LoadString("NO_SUCH_KEY"));
        }

        [Fact]
        public void RegistryValues_RoundTrip()
        {
            cGlobal.SetUserAppDataRegistryValue("TestValue", "abc", RegistryValueKind.String);
            Assert.Equal("abc", cGlobal.GetUserAppDataRegistryValue("TestValue"));

            new cRegistrySettings().SaveSettings();
            Assert.Equal(System.Windows.Forms.Application.StartupPath, cGlobal.GetUserAppDataRegistryValue("InstalledPath"));
        }

        [Fact]
        public void WriteToFile_AppendsToTheLog()
        {
            string sMessage = Guid.NewGuid().ToString();
            new CUtils().WriteToFile(sMessage);
            new CUtils().WriteToFile(sMessage + "2");
            string[] asLines = File.ReadAllLines(cGlobal.FILE_PATH);
            Assert.EndsWith(sMessage, asLines[asLines.Length - 2]);
            Assert.EndsWith(sMessage + "2", asLines[asLines.Length - 1]);
        }
    }
}
