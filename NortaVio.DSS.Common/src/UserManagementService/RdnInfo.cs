/*
 * Data contract describing one distinguished-name attribute a user fills in. It holds the OID and
 * labels, a position, minimum and maximum lengths, a required flag and an optional set of allowed
 * values.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService
{
    [DataContract]
    public class RdnInfo
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Oid { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public string StringIdentifier { get; set; }

        [DataMember]
        public int Order { get; set; }

        [DataMember]
        public int MinLength { get; set; }

        [DataMember]
        public int MaxLength { get; set; }

        [DataMember]
        public bool Required { get; set; }

        [DataMember]
        public List<string> ValueSet { get; set; }
    }
}
