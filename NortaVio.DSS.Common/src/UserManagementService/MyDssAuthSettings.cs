/*
 * Serializable MyDss authentication settings. They cover self-registration, the time step, the
 * activation code length, key protection flags, activation requirements and a list of systems.
 * Each system has an id, a display name and a parameter map. MyDssKeyProtectionFlags can also pack
 * its flags into a four-byte bit mask through ToByteArray.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService
{
    [DataContract]
    public class MyDssAuthSettings
    {
        [DataMember]
        public bool MyDssSelfRegEnabled { get; set; }

        [DataMember]
        public int MyDssTimeStep { get; set; }

        [DataMember]
        public MyDssKeyProtectionFlags MyDssKeyProtectionFlags { get; set; }

        [DataMember]
        public MyDssActivationRequirements MyDssActivationRequirements { get; set; }

        [DataMember]
        public bool MyDssMultiusableKInit { get; set; }

        [DataMember]
        public int MyDssActivationCodeLength { get; set; }

        [DataMember]
        public bool MyDssCertifyWithUntrustedIssuers { get; set; }

        [DataMember]
        public List<MyDssSystem> MyDssSystems { get; set; }
    }

    [DataContract]
    public class MyDssSystem
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        /// <summary>
        /// Starts as an empty dictionary, so a newly constructed system does not have null
        /// Parameters.
        /// </summary>
        [DataMember]
        public Dictionary<string, string> Parameters { get; set; } = new Dictionary<string, string>();
    }

    [DataContract]
    public class MyDssKeyProtectionFlags
    {
        [DataMember]
        public bool FingerprintRequired { get; set; }

        [DataMember]
        public bool CollectEvents { get; set; }

        [DataMember]
        public bool CollectDeviceInfo { get; set; }

        [DataMember]
        public bool CollectSimInfo { get; set; }

        [DataMember]
        public bool CollectLocation { get; set; }

        [DataMember]
        public int PasswordPolicy { get; set; }

        [DataMember]
        public bool DenyOSProtection { get; set; }

        [DataMember]
        public bool ScoringEnabled { get; set; }

        [DataMember]
        public bool StrongKeyProtectionType { get; set; }

        /// <summary>
        /// Packs the flags into a 32-bit mask. BitArray.CopyTo fills each byte from its lowest bit,
        /// so bit 0 is the lowest bit of the first byte, and bit 8 is the lowest bit of the second.
        /// Bits 10 to 31 are never set and stay zero.
        /// </summary>
        public byte[] ToByteArray()
        {
            var bits = new BitArray(32);
            bits[0] = FingerprintRequired;
            bits[1] = CollectEvents;
            bits[2] = CollectDeviceInfo;
            bits[3] = CollectSimInfo;
            bits[4] = CollectLocation;
            // PasswordPolicy takes two bits. Bit 5 is set for odd values and bit 6 for values
            // above 1: 0 sets neither, 1 sets bit 5, 2 sets bit 6 and 3 sets both. A value of 4
            // packs the same as 2, and -1 sets only bit 5.
            bits[5] = PasswordPolicy % 2 != 0;
            bits[6] = PasswordPolicy > 1;
            bits[7] = DenyOSProtection;
            bits[8] = ScoringEnabled;
            bits[9] = StrongKeyProtectionType;
            // Four bytes hold exactly the 32 bits. A shorter array would make CopyTo throw.
            var retval = new byte[4];
            bits.CopyTo(retval, 0);
            return retval;
        }
    }

    [DataContract]
    public class MyDssActivationRequirements
    {
        [DataMember]
        public bool ActivationRequired { get; set; }

        [DataMember]
        public IList<ContactInfoType> AvailableDestinations { get; set; } 
    }
}
