/*
 * Serializable record of a name, a description URI and a list of template strings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Service
{
    [DataContract]
    public class DSSCACertTemplate
    {
        /// <summary>
        /// Templates starts as an empty list rather than null.
        /// </summary>
        public DSSCACertTemplate()
        {
            this.Templates = new List<string>();
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string DescriptionUri { get; set; }

        [DataMember]
        public List<string> Templates { get; set; }
    }
}
