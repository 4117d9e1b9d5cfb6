/*
 * Data contracts for setting up an AirKey authentication key with a QR code and an expiry time.
 * The create variant adds an external user id on top of the same fields.
 */
using NortaVio.DSS.Common.Service;
using System;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService
{
    [DataContract]
    public class AirKeyAuthUpdateInfo
    {
        [DataMember]
        public string QrCode { get; set; }

        [DataMember]
        public DateTime KeyExpirationTime { get; set; }
    }

    [DataContract]
    public class AirKeyAuthCreateInfo:AirKeyAuthUpdateInfo
    {
        [DataMember]
        public string ExternalUserId { get; set; }
    }
}
