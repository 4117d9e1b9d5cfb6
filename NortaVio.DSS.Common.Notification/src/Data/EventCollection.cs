/*
 * Holds event descriptions in a list that reads from and writes to an Events XML element, with one
 * Event element per item, so the collection can sit inside a larger XmlSerializer document.
 * Reading loads the whole Events subtree into an XDocument, deserializes every Event element with
 * an EventDescription serializer and appends each result. Writing serializes the items one after
 * another without namespace declarations. The indexer keyed by event type searches the list in
 * order and returns null when no item matches.
 */
using NortaVio.DSS.Common.Notification.Enums;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace NortaVio.DSS.Common.Notification.Data
{
    /// <summary>
    /// Коллекция описаний событий
    /// </summary>
    [XmlRoot("Events")]
    public class EventCollection : List<EventDescription>, IXmlSerializable
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="events">Описания событий.</param>
        public EventCollection(IReadOnlyList<EventDescription> events)
            : base(events)
        {
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public EventCollection()
        {
        }

        /// <summary>
        /// Описание события по его типу
        /// </summary>
        public EventDescription this[EventTypeEnum eventType] => Find(x => x.EventType == eventType);

        /// <summary>
        /// Returning null is the usual answer for an IXmlSerializable type that publishes no
        /// schema.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            XDocument document = null;
            // Captured before ReadSubtree, because the last step needs to know whether there is an
            // end tag to consume.
            var isEmptyElement = reader.IsEmptyElement;
            using (var subtreeReader = reader.ReadSubtree())
            {
                // ReadSubtree limits the XDocument to the Events element and leaves the outer
                // reader on that element for the end-tag step.
                document = XDocument.Load(subtreeReader);
            }

            var serializer = new XmlSerializer(typeof(EventDescription));
            // Descendants finds Event elements at any depth, not only direct children of Events.
            foreach (var element in document.Descendants("Event"))
            {
                // Each Event element gets its own reader, so the serializer sees it as a document
                // root that matches the XmlRoot("Event") of EventDescription.
                using (var elementReader = element.CreateReader())
                {
                    var eventDescription = serializer.Deserialize(elementReader) as EventDescription;
                    Add(eventDescription);
                }
            }
            // Moves past the closing Events tag (or the empty Events element) so the caller's reader
            // continues at the next node.
            if (isEmptyElement)
            {
                reader.Read();
            }
            else
            {
                reader.ReadEndElement();
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            var serializer = new XmlSerializer(typeof(EventDescription));
            var namespaces = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace stops XmlSerializer from adding its
            // default xsi and xsd declarations to each Event element.
            namespaces.Add(string.Empty, string.Empty);
            foreach (var eventDescription in this)
            {
                // Only the items are written here; the enclosing Events element is written by the
                // caller of WriteXml.
                serializer.Serialize(writer, eventDescription, namespaces);
            }
        }
    }
}
