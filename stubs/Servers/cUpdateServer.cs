// Stand-in for the product's update server (see Program.cs). It answers the check request that
// cUpdator (cXUpdator.cs) sends and serves the update files, both made from the files of the
// folder it is given, read again at each request:
//   full<N>.<ext>    a complete definitions database of version N (update type 1)
//   daily<N>.<ext>   an incremental database update to version N (update type 0)
//   setup<V>.exe     a program update to program version V, e.g. setup1.0.1.0.exe (type 2)
// Check: GET /update?product=<name>&version=<program version>&db=<database version> (the query is
// the client's UpdateParameterBasic setting). The answer is the INI text cUpdator reads: the newest
// program update above the asking version, if any, and the database updates above the asking
// version - the newest complete database above it, if any, and the incremental ones after that -
// oldest first, each with its URL, size in bytes, type and SHA-1 (lower-case hex). Its section and
// key names are hidden strings: with the string-store stand-in they are the tokens the client
// reads, so the answer uses the same tokens (cStrings.Get of the same ids). The client lower-cases
// the answer, so file names are matched without regard to case.
// Files: GET /update/files/<name> sends the file with its Content-Length.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using ScanEngine.Updator;

namespace Servers
{
    public sealed class cUpdateServer : IServerPart
    {
        #region Hidden names of the answer

        /// <summary>Section of the program update; its first key set means there is one.</summary>
        private static readonly string APP_SECTION = cStrings.Get(1428206);
        private static readonly string APP_VERSION = cStrings.Get(1428232);
        private static readonly string APP_URL = cStrings.Get(1428266);
        private static readonly string APP_SIZE = cStrings.Get(1428292);

        /// <summary>Section of the database updates: the count, then per update n (from 1) the URL
        /// under the key "n" and the size, type and SHA-1 under their key followed by n.</summary>
        private static readonly string DB_SECTION = cStrings.Get(1428432);
        private static readonly string DB_COUNT = cStrings.Get(1428452);
        private static readonly string DB_SIZE = cStrings.Get(1428478);
        private static readonly string DB_TYPE = cStrings.Get(1428490);

        /// <summary>SHA-1 key of both sections.</summary>
        private static readonly string SHA1_KEY = cStrings.Get(1428392);

        #endregion

        private const string CHECK_PATH = "/update";
        private const string FILES_PATH = "/update/files/";
        private const int TYPE_INCREMENTAL = 0, TYPE_COMPLETE = 1;

        private static readonly Regex DB_FILE = new Regex(@"^(full|daily)(\d+)\.\w+$", RegexOptions.IgnoreCase);
        private static readonly Regex APP_FILE = new Regex(@"^setup(\d+(\.\d+){1,3})\.exe$", RegexOptions.IgnoreCase);

        private readonly string m_Folder;

        public cUpdateServer(string sFolder)
        {
            m_Folder = Path.GetFullPath(sFolder);
        }

        public bool Answers(string sPath)
        {
            return sPath.Equals(CHECK_PATH, StringComparison.OrdinalIgnoreCase) || sPath.StartsWith(FILES_PATH, StringComparison.OrdinalIgnoreCase);
        }

        public void Answer(HttpListenerContext oContext)
        {
            string sPath = oContext.Request.Url.AbsolutePath;
            if (sPath.Equals(CHECK_PATH, StringComparison.OrdinalIgnoreCase))
            {
                byte[] abAnswer = Encoding.UTF8.GetBytes(CheckAnswer(oContext.Request));
                oContext.Response.ContentType = "text/plain; charset=utf-8";
                oContext.Response.ContentLength64 = abAnswer.Length;
                oContext.Response.OutputStream.Write(abAnswer, 0, abAnswer.Length);
                return;
            }

            string sName = Uri.UnescapeDataString(sPath.Substring(FILES_PATH.Length));
            string sFile = Files().FirstOrDefault(f => Path.GetFileName(f).Equals(sName, StringComparison.OrdinalIgnoreCase));
            if (sFile == null)
            {
                oContext.Response.StatusCode = 404;
                return;
            }

            using (FileStream oFile = File.OpenRead(sFile))
            {
                oContext.Response.ContentType = "application/octet-stream";
                oContext.Response.ContentLength64 = oFile.Length;
                try
                {
                    oFile.CopyTo(oContext.Response.OutputStream);
                }
                catch (Exception ex) when (ex is IOException || ex is HttpListenerException)
                {
                    // the client read the headers only (cUpdator asks once for the length)
                }
            }
        }

        /// <summary>
        /// The INI text for a check from a program and database of the versions the request names.
        /// </summary>
        private string CheckAnswer(HttpListenerRequest oRequest)
        {
            uint nDbVersion;
            uint.TryParse(oRequest.QueryString["db"], out nDbVersion);
            Version oAppVersion;
            Version.TryParse(oRequest.QueryString["version"] ?? string.Empty, out oAppVersion);
            string sFilesUrl = string.Format("http://{0}{1}", oRequest.Url.Authority, FILES_PATH);

            StringBuilder sbIni = new StringBuilder();

            string sSetup = Files().Where(f => APP_FILE.IsMatch(Path.GetFileName(f)))
                .OrderBy(f => AppVersion(f)).LastOrDefault(f => oAppVersion != null && AppVersion(f) > oAppVersion);
            if (sSetup != null)
            {
                sbIni.AppendFormat("[{0}]\r\n", APP_SECTION);
                sbIni.AppendFormat("{0}={1}\r\n", APP_VERSION, AppVersion(sSetup));
                sbIni.AppendFormat("{0}={1}{2}\r\n", APP_URL, sFilesUrl, Uri.EscapeDataString(Path.GetFileName(sSetup)));
                sbIni.AppendFormat("{0}={1}\r\n", APP_SIZE, new FileInfo(sSetup).Length);
                sbIni.AppendFormat("{0}={1}\r\n", SHA1_KEY, Sha1(sSetup));
            }

            List<string> lsNewer = Files().Where(f => DB_FILE.IsMatch(Path.GetFileName(f)) && DbVersion(f) > nDbVersion).OrderBy(DbVersion).ToList();
            string sComplete = lsNewer.LastOrDefault(f => DbType(f) == TYPE_COMPLETE);
            if (sComplete != null)
            {
                lsNewer = lsNewer.Where(f => f == sComplete || (DbType(f) == TYPE_INCREMENTAL && DbVersion(f) > DbVersion(sComplete))).ToList();
            }

            sbIni.AppendFormat("[{0}]\r\n", DB_SECTION);
            sbIni.AppendFormat("{0}={1}\r\n", DB_COUNT, lsNewer.Count);
            for (int n = 1; n <= lsNewer.Count; n++)
            {
                string sFile = lsNewer[n - 1];
                sbIni.AppendFormat("{0}={1}{2}\r\n", n, sFilesUrl, Uri.EscapeDataString(Path.GetFileName(sFile)));
                sbIni.AppendFormat("{0}{1}={2}\r\n", DB_SIZE, n, new FileInfo(sFile).Length);
                sbIni.AppendFormat("{0}{1}={2}\r\n", DB_TYPE, n, DbType(sFile));
                sbIni.AppendFormat("{0}{1}={2}\r\n", SHA1_KEY, n, Sha1(sFile));
            }

            Console.WriteLine("check {0} -> {1} database update(s){2}", oRequest.Url.Query, lsNewer.Count, sSetup == null ? string.Empty : ", program update " + Path.GetFileName(sSetup));
            return sbIni.ToString();
        }

        private IEnumerable<string> Files()
        {
            return Directory.Exists(m_Folder) ? Directory.GetFiles(m_Folder) : new string[0];
        }

        private static uint DbVersion(string sFile)
        {
            return uint.Parse(DB_FILE.Match(Path.GetFileName(sFile)).Groups[2].Value);
        }

        private static int DbType(string sFile)
        {
            return DB_FILE.Match(Path.GetFileName(sFile)).Groups[1].Value.Equals("full", StringComparison.OrdinalIgnoreCase) ? TYPE_COMPLETE : TYPE_INCREMENTAL;
        }

        private static Version AppVersion(string sFile)
        {
            return new Version(APP_FILE.Match(Path.GetFileName(sFile)).Groups[1].Value);
        }

        private static string Sha1(string sFile)
        {
            using (SHA1 oSha1 = SHA1.Create())
            using (FileStream oFile = File.OpenRead(sFile))
            {
                return string.Concat(oSha1.ComputeHash(oFile).Select(b => b.ToString("x2")));
            }
        }
    }
}
