using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using ScanEngine;
using ScanEngine.Core;

namespace ASP
{
    /// <summary>
    /// The product's licence client: it asks the licence server of the program's settings
    /// (appSetting "LicenseServerUrl") about a key, and stores a key the server accepts. The
    /// answer only reports the server's verdict: whether the copy is registered is decided at the
    /// program's start (Program.GetArmStatus), not here.
    /// </summary>
    public static class APIControllerNew
    {
        /// <summary>
        /// The call that registers a key, as it ends the server's address.
        /// </summary>
        private const string REGISTER = "register";

        /// <summary>
        /// Asks the licence server to register this copy with sKey. The form posted carries the
        /// key, the product, its version and the machine's id; the server answers with the name
        /// of a LICENSE_STATUS (ACTIVE when it accepts the key). Returns that name, or an empty
        /// string when the server cannot be reached or gives another answer.
        /// </summary>
        public static string RegisterApplicationUsingKey(string sKey)
        {
            try
            {
                string sUrl = Convert.ToString(ConfigurationManager.AppSettings["LicenseServerUrl"]).TrimEnd('/') + "/" + REGISTER;
                Dictionary<string, string> dFields = new Dictionary<string, string>
                {
                    { "Key", sKey },
                    { "Product", cGlobal.oUtils.GetShortProductName() },
                    { "Version", cGlobal.GetApplicationVersion() },
                    { "UID", cGlobal.UID }
                };

                HttpStatusCode eStatus;
                string sAnswer = cServiceManager.PostForm(sUrl, dFields, out eStatus).Trim();
                cGlobal.oUtils.WriteToFile(string.Format("APIControllerNew.RegisterApplicationUsingKey : {0} {1}", (int)eStatus, sAnswer));

                if (eStatus != HttpStatusCode.OK)
                {
                    return string.Empty;
                }

                LICENSE_STATUS eLicense;
                if (Enum.GetNames(typeof(LICENSE_STATUS)).Contains(sAnswer.ToUpperInvariant()) && Enum.TryParse(sAnswer, true, out eLicense))
                {
                    return Convert.ToString(eLicense);
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("APIControllerNew.RegisterApplicationUsingKey : {0}", ex.Message));
                return string.Empty;
            }
        }

        /// <summary>
        /// Stores a key the server accepted where the licence check reads it (registry and
        /// licence file, as APIController keeps it).
        /// </summary>
        public static void WriteSecureKeyData(string sKey)
        {
            APIController.WriteSecureKeyData(sKey);
        }
    }
}
