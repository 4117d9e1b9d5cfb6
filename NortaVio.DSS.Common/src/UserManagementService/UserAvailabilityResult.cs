/*
 * Reports whether a piece of user data is unique and whether uniqueness is required, with results
 * grouped per identifier type.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService
{
    [DataContract]
    public class UserDataUniqueResult
    {
        [DataMember]
        public string Data { get; set; }
        [DataMember]
        public bool IsUnique { get; set; }
        [DataMember]
        public bool UniqueRequired { get; set; }
    }


    [DataContract]
    public class UserIdentifiersUniqueResult
    {
        /// <summary>
        /// Keyed by IdentifierType, so each type holds at most one uniqueness result.
        /// </summary>
        [DataMember]
        public Dictionary<IdentifierType, UserDataUniqueResult> Result { get; set; }
    }
}
