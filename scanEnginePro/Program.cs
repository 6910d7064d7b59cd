using System;
using ScanEngine.Core;
using ScanEngine.RegistryUtils;

namespace scanEnginePro
{
    /// <summary>
    /// The command-line scanner: hands its arguments to the engine's option parser and prints
    /// what the engine reports.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            new cResourceManager().LoadStringsFromIni();

            cScanEngine oEngine = new cScanEngine();
            oEngine.oShowScanProgress += oProgress =>
            {
                if (oProgress.PrintOnNewLine)
                {
                    Console.WriteLine(oProgress.CustomMessage);
                }
            };
            oEngine.oFileFoundEventArgs += (int nFound, ref cFoundItems oFound, ulong uKey) => Print(oFound);
            oEngine.oMemoryFoundEventArgs += (int nFound, ref cFoundItems oFound, ulong uKey) => Print(oFound);
            oEngine.oCookieFoundEventArgs += (int nFound, ref cFoundItems oFound, string sKey) => Print(oFound);
            oEngine.oRegistryFoundEventArgs += (int nFound, ref cFoundItems oFound, string sKey) => Print(oFound);
            oEngine.oWinSettingsFoundEventArgs += (int nFound, ref cRegistryDetails oDetails) => Console.WriteLine("{0}\\{1}\\{2}", oDetails.RootKey, oDetails.RegKey, oDetails.RegValueName);
            oEngine.OnQuarantineListReceived += lsItems => lsItems.ForEach(oItem => Console.WriteLine("{0}\t{1}", oItem.SpywareName, oItem.DisplayValue));
            oEngine.oShowFileIgnoreListEvent += lsItems => lsItems.ForEach(Console.WriteLine);
            oEngine.oShowDirectoryIgnoreListEvent += lsItems => lsItems.ForEach(Console.WriteLine);
            oEngine.oAddtoIgnoreList_UpdatingEvent += Console.WriteLine;
            oEngine.oRemoveFromIgnoreList_UpdatingEvent += Console.WriteLine;
            oEngine.oShowQuarantineRestoreFinishedEvent += Console.WriteLine;
            oEngine.oShowQuarantineDeleteFinishedEvent += Console.WriteLine;

            return oEngine.RunCommandLine(args) ? 0 : 1;
        }

        private static void Print(cFoundItems oFound)
        {
            Console.WriteLine("{0}\t{1}\t{2}", oFound.SpywareName, oFound.ThreatLevel, oFound.ItemText());
        }
    }
}
