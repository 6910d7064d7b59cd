// Stand-in for the product's log/sample web service (see Program.cs). It takes the calls that
// cServiceManager posts - POST /service/<call> with a UTF-8 form (application/x-www-form-urlencoded),
// the calls being SubmitSample, ReportFalsePositive, SendLog, SendAVLog and SendActivationDetails -
// and stores what each one carries in the folder it is given, one file per request:
//   <yyyyMMdd-HHmmss-fff>-<n>-<call>.xml   <request call="..." received="..."><field name="...">value</field>...</request>
// with every field as it came (a submitted file is the base64 field FileData, a log the XML text
// of the field Log). It answers 200 with the stored file's name as text; another call under
// /service/ gets 404.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace Servers
{
    public sealed class cWebService : IServerPart
    {
        private const string SERVICE_PATH = "/service/";

        private static readonly string[] CALLS = { "SubmitSample", "ReportFalsePositive", "SendLog", "SendAVLog", "SendActivationDetails" };

        private readonly string m_Folder;
        private int m_nRequest;

        public cWebService(string sFolder)
        {
            m_Folder = Path.GetFullPath(sFolder);
        }

        public bool Answers(string sPath)
        {
            return sPath.StartsWith(SERVICE_PATH, StringComparison.OrdinalIgnoreCase);
        }

        public void Answer(HttpListenerContext oContext)
        {
            string sCall = CALLS.FirstOrDefault(c => c.Equals(oContext.Request.Url.AbsolutePath.Substring(SERVICE_PATH.Length), StringComparison.OrdinalIgnoreCase));
            if (sCall == null || oContext.Request.HttpMethod != "POST")
            {
                oContext.Response.StatusCode = 404;
                return;
            }

            List<KeyValuePair<string, string>> lsFields = ReadForm(oContext.Request);
            XElement oRequest = new XElement("request",
                new XAttribute("call", sCall),
                new XAttribute("received", DateTime.Now.ToString("s", CultureInfo.InvariantCulture)),
                lsFields.Select(f => new XElement("field", new XAttribute("name", f.Key), f.Value)));

            Directory.CreateDirectory(m_Folder);
            string sName = string.Format("{0:yyyyMMdd-HHmmss-fff}-{1}-{2}.xml", DateTime.Now, Interlocked.Increment(ref m_nRequest), sCall);
            oRequest.Save(Path.Combine(m_Folder, sName));
            Console.WriteLine("{0}: {1} field(s) stored in {2}", sCall, lsFields.Count, sName);

            byte[] abAnswer = Encoding.UTF8.GetBytes(sName);
            oContext.Response.ContentType = "text/plain; charset=utf-8";
            oContext.Response.ContentLength64 = abAnswer.Length;
            oContext.Response.OutputStream.Write(abAnswer, 0, abAnswer.Length);
        }

        /// <summary>
        /// The fields of a request's UTF-8 form body, in their order ("+" is a space).
        /// </summary>
        internal static List<KeyValuePair<string, string>> ReadForm(HttpListenerRequest oRequest)
        {
            string sBody;
            using (StreamReader oReader = new StreamReader(oRequest.InputStream, Encoding.UTF8))
            {
                sBody = oReader.ReadToEnd();
            }
            return sBody.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(sPair => sPair.Split(new[] { '=' }, 2))
                .Select(asPair => new KeyValuePair<string, string>(Unescape(asPair[0]), asPair.Length > 1 ? Unescape(asPair[1]) : string.Empty))
                .ToList();
        }

        private static string Unescape(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }
    }
}
