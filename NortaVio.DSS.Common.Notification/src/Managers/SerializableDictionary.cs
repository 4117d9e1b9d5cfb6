/*
 * Lets a string-to-string dictionary round-trip through XmlSerializer as a wrapper element holding
 * one Item element per entry, with Key and Value attributes. WriteXml emits the items inside the
 * element the serializer has already opened. ReadXml copies the whole element into an XDocument,
 * deserializes every Item found at any depth and then steps the original reader past the element.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace NortaVio.DSS.Common.Notification.Managers
{
    /// <summary>
    /// ReadXml reads whatever element the reader is positioned on, whatever its name.
    /// </summary>
    [XmlRoot("Dictionary")]
    public class SerializableDictionary : Dictionary<string, string>, IXmlSerializable
    {
        public SerializableDictionary()
        {
        }

        public SerializableDictionary(IDictionary<string, string> settings) : base(settings)
        {
        }

        public SerializableDictionary(Hashtable hashtable)
        {
            foreach (var key in hashtable.Keys)
            {
                // Each key and value is cast to string, so a non-string entry throws
                // InvalidCastException, while a null value stays null.
                Add((string)key, (string)hashtable[key]);
            }
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            XDocument xmlDoc = null;
            // Disposing the subtree reader leaves the outer reader on the closing tag, or on the
            // element itself when it was empty.
            using (var innerReader = reader.ReadSubtree())
                xmlDoc = XDocument.Load(innerReader);

            // An empty Dictionary element is consumed and returns here, before ReadEndElement is reached.
            if(!xmlDoc.Root.HasElements)
            {
                // Moves past the self-closing element, which has no end tag for ReadEndElement to
                // consume.
                reader.Read();
                return;
            }

            XmlSerializer keyValueSerializer = new XmlSerializer(typeof(SerializableKeyValuePair));
            foreach (var item in xmlDoc.Descendants(XName.Get("Item")))
            {
                using (var element = item.CreateReader())
                {
                    SerializableKeyValuePair kvp = keyValueSerializer.Deserialize(element) as SerializableKeyValuePair;
                    // Add throws ArgumentException if two items share a Key.
                    Add(kvp.Key, kvp.Value);
                }
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer keyValueSerializer = new XmlSerializer(typeof(SerializableKeyValuePair));
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace stops each Item from carrying xsi
            // and xsd namespace declarations.
            ns.Add(string.Empty, string.Empty);

            foreach (var key in this.Keys)
            {
                string val = this[key];
                SerializableKeyValuePair kvp = new SerializableKeyValuePair(key, val);
                keyValueSerializer.Serialize(writer, kvp, ns);
            }
        }

        /// <summary>
        /// The root name must stay Item, because ReadXml searches for descendants with exactly that
        /// name.
        /// </summary>
        [XmlRoot("Item")]
        public class SerializableKeyValuePair
        {
            public SerializableKeyValuePair()
            {
            }

            public SerializableKeyValuePair(string key, string value)
            {
                this.Key = key;
                this.Value = value;
            }

            [XmlAttribute("Key")]
            public string Key { get; set; }
            [XmlAttribute("Value")]
            public string Value { get; set; }
        }
    }
}
