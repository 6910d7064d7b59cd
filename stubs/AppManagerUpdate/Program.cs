// Stand-in for AppManagerUpdate.exe, another program of the product that is not in the source:
// the scheduled-scan reminder (AntiSpywarePro.Manager.exe) starts it with the scan's arguments
// when the user chooses to scan now. It hands those arguments on to the main program beside it
// (ASP.exe), whose command-line dispatch then updates and scans; it does nothing more.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace AppManagerUpdate
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            string sMain = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ASP.exe");
            string sArgs = string.Join(" ", args.Select(s => s.Contains(" ") ? "\"" + s + "\"" : s));
            Process.Start(new ProcessStartInfo(sMain, sArgs) { UseShellExecute = false });
        }
    }
}
