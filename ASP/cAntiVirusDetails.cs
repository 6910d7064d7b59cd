using System;
using System.Collections.Generic;
using System.Management;
using ScanEngine;

namespace ASP
{
    /// <summary>
    /// The anti-virus products installed beside this program, as the Windows security centre
    /// reports them; the log sender sends them to the web service.
    /// </summary>
    public class cAntiVirusDetails
    {
        /// <summary>
        /// One anti-virus product of the security centre.
        /// </summary>
        public class cAntiVirusProduct
        {
            public string DisplayName { get; set; }
            public string InstanceGuid { get; set; }
            public string PathToSignedProductExe { get; set; }
            public string PathToSignedReportingExe { get; set; }

            /// <summary>
            /// The product's state word (enabled, definitions up to date) as the centre gives it.
            /// </summary>
            public uint ProductState { get; set; }
            public string Timestamp { get; set; }
        }

        /// <summary>
        /// The anti-virus products the security centre lists, or null when it cannot be read
        /// (no security centre, or no management service on this system).
        /// </summary>
        public List<cAntiVirusProduct> getMBMDetails()
        {
            try
            {
                List<cAntiVirusProduct> lsProducts = new List<cAntiVirusProduct>();
                using (ManagementObjectSearcher oSearcher = new ManagementObjectSearcher(@"root\SecurityCenter2", "SELECT * FROM AntiVirusProduct"))
                {
                    foreach (ManagementBaseObject oProduct in oSearcher.Get())
                    {
                        lsProducts.Add(new cAntiVirusProduct
                        {
                            DisplayName = Convert.ToString(oProduct["displayName"]),
                            InstanceGuid = Convert.ToString(oProduct["instanceGuid"]),
                            PathToSignedProductExe = Convert.ToString(oProduct["pathToSignedProductExe"]),
                            PathToSignedReportingExe = Convert.ToString(oProduct["pathToSignedReportingExe"]),
                            ProductState = Convert.ToUInt32(oProduct["productState"]),
                            Timestamp = Convert.ToString(oProduct["timestamp"])
                        });
                    }
                }
                return lsProducts;
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.getMBMDetails : {1}", this, ex.Message));
                return null;
            }
        }
    }
}
