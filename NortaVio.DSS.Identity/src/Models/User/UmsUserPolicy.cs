using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Newtonsoft.Json;

namespace NortaVio.DSS.Identity.Models.User
{
    [DataContract]
    public class UmsUserPolicy
    {
        [DataMember]
        public bool MyDssSelfRegEnabled { get; set; }

        [DataMember]
        public int MyDssTimeStep { get; set; }

        // Флаги политик защиты ключа
        [DataMember]
        public MyDssKeyProtectionFlags MyDssKeyProtectionFlags { get; set; }

        [DataMember]
        public MyDssActivationRequirements MyDssActivationRequirements { get; set; }

        [DataMember]
        public bool MyDssMultiusableKInit { get; set; }

        [DataMember]
        public int MyDssActivationCodeLength { get; set; }

        // Допускается заверять запросы пользователя на сертификат от имени 
        // произвольного корневого центра сертификации.
        [DataMember]
        public bool MyDssCertifyWithUntrustedIssuers { get; set; }
    }

    [DataContract]
    public class MyDssKeyProtectionFlags
    {
        [DataMember]
        public bool FingerprintRequired { get; set; }

        // Collect APP events
        [DataMember]
        public bool CollectEvents { get; set; }

        // Collect device info
        [DataMember]
        public bool CollectDeviceInfo { get; set; }

        // Collect SIM info
        [DataMember]
        public bool CollectSimInfo { get; set; }

        // Collect location
        [DataMember]
        public bool CollectLocation { get; set; }

        // если определена, то пароль защиты ключа должен состоять из указанного количества типов символов: 
        // • 3 типа - цифры и верхний и нижний регистры латинского алфавита
        // • 4 типа - и цифры и верхний и нижний регистры латинского алфавита и специальные символы
        [DataMember]
        public int PasswordPolicy { get; set; }

        [DataMember]
        public bool DenyOSProtection { get; set; }

        // Использовать скоринговую систему подтверждения ЭП
        [DataMember]
        public bool ScoringEnabled { get; set; }

        // Тип защиты ключа:
        // • true — только с паролем защиты ключа, 
        // • false — разрешены как пароль защиты ключа, так и защита Лично
        [DataMember]
        public bool StrongKeyProtectionType { get; set; }

        /// <summary>
        /// Packs the flags into four bytes in BitArray order: bit 0 is the lowest bit of byte 0,
        /// and bit 8 is the lowest bit of byte 1. Bits 10 to 31 are always zero.
        /// </summary>
        public byte[] ToByteArray()
        {
            BitArray bits = new BitArray(sizeof(uint) * 8);

            bits[0] = FingerprintRequired;
            bits[1] = CollectEvents;
            bits[2] = CollectDeviceInfo;
            bits[3] = CollectSimInfo;
            bits[4] = CollectLocation;
            // Bit 5 is set for any PasswordPolicy above 2, so both 3 and 4 set it. Bit 6 is set
            // when the value is odd, so 3 sets both bits and 4 sets only bit 5. A value of 0 sets
            // neither, 1 sets only bit 6, and a negative odd value sets neither, because it has a
            // negative remainder in C#.
            bits[5] = PasswordPolicy > 2;
            bits[6] = (PasswordPolicy % 2) == 1;
            bits[7] = DenyOSProtection;
            bits[8] = ScoringEnabled;
            // Bit 9 falls into byte 1, so byte 1 carries ScoringEnabled in bit 0 and this flag in
            // bit 1.
            bits[9] = StrongKeyProtectionType;

            // CopyTo needs a destination of at least 32 / 8 = 4 bytes. With FingerprintRequired
            // set and PasswordPolicy 3, the result is 61 00 00 00.
            var bytes = new byte[sizeof(uint)];
            bits.CopyTo(bytes, 0);
            return bytes;
        }
    }

    [DataContract]
    public class MyDssActivationRequirements
    {
        // Требовать активации устройства или нет
        [DataMember]
        public bool ActivationRequired { get; set; }

        // Доступные варианты назначения активации
        [DataMember]
        public IList<NortaVio.DSS.Common.UserManagementService.ContactInfoType> AvailableDestinations { get; set; }
    }
}
