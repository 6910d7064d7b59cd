using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ScanEngine.Core;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The options are hidden strings: with the string-store stand-in they are typed as their
    /// tokens (README). Options that carry a value after a hidden separator cannot be given.
    /// </summary>
    public class CommandLineTests
    {
        [Fact]
        public void MemoryScanOption_ReportsTheListedModule()
        {
            string sModule = Process.GetCurrentProcess().Modules.Cast<ProcessModule>().First().FileName;
            using (new Definitions().Spyware(21, "Test.CommandLine", 1).Crc("FilePaths", 21, Definitions.PathKey(sModule)))
            {
            }

            cScanEngine oEngine = new cScanEngine { DatabaseNew = true };
            List<string> lsReported = new List<string>();
            oEngine.oMemoryFoundEventArgs += (int n, ref cFoundItems o, ulong k) => lsReported.Add(o.SpywareName);

            Assert.True(oEngine.RunCommandLine(new[] { "s1497898" }));
            Assert.Contains("Test.CommandLine", lsReported);
        }

        [Fact]
        public void ListOptions_RaiseTheirLists_AnUnknownOptionIsRefused_AndAFailedUpdateFails()
        {
            cScanEngine oEngine = new cScanEngine();
            bool bQuarantineList = false;
            oEngine.OnQuarantineListReceived += lsItems => bQuarantineList = true;
            Assert.True(oEngine.RunCommandLine(new[] { "s1498046" }));
            Assert.True(bQuarantineList);

            cScanEngine oIgnoreList = new cScanEngine();
            List<string> lsIgnored = null;
            oIgnoreList.oShowFileIgnoreListEvent += lsItems => lsIgnored = lsItems;
            Assert.True(oIgnoreList.RunCommandLine(new[] { "s1498348" }));
            Assert.NotNull(lsIgnored);

            Assert.False(new cScanEngine().RunCommandLine(new[] { "--no-such-option" }));
            // No update server answers on the configured port here: the update fails.
            Assert.False(new cScanEngine().RunCommandLine(new[] { "s1497872" }));
        }
    }
}
