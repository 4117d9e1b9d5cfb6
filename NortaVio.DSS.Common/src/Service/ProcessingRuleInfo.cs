/*
 * Serializable rule tying an ID and a signature format to document formats and to parameters keyed
 * by SignatureParams.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Service
{
    [DataContract]
    public class ProcessingRuleInfo
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public SignatureType Format { get; set; }

        /// <summary>
        /// Both collections default to null, not empty, so check for null before iterating.
        /// </summary>
        [DataMember]
        public List<string> DocumentsFormats { get; set; } = null;

        [DataMember]
        public Dictionary<SignatureParams, string> Parameters { get; set; } = null;
    }
}
