using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;

namespace ASP
{
    /// <summary>
    /// The client of the product's web service: samples and false positives the user submits,
    /// the scan logs, the details of the anti-virus products and of the activation. Each call
    /// posts a form (UTF-8, application/x-www-form-urlencoded) to the service address of the
    /// program's settings (appSetting "WebServiceUrl") followed by "/" and the call's name; the
    /// form always carries the product, its version, the machine's id and the signature database
    /// version. A call succeeds when the service answers 200; its answer's text is the message.
    /// </summary>
    public class cServiceManager
    {
        /// <summary>
        /// Names of the calls, as they end the address.
        /// </summary>
        private const string SUBMIT_SAMPLE = "SubmitSample";
        private const string REPORT_FALSE_POSITIVE = "ReportFalsePositive";
        private const string SEND_LOG = "SendLog";
        private const string SEND_AV_LOG = "SendAVLog";
        private const string SEND_ACTIVATION_DETAILS = "SendActivationDetails";

        private CUtils oUtils;

        public cServiceManager()
        {
            oUtils = new CUtils();
        }

        /// <summary>
        /// The service address from the program's settings, without a closing "/".
        /// </summary>
        private static string ServiceUrl
        {
            get { return Convert.ToString(ConfigurationManager.AppSettings["WebServiceUrl"]).TrimEnd('/'); }
        }

        /// <summary>
        /// Submits a file as a sample: its name and content (base64), the user's e-mail and
        /// description.
        /// </summary>
        public bool SubmitSamplesOnServer(byte[] aFileData, string sFileName, string sEmail, string sDescription, out string sMessage)
        {
            Dictionary<string, string> dFields = new Dictionary<string, string>
            {
                { "FileName", sFileName },
                { "FileData", Convert.ToBase64String(aFileData ?? new byte[0]) },
                { "Email", sEmail },
                { "Description", sDescription }
            };
            return Call(SUBMIT_SAMPLE, dFields, out sMessage);
        }

        /// <summary>
        /// Reports a found item as a false positive: the spyware name, where it was found, the
        /// item (as XML) and the user's e-mail and description. oFoundItem may be null (the
        /// report then carries only the user's text).
        /// </summary>
        public bool ReportFalsePositives(cFoundItems oFoundItem, string sEmail, string sDescription, out string sMessage)
        {
            Dictionary<string, string> dFields = new Dictionary<string, string>
            {
                { "Email", sEmail },
                { "Description", sDescription }
            };
            if (oFoundItem != null)
            {
                dFields.Add("SpywareName", oFoundItem.SpywareName);
                dFields.Add("FoundArea", oFoundItem.FoundArea.ToString());
                dFields.Add("Item", !string.IsNullOrEmpty(oFoundItem.DisplayValue) ? oFoundItem.DisplayValue : oFoundItem.Value_1);
                dFields.Add("ItemXml", new cSerializer().SerializeObjectToXML(oFoundItem, false));
            }
            return Call(REPORT_FALSE_POSITIVE, dFields, out sMessage);
        }

        /// <summary>
        /// Sends a scan log (an XML file; a bare name is read from the log folder and gets ".xml"
        /// when it has no extension), whether the scan was stopped, and the browser add-ons and
        /// startup programs as XML.
        /// </summary>
        public bool SendLogViaWebService(string sLogFile, out string sMessage, bool bScanStopped, string sAddonsXml, string sStartupManagerXml)
        {
            sMessage = string.Empty;
            try
            {
                string sPath = sLogFile;
                if (!sPath.Contains("\\") && !Path.IsPathRooted(sPath))
                {
                    sPath = Path.Combine(oUtils.getUserAppDataLogPath(), sLogFile);
                }
                if (string.IsNullOrEmpty(Path.GetExtension(sPath)))
                {
                    sPath += ".xml";
                }

                Dictionary<string, string> dFields = new Dictionary<string, string>
                {
                    { "LogName", Path.GetFileName(sPath) },
                    { "Log", File.ReadAllText(sPath) },
                    { "ScanStopped", bScanStopped.ToString() },
                    { "Addons", sAddonsXml },
                    { "StartupItems", sStartupManagerXml }
                };
                return Call(SEND_LOG, dFields, out sMessage);
            }
            catch (Exception ex)
            {
                sMessage = ex.Message;
                oUtils.WriteToFile(string.Format("{0}.SendLogViaWebService : {1}", this, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Sends the details of the anti-virus products (XML, from cAntiVirusDetails).
        /// </summary>
        public bool Send_AV_LogViaWebService(string sAntiVirusXml, out string sMessage)
        {
            Dictionary<string, string> dFields = new Dictionary<string, string>
            {
                { "AntiVirus", sAntiVirusXml }
            };
            return Call(SEND_AV_LOG, dFields, out sMessage);
        }

        /// <summary>
        /// Sends the activation state of this copy: its key and whether it is registered,
        /// expired, and for how many days.
        /// </summary>
        public bool SendActiviationDetails(out string sMessage)
        {
            Dictionary<string, string> dFields = new Dictionary<string, string>
            {
                { "Key", cGlobal.cRegDetails.Key },
                { "Registered", cGlobal.cRegDetails.IsRegistered.ToString() },
                { "Expired", cGlobal.cRegDetails.IsExpired.ToString() },
                { "DaysLeft", cGlobal.cRegDetails.DaysLeft.ToString(CultureInfo.InvariantCulture) }
            };
            return Call(SEND_ACTIVATION_DETAILS, dFields, out sMessage);
        }

        /// <summary>
        /// Posts the form with the common fields to the service's call; false (with the reason
        /// in sMessage) when the service cannot be reached or does not answer 200.
        /// </summary>
        private bool Call(string sCall, Dictionary<string, string> dFields, out string sMessage)
        {
            sMessage = string.Empty;
            try
            {
                dFields["Product"] = oUtils.GetShortProductName();
                dFields["Version"] = cGlobal.GetApplicationVersion();
                dFields["UID"] = cGlobal.UID;
                dFields["DatabaseVersion"] = cGlobal.DATABASE_VERSION.ToString(CultureInfo.InvariantCulture);

                HttpStatusCode eStatus;
                sMessage = PostForm(ServiceUrl + "/" + sCall, dFields, out eStatus);
                return eStatus == HttpStatusCode.OK;
            }
            catch (Exception ex)
            {
                sMessage = ex.Message;
                oUtils.WriteToFile(string.Format("{0}.{1} : {2}", this, sCall, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Posts the fields as a UTF-8 form to sUrl (through the proxy of the settings) and
        /// returns the answer's text; eStatus is the answer's status. A status other than 2xx is
        /// returned as such, with its text; a failure to connect throws.
        /// </summary>
        internal static string PostForm(string sUrl, IDictionary<string, string> dFields, out HttpStatusCode eStatus)
        {
            string sForm = string.Join("&", dFields.Select(oField => Uri.EscapeDataString(oField.Key) + "=" + Uri.EscapeDataString(oField.Value ?? string.Empty)));
            byte[] aForm = Encoding.UTF8.GetBytes(sForm);

            HttpWebRequest oRequest = (HttpWebRequest)WebRequest.Create(sUrl);
            oRequest.Method = "POST";
            oRequest.ContentType = "application/x-www-form-urlencoded; charset=utf-8";
            oRequest.ContentLength = aForm.Length;
            oRequest.Timeout = oRequest.ReadWriteTimeout = cGlobal.DEFAULT_SERVICE_TIMEOUT;
            oRequest.Proxy = cGlobal.oScanSettings.LoadProxySettings();

            using (Stream oBody = oRequest.GetRequestStream())
            {
                oBody.Write(aForm, 0, aForm.Length);
            }

            HttpWebResponse oResponse;
            try
            {
                oResponse = (HttpWebResponse)oRequest.GetResponse();
            }
            catch (WebException ex)
            {
                oResponse = ex.Response as HttpWebResponse;
                if (oResponse == null)
                {
                    throw;
                }
            }

            using (oResponse)
            using (StreamReader oReader = new StreamReader(oResponse.GetResponseStream(), Encoding.UTF8))
            {
                eStatus = oResponse.StatusCode;
                return oReader.ReadToEnd();
            }
        }
    }
}
