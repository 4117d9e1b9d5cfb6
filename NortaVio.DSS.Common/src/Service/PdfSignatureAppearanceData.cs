/*
 * Serializable set of three strings for a PDF signature: a template id, an appearance value and a
 * reference id.
 */
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Service
{
    [DataContract]
    public class PdfSignatureAppearanceData
    {
        [DataMember]
        public string TemplateId { get; set; }
        [DataMember]
        public string Appearance { get; set; }
        [DataMember]
        public string RefId { get; set; }
    }
}
