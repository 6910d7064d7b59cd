using System;
using System.Collections.Generic;
using Microsoft.Win32;
using ScanEngine.Core;

namespace ScanEngine.Updator
{
    /// <summary>
    /// The updater members the settings page and the main window call besides the check,
    /// download and install in cXUpdator.cs: the check for a PowerBundle product, the statuses of
    /// the last checks, and the support phone numbers.
    /// </summary>
    public partial class cUpdator
    {
        #region Member fields

        /// <summary>
        /// Registry value (under the product's HKLM key) that holds the support phone number;
        /// the same name followed by a language abbreviation, e.g. "SuppPhoneNoCH", holds the
        /// number for that language. cResourceManager reads them into the string resources.
        /// </summary>
        private const string REG_SUPPORT_PHONE_NO = "SuppPhoneNo";

        /// <summary>
        /// Languages that have a phone number of their own besides the default one.
        /// </summary>
        private static readonly string[] PHONE_NO_LANGUAGES = new string[] { "CH", "KR" };

        private List<cEnums.eUpdateStatus> m_LsLastUpdateCheckedStatus = new List<cEnums.eUpdateStatus>();
        private cPhoneNoDetails m_PhoneDetails;

        #endregion

        #region Properties

        /// <summary>
        /// Result of each check made through CheckForUpdateForPB since the list was last cleared,
        /// oldest first. Callers clear it before starting a new round of checks.
        /// </summary>
        public List<cEnums.eUpdateStatus> LsLastUpdateCheckedStatus
        {
            get { return m_LsLastUpdateCheckedStatus; }
            set { m_LsLastUpdateCheckedStatus = value; }
        }

        /// <summary>
        /// Support phone numbers to store with UpdateTelephoneNo. Until one is set, the first read
        /// gives the numbers already stored on this machine: the default one and those of the
        /// languages that have their own.
        /// </summary>
        public cPhoneNoDetails PhoneDetails
        {
            get
            {
                if (m_PhoneDetails == null)
                    m_PhoneDetails = ReadStoredPhoneDetails();
                return m_PhoneDetails;
            }
            set { m_PhoneDetails = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Asks the update server about a product of the PowerBundle instead of this one: the
        /// request carries that product's name, and an answer is handled like any other, so a
        /// new version of it is downloaded and run by StartDownloadUpdates. The product name of
        /// this updater is put back afterwards. The result is also added to
        /// LsLastUpdateCheckedStatus.
        /// </summary>
        /// <param name="bRaiseEvents">false checks without raising the progress events</param>
        /// <param name="oProduct">PowerBundle product to check</param>
        /// <returns>status of the check</returns>
        public cEnums.eUpdateStatus CheckForUpdateForPB(bool bRaiseEvents, cEnums.ePBProducts oProduct)
        {
            cEnums.eUpdateStatus oStatus = cEnums.eUpdateStatus.ConnectionError;
            string sOwnProductName = this.m_ProductName;
            try
            {
                this.m_ProductName = oProduct.ToString();
                oStatus = this.CheckForUpdate(bRaiseEvents);
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile(string.Format("{0}.CheckForUpdateForPB({1}) ERR : {2}", this, oProduct, ex.Message));
            }
            finally
            {
                this.m_ProductName = sOwnProductName;
                this.m_UpdateParams = this.oUtils.GetUpdateParamsBasic(this.m_ApplicationId, this.m_ProductName, this.m_CurrentUpdateVersion);
            }

            if (this.m_LsLastUpdateCheckedStatus == null)
                this.m_LsLastUpdateCheckedStatus = new List<cEnums.eUpdateStatus>();
            this.m_LsLastUpdateCheckedStatus.Add(oStatus);
            return oStatus;
        }

        /// <summary>
        /// Stores the support phone numbers where the string resources read them: the default
        /// number as "SuppPhoneNo" and each language's number as "SuppPhoneNo" + its
        /// abbreviation in upper case. A language whose number is empty has its value emptied, so
        /// the default is shown for it. True when the default number was stored and reads back
        /// as written; false when there is none or the registry refused it.
        /// </summary>
        /// <param name="oPhoneDetails">numbers to store</param>
        /// <returns>true when the numbers were stored</returns>
        public bool UpdateTelephoneNo(cPhoneNoDetails oPhoneDetails)
        {
            try
            {
                if (oPhoneDetails == null || string.IsNullOrEmpty(oPhoneDetails.DefaultPhoneNo))
                    return false;

                cGlobal.SetCommonAppDataRegistryValue(REG_SUPPORT_PHONE_NO, oPhoneDetails.DefaultPhoneNo, RegistryValueKind.String);
                if (oPhoneDetails.PhoneListForUpdate != null)
                {
                    foreach (KeyValuePair<string, string> oLanguagePhoneNo in oPhoneDetails.PhoneListForUpdate)
                    {
                        if (string.IsNullOrEmpty(oLanguagePhoneNo.Key))
                            continue;
                        cGlobal.SetCommonAppDataRegistryValue(REG_SUPPORT_PHONE_NO + oLanguagePhoneNo.Key.ToUpperInvariant(), oLanguagePhoneNo.Value ?? string.Empty, RegistryValueKind.String);
                    }
                }

                return Convert.ToString(cGlobal.GetCommonAppDataRegistryValue(REG_SUPPORT_PHONE_NO, string.Empty)) == oPhoneDetails.DefaultPhoneNo;
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile(string.Format("{0}.UpdateTelephoneNo ERR : {1}", this, ex.Message));
                return false;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The phone numbers stored on this machine; languages with no number of their own are
        /// left out of the list.
        /// </summary>
        private cPhoneNoDetails ReadStoredPhoneDetails()
        {
            cPhoneNoDetails oDetails = new cPhoneNoDetails();
            oDetails.PhoneListForUpdate = new Dictionary<string, string>();
            try
            {
                oDetails.DefaultPhoneNo = Convert.ToString(cGlobal.GetCommonAppDataRegistryValue(REG_SUPPORT_PHONE_NO, string.Empty));
                foreach (string sLanguage in PHONE_NO_LANGUAGES)
                {
                    string sPhoneNo = Convert.ToString(cGlobal.GetCommonAppDataRegistryValue(REG_SUPPORT_PHONE_NO + sLanguage, string.Empty));
                    if (!string.IsNullOrEmpty(sPhoneNo))
                        oDetails.PhoneListForUpdate[sLanguage] = sPhoneNo;
                }
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile(string.Format("{0}.ReadStoredPhoneDetails ERR : {1}", this, ex.Message));
            }
            return oDetails;
        }

        #endregion
    }
}
