namespace ScanEngine.Utils
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using ScanEngine.Core;

    public partial class cFileCacheManager
    {
        /// <summary>
        /// The CRC-64 keys of the known threat paths, read once from the path signatures' cache.
        /// </summary>
        private HashSet<ulong> m_hsThreatPaths;

        /// <summary>
        /// True when the file's path is one of the known threat paths of the definitions, as the
        /// scan keeps them in its cache of path signatures (FilePaths.bin beside the database):
        /// the path is put in the scan's form (lower case, ValidateFilePath) and its CRC-64 looked
        /// up. Without that cache no path is known.
        /// </summary>
        public bool IsFileExistInCache(string sFilePath)
        {
            if (string.IsNullOrEmpty(sFilePath))
            {
                return false;
            }
            if (m_hsThreatPaths == null)
            {
                ICollection<cMalwareInfo<ulong>> hsPaths = null;
                m_hsThreatPaths = new cSerializer().DeserializeData<cMalwareInfo<ulong>>(ref hsPaths, cEnums.eDbType.FilePaths, false) && hsPaths != null
                    ? new HashSet<ulong>(hsPaths.Select(oPath => oPath.Value_1))
                    : new HashSet<ulong>();
            }

            string sPath = sFilePath.ToLower();
            ValidateFilePath(ref sPath);
            return !string.IsNullOrEmpty(sPath) && m_hsThreatPaths.Contains(Checksum.Crc64.Compute(0, Encoding.Default.GetBytes(sPath)));
        }
    }
}
