using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using ScanEngine.Utils;

namespace ScanEngine.Core
{
    /// <summary>
    /// Keeps each signature set in a cache file "&lt;type&gt;.bin" beside the definitions database,
    /// so a scan need not read the database again, and writes and reads results and reports as
    /// XML.
    /// </summary>
    public class cSerializer
    {
        private CUtils oUtils = new CUtils();

        private static string BinFilePath(cEnums.eDbType oDbType)
        {
            return Path.Combine(cGlobal.DATABASE_PATH, oDbType + ".bin");
        }

        /// <summary>
        /// Reads the cached set; false when there is none, it cannot be read, or the database
        /// is new so the cache is out of date.
        /// </summary>
        public bool DeserializeData<T>(ref ICollection<T> hsSet, cEnums.eDbType oDbType, bool bDatabaseNew)
        {
            string sFile = BinFilePath(oDbType);

            if (bDatabaseNew || !File.Exists(sFile))
            {
                return false;
            }

            try
            {
                using (FileStream oStream = File.OpenRead(sFile))
                {
                    hsSet = (ICollection<T>)new BinaryFormatter().Deserialize(oStream);
                }
                return true;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}.DeserializeData({1}) : {2}", this, oDbType, ex.Message));
                return false;
            }
        }

        public bool SerializeData<T>(ref ICollection<T> hsSet, cEnums.eDbType oDbType)
        {
            try
            {
                Directory.CreateDirectory(cGlobal.DATABASE_PATH);
                using (FileStream oStream = File.Create(BinFilePath(oDbType)))
                {
                    new BinaryFormatter().Serialize(oStream, hsSet);
                }
                return true;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}.SerializeData({1}) : {2}", this, oDbType, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the cache file of one signature type from the definitions database.
        /// </summary>
        public bool SerializeDataFromDB<T>(cEnums.eDbType oDbType)
        {
            ICollection<cMalwareInfo<T>> hsSet = null;
            return new cLoadDatabase().LoadData<T>(ref hsSet, oDbType) && SerializeData<cMalwareInfo<T>>(ref hsSet, oDbType);
        }

        public bool SerializeToXML<TKey, TValue>(Dictionary<TKey, TValue> dItems, string sFile)
        {
            try
            {
                using (StreamWriter oWriter = new StreamWriter(sFile, false, Encoding.UTF8))
                {
                    new XmlSerializer(typeof(SerializableDictionary<TKey, TValue>)).Serialize(oWriter, new SerializableDictionary<TKey, TValue>(dItems));
                }
                return true;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}.SerializeToXML({1}) : {2}", this, sFile, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Reads a list written by SerializeToXML; true when it holds at least one entry.
        /// </summary>
        public bool DeserializeFromXML<TKey, TValue>(ref Dictionary<TKey, TValue> dItems, string sFile)
        {
            try
            {
                using (StreamReader oReader = new StreamReader(sFile))
                {
                    dItems = new Dictionary<TKey, TValue>((SerializableDictionary<TKey, TValue>)new XmlSerializer(typeof(SerializableDictionary<TKey, TValue>)).Deserialize(oReader));
                }
                return dItems.Count > 0;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}.DeserializeFromXML({1}) : {2}", this, sFile, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// The object as XML text, with or without the XML declaration.
        /// </summary>
        public string SerializeObjectToXML(object oObject, bool bWithDeclaration)
        {
            StringBuilder oXml = new StringBuilder();

            using (XmlWriter oWriter = XmlWriter.Create(oXml, new XmlWriterSettings { OmitXmlDeclaration = !bWithDeclaration }))
            {
                new XmlSerializer(oObject.GetType()).Serialize(oWriter, oObject);
            }

            return oXml.ToString();
        }
    }
}
