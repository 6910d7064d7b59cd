using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using ScanEngine.Data;
using ScanEngine.Updator;
using ScanEngine.Utils;

namespace ScanEngine.Core
{
    /// <summary>
    /// Reads the definitions database and turns the found items into the result lists.
    /// Each signature table is named after its eDbType and holds rows of (DataType, Value): the
    /// spyware id, and its signatures as 8-byte CRC-64 values (a BLOB) or as comma-separated
    /// texts each stored with CUtils.EncryptString. The spyware table holds (id, Name, Alias,
    /// Type, Remark), where Type is the spyware's threat level, 1 the most severe.
    /// </summary>
    public class cLoadDatabase
    {
        public delegate void delLoadResultProgress(cFoundItems oFoundItems);
        public event delLoadResultProgress oShowResultProgress;

        /// <summary>
        /// When set, each item CreateFinalList takes is also written as a line to CustomLogFilePath.
        /// </summary>
        public bool AllowStoreLogInFile { get; set; }
        public string CustomLogFilePath { get; set; }

        private CUtils oUtils = new CUtils();
        private Dictionary<int, cSpywareDetails> dSpywareDetails;

        private cSQliteFunction OpenDefinitions()
        {
            cSQliteFunction oDbf = new cSQliteFunction();
            oDbf.CreateConnection(EnumUtils.DBFileNameValueOf(cEnums.eDbType.Spyware), true, false);
            return oDbf;
        }

        /// <summary>
        /// Fills hsSet with the signatures of one type. A registry signature row becomes one entry
        /// holding all its paths in NSpyware; every other value becomes an entry of its own.
        /// </summary>
        public bool LoadData<T>(ref ICollection<cMalwareInfo<T>> hsSet, cEnums.eDbType oDbType)
        {
            try
            {
                cSQliteFunction oDbf = OpenDefinitions();

                if (!oDbf.doesTableExist(oDbType.ToString()))
                {
                    return false;
                }

                hsSet = new List<cMalwareInfo<T>>();
                DataSet ds = oDbf.SelectData("SELECT DataType, Value FROM " + oDbType);

                foreach (DataRow oRow in ds.Tables[0].Rows)
                {
                    int nId = Convert.ToInt32(oRow[0]);
                    List<T> lsValues = typeof(T) == typeof(string)
                        ? cUpdateInstall.StringToList<T>(Convert.ToString(oRow[1])).ToList()
                        : cUpdateInstall.GenByteArrayToList<T>((byte[])oRow[1]).ToList();

                    if (oDbType == cEnums.eDbType.Registry)
                    {
                        hsSet.Add(new cMalwareInfo<T> { NId = nId, NSpyware = lsValues });
                    }
                    else
                    {
                        foreach (T oValue in lsValues)
                        {
                            hsSet.Add(new cMalwareInfo<T> { NId = nId, Value_1 = oValue });
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}.LoadData({1}) : {2}", this, oDbType, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Name, category and threat level of a spyware, read from the spyware table once after
        /// ResetSpywareDetails.
        /// </summary>
        public cSpywareDetails GetSpywareDetails(int nSpywareId)
        {
            if (dSpywareDetails == null)
            {
                dSpywareDetails = new Dictionary<int, cSpywareDetails>();

                try
                {
                    cSQliteFunction oDbf = OpenDefinitions();

                    if (oDbf.doesTableExist(cEnums.eDbType.Spyware.ToString()))
                    {
                        foreach (DataRow oRow in oDbf.SelectData("SELECT id, Name, Type FROM " + cEnums.eDbType.Spyware).Tables[0].Rows)
                        {
                            short nLevel = Convert.ToInt16(oRow["Type"]);
                            dSpywareDetails[Convert.ToInt32(oRow["id"])] = new cSpywareDetails
                            {
                                SpywareId = Convert.ToUInt32(oRow["id"]),
                                SpywareName = Convert.ToString(oRow["Name"]),
                                Category = nLevel,
                                ThreatLevel = nLevel
                            };
                        }
                    }
                }
                catch (Exception ex)
                {
                    oUtils.WriteToFile(string.Format("{0}.GetSpywareDetails : {1}", this, ex.Message));
                }
            }

            cSpywareDetails oDetails;
            return dSpywareDetails.TryGetValue(nSpywareId, out oDetails) ? oDetails : null;
        }

        /// <summary>
        /// Forgets the spyware details read so far: an update may have changed the table.
        /// </summary>
        public void ResetSpywareDetails()
        {
            dSpywareDetails = null;
        }

        /// <summary>
        /// Makes the result list of one signature type ready to merge: it exists, and holds no
        /// empty entry.
        /// </summary>
        public void LoadResultSetArray<TKey>(ref Dictionary<TKey, List<cFoundItems>> dResults, cEnums.eDbType oDbType)
        {
            if (dResults == null)
            {
                dResults = new Dictionary<TKey, List<cFoundItems>>();
            }

            foreach (TKey oKey in dResults.Where(p => p.Value == null || p.Value.Count == 0).Select(p => p.Key).ToList())
            {
                dResults.Remove(oKey);
            }
        }

        /// <summary>
        /// Adds the items of one result list to the final list, grouped by spyware name, and
        /// reports each of them.
        /// </summary>
        public void CreateFinalList<TKey>(Dictionary<TKey, List<cFoundItems>> dResults, ref Dictionary<string, List<cFoundItems>> dFinalResultList)
        {
            if (dFinalResultList == null)
            {
                dFinalResultList = new Dictionary<string, List<cFoundItems>>();
            }

            foreach (cFoundItems oFoundItems in dResults.Values.SelectMany(p => p))
            {
                string sName = string.IsNullOrEmpty(oFoundItems.SpywareName) ? cGlobal.UNKNOWN_MALWARE_NAME : oFoundItems.SpywareName;

                if (!dFinalResultList.ContainsKey(sName))
                {
                    dFinalResultList.Add(sName, new List<cFoundItems>());
                }

                if (!dFinalResultList[sName].Contains(oFoundItems))
                {
                    dFinalResultList[sName].Add(oFoundItems);

                    if (oShowResultProgress != null)
                    {
                        oShowResultProgress(oFoundItems);
                    }

                    if (AllowStoreLogInFile && !string.IsNullOrEmpty(CustomLogFilePath))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(CustomLogFilePath)));
                        File.AppendAllText(CustomLogFilePath, string.Format("{0}\t{1}\t{2}{3}", sName, oFoundItems.FoundType, oFoundItems.Value_1, Environment.NewLine));
                    }
                }
            }
        }
    }
}
