/*
 * Data contracts for setting up a mobile authentication key. The update form carries a QR code and
 * the key expiry, and the create form adds an external user id. Each Ex variant adds an XML
 * KeyInfo string to its base.
 */
using System;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService
{
    [DataContract]
    public class MobileAuthUpdateInfo
    {
        [DataMember]
        public string QrCode { get; set; }

        [DataMember]
        public DateTime KeyExpirationTime { get; set; }
    }

    [DataContract]
    public class MobileAuthCreateInfo : MobileAuthUpdateInfo
    {
        [DataMember]
        public string ExternalUserId { get; set; }
    }

    [DataContract]
    public class MobileAuthUpdateInfoEx : MobileAuthUpdateInfo
    {
        [DataMember]
        public string XmlKeyInfo { get; set; }
    }

    [DataContract]
    public class MobileAuthCreateInfoEx : MobileAuthCreateInfo
    {
        [DataMember]
        public string XmlKeyInfo { get; set; }
    }
}
