/*
 * Data contract pairing one DSSActions value with a flag saying whether that operation needs
 * confirmation.
 */
using NortaVio.DSS.Common.Service;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService
{
    [DataContract]
    public class OperationPolicy
    {
        [DataMember]
        public DSSActions Action { get; set; }

        [DataMember]
        public bool ConfirmationRequired { get; set; }
    }
}
