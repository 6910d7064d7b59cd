using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace BrowserCleaner
{
    /// <summary>
    /// Reads and writes the browsers' JSON files through the framework's JavaScriptSerializer.
    /// Decoded objects are Hashtables and arrays ArrayLists, so callers can change them in place
    /// and encode them again; numbers come back as int, long or decimal, and null, true and false
    /// as themselves.
    /// </summary>
    public static class JSON
    {
        /// <summary>
        /// Returns null for text that is not JSON.
        /// </summary>
        public static object JsonDecode(string sJson)
        {
            try
            {
                return ToCollections(NewSerializer().DeserializeObject(sJson));
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("JSON", "JsonDecode", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns null when the value cannot be written as JSON.
        /// </summary>
        public static string JsonEncode(object oJson)
        {
            try
            {
                return NewSerializer().Serialize(ToSerializable(oJson));
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("JSON", "JsonEncode", ex.Message);
                return null;
            }
        }

        private static JavaScriptSerializer NewSerializer()
        {
            JavaScriptSerializer oSerializer = new JavaScriptSerializer();
            // Browser profile files easily pass the 2 MB default.
            oSerializer.MaxJsonLength = int.MaxValue;
            oSerializer.RecursionLimit = 1000;
            return oSerializer;
        }

        private static object ToCollections(object oValue)
        {
            IDictionary<string, object> oDict = oValue as IDictionary<string, object>;
            if (oDict != null)
            {
                Hashtable oTable = new Hashtable();
                foreach (KeyValuePair<string, object> oItem in oDict)
                {
                    oTable[oItem.Key] = ToCollections(oItem.Value);
                }
                return oTable;
            }

            object[] oArray = oValue as object[];
            if (oArray != null)
            {
                ArrayList oList = new ArrayList();
                foreach (object oItem in oArray)
                {
                    oList.Add(ToCollections(oItem));
                }
                return oList;
            }
            return oValue;
        }

        private static object ToSerializable(object oValue)
        {
            IDictionary oDict = oValue as IDictionary;
            if (oDict != null)
            {
                Dictionary<string, object> oResult = new Dictionary<string, object>();
                foreach (DictionaryEntry oItem in oDict)
                {
                    oResult[Convert.ToString(oItem.Key)] = ToSerializable(oItem.Value);
                }
                return oResult;
            }

            if (!(oValue is string) && oValue is IEnumerable)
            {
                List<object> oResult = new List<object>();
                foreach (object oItem in (IEnumerable)oValue)
                {
                    oResult.Add(ToSerializable(oItem));
                }
                return oResult;
            }
            return oValue;
        }
    }
}
