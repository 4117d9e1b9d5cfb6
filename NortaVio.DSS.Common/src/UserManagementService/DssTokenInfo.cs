/*
 * Data contract describing a user's token: numeric id, serial, owner's user name, token type as a
 * string and a free-form string-to-string parameter map.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService
{
    [DataContract]
    public class DssTokenInfo
    {
        [DataMember]
        public long Id { get; set; }

        [DataMember]
        public string Serial { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string TokenType { get; set; }
                        
        [DataMember]
        public Dictionary<string, string> Parameters { get; set; }
    }
}
