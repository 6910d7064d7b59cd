using System;
using System.Text.RegularExpressions;

namespace ScanEngine
{
    /// <summary>
    /// The operating system's name and service pack, as the logs and the version checks read them.
    /// </summary>
    public static class OSInfo
    {
        public static string Name
        {
            get { return Environment.OSVersion.VersionString; }
        }

        /// <summary>
        /// The service pack's number, 0 when there is none.
        /// </summary>
        public static int ServicePackVersion
        {
            get
            {
                Match oMatch = Regex.Match(Environment.OSVersion.ServicePack ?? string.Empty, @"\d+");
                return oMatch.Success ? Convert.ToInt32(oMatch.Value) : 0;
            }
        }
    }
}
