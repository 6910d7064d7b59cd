/*
 * A Dictionary that both XmlSerializer and ISerializable-based serializers can persist. For
 * ISerializable it stores a count plus one pair per entry and rebuilds the dictionary from them.
 * For XML it writes each pair as an Item element holding a Key and a Value. Each key and value is
 * serialized by a cached XmlSerializer for its type, and the same layout is read back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace ScanEngine.Utils
{
    [Serializable]
    public class SerializableDictionary<TKey, TVal> : Dictionary<TKey, TVal>, IXmlSerializable, ISerializable
    {
        public SerializableDictionary()
            : base()
        {
        }

        public SerializableDictionary(IDictionary<TKey, TVal> dictionary)
            : base(dictionary)
        {
        }

        public SerializableDictionary(IEqualityComparer<TKey> comparer)
            : base(comparer)
        {
        }

        public SerializableDictionary(int capacity)
            : base(capacity)
        {
        }

        public SerializableDictionary(IDictionary<TKey, TVal> dictionary, IEqualityComparer<TKey> comparer)
            : base(dictionary, comparer)
        {
        }

        public SerializableDictionary(int capacity, IEqualityComparer<TKey> comparer)
            : base(capacity, comparer)
        {
        }

        #region ISerializable Members

        /// <summary>
        /// Rebuilds the dictionary from pairs stored as Item0 up to Item{ItemCount-1}. The base is
        /// built with its default comparer, so a comparer given at construction is not restored. A
        /// repeated key makes Add throw.
        /// </summary>
        protected SerializableDictionary(SerializationInfo info, StreamingContext context) 
        {

            int itemCount = info.GetInt32("ItemCount");
            for (int i = 0; i < itemCount; i++)
            {
                KeyValuePair<TKey, TVal> kvp = (KeyValuePair<TKey, TVal>)info.GetValue(String.Format("Item{0}", i), typeof(KeyValuePair<TKey, TVal>));
                this.Add(kvp.Key, kvp.Value);
            }
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Example: two pairs are stored as ItemCount 2, Item0 and Item1, in enumeration order.
            info.AddValue("ItemCount", this.Count);
            int itemIdx = 0;
            foreach (KeyValuePair<TKey, TVal> kvp in this)
            {
                info.AddValue(String.Format("Item{0}", itemIdx), kvp, typeof(KeyValuePair<TKey, TVal>));
                itemIdx++;
            }
        }

        #endregion

        #region IXmlSerializable Members

        /// <summary>
        /// Writes only the entries; the enclosing element is written by the caller. The empty
        /// namespace mapping keeps xsi and xsd declarations off each key and value.
        /// </summary>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", "");

            foreach (KeyValuePair<TKey, TVal> kvp in this)
            {
                writer.WriteStartElement("Item");
                writer.WriteStartElement("Key");
                KeySerializer.Serialize(writer, kvp.Key, ns);
                writer.WriteEndElement();
                writer.WriteStartElement("Value");
                ValueSerializer.Serialize(writer, kvp.Value, ns);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // An empty container element such as <Dict /> means zero entries. It is consumed
            // here so the caller resumes at the following node.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            // Move past container
            if (!reader.Read())
            {
                throw new XmlException("Error in Deserialization of Dictionary");
            }

            // Each pass reads one Item with its Key and Value. For example, a Key holding
            // <string>a</string> and a Value holding <int>1</int> adds "a" mapped to 1.
            // MoveToContent skips whitespace, so the loop stops at the container's end tag.
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.ReadStartElement("Item");

                reader.ReadStartElement("Key");
                TKey key = (TKey)KeySerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement("Value");
                TVal value = (TVal)ValueSerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadEndElement();

                // A duplicate key throws here and stops the read part-way.
                this.Add(key, value);

                reader.MoveToContent();
            }

            // Read past last bit
            reader.ReadEndElement();

        }

        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        XmlSerializer valueSerializer;

        /// <summary>
        /// Created on first use and reused for every value in this instance; KeySerializer below
        /// does the same for keys.
        /// </summary>
        protected XmlSerializer ValueSerializer
        {
            get
            {
                if (valueSerializer == null)
                {
                    valueSerializer = new XmlSerializer(typeof(TVal));
                }
                return valueSerializer;
            }
        }

        XmlSerializer keySerializer;

        private XmlSerializer KeySerializer
        {
            get
            {
                if (keySerializer == null)
                {
                    keySerializer = new XmlSerializer(typeof(TKey));
                }
                return keySerializer;
            }
        }


        #endregion
    }
}
