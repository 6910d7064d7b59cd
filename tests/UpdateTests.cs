using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using ScanDll;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Updator;
using ScanEngine.Utils;
using Servers;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The updater against the update server stand-in (stubs/Servers), started here on a free port
    /// of 127.0.0.1 with a folder of update files. The updater takes the server's address from the
    /// settings (App.config) with that port. The database version it sends is kept in a table and
    /// field whose names are hidden strings, so the databases here hold it under those tokens.
    /// </summary>
    public class UpdateTests : IDisposable
    {
        private static readonly string DefinitionsFile = Path.Combine(ScanEngine.cGlobal.DATABASE_PATH, "spyware.db");
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "updatejob-" + Guid.NewGuid().ToString("N"));
        private readonly string m_ServerFolder;
        private readonly cServer m_Server;
        private readonly int m_Port;

        public UpdateTests()
        {
            m_ServerFolder = Path.Combine(m_Folder, "server");
            Directory.CreateDirectory(m_ServerFolder);
            TcpListener oFree = new TcpListener(IPAddress.Loopback, 0);
            oFree.Start();
            m_Port = ((IPEndPoint)oFree.LocalEndpoint).Port;
            oFree.Stop();
            m_Server = new cServer(m_Port, new cUpdateServer(m_ServerFolder));
            m_Server.Start();
        }

        public void Dispose()
        {
            m_Server.Dispose();
            Directory.Delete(m_Folder, true);
        }

        private cUpdator Updator()
        {
            cUpdator oUpdator = new cUpdator { LocalSavePath = Path.Combine(m_Folder, "download") };
            Assert.StartsWith("http://127.0.0.1:", oUpdator.UpdateUrl);
            oUpdator.UpdateUrl = new UriBuilder(oUpdator.UpdateUrl) { Port = m_Port }.Uri.ToString();
            return oUpdator;
        }

        private static void SetVersion(uint nVersion)
        {
            using (SQLiteConnection oConnection = new SQLiteConnection("Data Source=" + DefinitionsFile))
            {
                oConnection.Open();
                string sTable = cStrings.Get(1427678), sField = cStrings.Get(1427712);
                new SQLiteCommand(string.Format("CREATE TABLE IF NOT EXISTS {0}({1} INTEGER); DELETE FROM {0}; INSERT INTO {0} VALUES ({2})", sTable, sField, nVersion), oConnection).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Puts the definitions database, packed in a RAR archive, on the server under sName.
        /// </summary>
        private void Publish(string sName)
        {
            File.WriteAllBytes(Path.Combine(m_ServerFolder, sName), StoredRar.Build("spyware.db", File.ReadAllBytes(DefinitionsFile)));
        }

        [Fact]
        public void CheckForUpdate_SaysUpToDate_NewUpdate_OrConnectionError()
        {
            using (new Definitions())
            {
            }
            SetVersion(5);
            Publish("full5.rar");
            cUpdator oUpdator = Updator();

            Assert.Equal(cEnums.eUpdateStatus.UptoDate, oUpdator.CheckForUpdate());
            Assert.Equal(5u, oUpdator.CurrentUpdateVersion);

            Publish("daily6.rar");
            Assert.Equal(cEnums.eUpdateStatus.NewUpdateAvailable, oUpdator.CheckForUpdate());

            m_Server.Dispose();
            Assert.Equal(cEnums.eUpdateStatus.ConnectionError, oUpdator.CheckForUpdate());
        }

        [Fact]
        public void StartDownloadUpdates_FetchesEachFile_AndRefusesOneWhoseHashDiffers()
        {
            using (new Definitions())
            {
            }
            SetVersion(5);
            Publish("full6.rar");
            Publish("daily7.rar");
            cUpdator oUpdator = Updator();
            Assert.Equal(cEnums.eUpdateStatus.NewUpdateAvailable, oUpdator.CheckForUpdate());

            List<int> lsFilesDone = new List<int>();
            int nChunks = 0;
            bool? bSuccess = null;
            oUpdator.oShowUpdateTotalProgress += o => lsFilesDone.Add(o.Progress);
            oUpdator.oShowUpdateProgress += o => nChunks++;
            oUpdator.oShowUpdateFinishedEvent += (sMessage, bNewLine, bDone) => bSuccess = bDone;
            File.AppendAllText(Path.Combine(m_ServerFolder, "daily7.rar"), "changed after the check");
            oUpdator.StartDownloadUpdates();

            foreach (string sName in new[] { "full6.rar", "daily7.rar" })
            {
                Assert.Equal(File.ReadAllBytes(Path.Combine(m_ServerFolder, sName)), File.ReadAllBytes(Path.Combine(oUpdator.LocalSavePath, sName)));
            }
            Assert.Equal(new[] { 1, 2 }, lsFilesDone);
            Assert.True(nChunks >= 2);
            Assert.False(bSuccess);
            uint nVersion;
            string sDate;
            oUpdator.GetDatabaseVersionDetails(out nVersion, out sDate);
            Assert.Equal(5u, nVersion);
        }

        [Fact]
        public void InstalledDatabaseUpdate_LetsTheScanFindAFileByItsSignature()
        {
            string sFile = Path.Combine(m_Folder, "payload.exe");
            File.Copy(typeof(UpdateTests).Assembly.Location, sFile);
            cScanFile oSignature = new cScanFile { FileName = sFile };
            oSignature.ScanFile();
            ulong uSignature = oSignature.SignatureType == eSignatureType.Md5 ? oSignature.Md5Signature : oSignature.Signature;

            using (new Definitions().Spyware(61, "Test.Update", 1).Crc("FileSignature", 61, uSignature))
            {
            }
            SetVersion(6);
            Publish("full6.rar");
            // The old database lists another file, so the engine has read its spyware names
            // before the update; the same engine scans again after it.
            string sOther = Path.Combine(m_Folder, "other.txt");
            File.WriteAllText(sOther, "other");
            using (new Definitions().Spyware(1, "Test.Old", 1).Crc("FilePaths", 1, Definitions.PathKey(sOther)))
            {
            }
            SetVersion(5);
            cScanEngine oEngine = new cScanEngine { ScanType = cEnums.eScanType.CustomScan, CustomFilePathList = new[] { sFile, sOther }, AllowScanFileSystem = true };
            Assert.Empty(Scan(oEngine));
            Assert.True(oEngine.DFinalResultList.ContainsKey("Test.Old"));

            cUpdator oUpdator = Updator();
            bool? bSuccess = null;
            oUpdator.oShowUpdateFinishedEvent += (sMessage, bNewLine, bDone) => bSuccess = bDone;
            Assert.Equal(cEnums.eUpdateStatus.NewUpdateAvailable, oUpdator.CheckForUpdate());
            oUpdator.StartDownloadUpdates();
            Assert.True(bSuccess);
            Assert.Equal(6u, oUpdator.CurrentUpdateVersion);
            Assert.Equal(cEnums.eUpdateStatus.UptoDate, oUpdator.CheckForUpdate());

            ICollection<cMalwareInfo<ulong>> hsCached = null;
            Assert.True(new cSerializer().DeserializeData(ref hsCached, cEnums.eDbType.FileSignature, false));
            Assert.Contains(hsCached, o => o.NId == 61 && o.Value_1 == uSignature);
            Assert.Equal(sFile, Scan(oEngine).Single().Value_1);

            // A complete database without its Registry table gives no cache for it: that update fails.
            using (SQLiteConnection oConnection = new SQLiteConnection("Data Source=" + DefinitionsFile))
            {
                oConnection.Open();
                new SQLiteCommand("DROP TABLE Registry", oConnection).ExecuteNonQuery();
            }
            SetVersion(7);
            Publish("full7.rar");
            SetVersion(6);
            oUpdator = Updator();
            oUpdator.oShowUpdateFinishedEvent += (sMessage, bNewLine, bDone) => bSuccess = bDone;
            Assert.Equal(cEnums.eUpdateStatus.NewUpdateAvailable, oUpdator.CheckForUpdate());
            oUpdator.StartDownloadUpdates();
            Assert.False(bSuccess);
        }

        /// <summary>
        /// What a scan finds as Test.Update, from the cached signature sets.
        /// </summary>
        private static List<cFoundItems> Scan(cScanEngine oEngine)
        {
            oEngine.ResetAllResults();
            oEngine.StartScan();
            List<cFoundItems> lsItems;
            return oEngine.DFinalResultList != null && oEngine.DFinalResultList.TryGetValue("Test.Update", out lsItems) ? lsItems : new List<cFoundItems>();
        }

        [Fact]
        public void UpdateInstall_MergesADailyDatabaseIntoTheCompleteOne()
        {
            CUtils oUtils = new CUtils();
            using (new Definitions().Spyware(1, "Test.Kept", 1).Spyware(2, "Test.Renamed.Old", 2)
                .Crc("FileSignature", 1, 0x11).Text("Cookies", 1, "kept.example"))
            {
            }

            string sDaily = Path.Combine(m_Folder, "daily.db");
            using (SQLiteConnection oDaily = new SQLiteConnection("Data Source=" + sDaily))
            {
                oDaily.Open();
                SQLiteCommand oCommand = new SQLiteCommand(
                    "CREATE TABLE Spyware(Replaces INTEGER, id INTEGER, Name TEXT, Alias TEXT, Type INTEGER, Remark TEXT);" +
                    "CREATE TABLE FileSignature(DataType INTEGER, Value BLOB); CREATE TABLE Folders(DataType INTEGER, Value BLOB);" +
                    "CREATE TABLE Cookies(DataType INTEGER, Value TEXT);" +
                    "INSERT INTO Spyware VALUES (2, 2, 'Test.Renamed', '', 2, ''), (3, 3, 'Test.New', '', 1, '');" +
                    "INSERT INTO FileSignature VALUES (1, @p0), (3, @p1); INSERT INTO Folders VALUES (3, @p2);" +
                    "INSERT INTO Cookies VALUES (1, @p3), (3, @p4)", oDaily);
                oCommand.Parameters.AddWithValue("@p0", BitConverter.GetBytes(0x12UL));
                oCommand.Parameters.AddWithValue("@p1", BitConverter.GetBytes(0x31UL).Concat(BitConverter.GetBytes(0x32UL)).ToArray());
                oCommand.Parameters.AddWithValue("@p2", BitConverter.GetBytes(0x33UL));
                oCommand.Parameters.AddWithValue("@p3", oUtils.EncryptString("more.example"));
                oCommand.Parameters.AddWithValue("@p4", oUtils.EncryptString("new.example"));
                oCommand.ExecuteNonQuery();
            }

            cUpdateInstall oInstall = new cUpdateInstall();
            oInstall.InitialzeConnection(sDaily, DefinitionsFile);
            string sFail;
            Assert.True(oInstall.InsertSpywareMaster(cEnums.eDbType.Spyware, out sFail), sFail);
            Dictionary<int, List<ulong>> dCrc = null, dSafeCrc = null, dFolders = null;
            Assert.True(oInstall.InsertCRCIncUpdate(cEnums.eDbType.FileSignature, out sFail, ref dCrc, ref dSafeCrc), sFail);
            oInstall.CommitDataInMainDbCrc(cEnums.eDbType.FileSignature, ref dCrc);
            Dictionary<int, List<string>> dText = null, dSafeText = null;
            Assert.True(oInstall.InsertStringIncUpdate(cEnums.eDbType.Cookies, out sFail, ref dText, ref dSafeText), sFail);
            oInstall.CommitDataInMainDbString(cEnums.eDbType.Cookies, ref dText);
            Assert.True(oInstall.DeleteTableInCompDB<ulong>("Folders"));
            Assert.True(oInstall.CreateTableInCompDB<ulong>(cEnums.eDbType.Folders));
            Assert.True(oInstall.InsertCRCIncUpdateSafe(cEnums.eDbType.Folders, out sFail, ref dFolders), sFail);
            oInstall.CommitDataInMainDbCrc(cEnums.eDbType.Folders, ref dFolders);

            cLoadDatabase oLoad = new cLoadDatabase();
            Assert.Equal(new[] { "Test.Kept", "Test.Renamed", "Test.New" }, new[] { 1, 2, 3 }.Select(n => oLoad.GetSpywareDetails(n).SpywareName));
            ICollection<cMalwareInfo<ulong>> hsSignatures = null, hsFolders = null;
            ICollection<cMalwareInfo<string>> hsCookies = null;
            Assert.True(oLoad.LoadData(ref hsSignatures, cEnums.eDbType.FileSignature));
            Assert.True(oLoad.LoadData(ref hsFolders, cEnums.eDbType.Folders));
            Assert.True(oLoad.LoadData(ref hsCookies, cEnums.eDbType.Cookies));
            Assert.Equal(new[] { "1:11", "1:12", "3:31", "3:32" }, hsSignatures.Select(o => o.NId + ":" + o.Value_1.ToString("x")).OrderBy(s => s));
            Assert.Equal(new[] { "3:33" }, hsFolders.Select(o => o.NId + ":" + o.Value_1.ToString("x")));
            Assert.Equal(new[] { "1:kept.example", "1:more.example", "3:new.example" }, hsCookies.Select(o => o.NId + ":" + o.Value_1).OrderBy(s => s));
        }
    }
}
