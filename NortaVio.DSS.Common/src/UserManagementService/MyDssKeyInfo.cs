/*
 * Data contracts for MyDss keys and device registration. MyDssKeyInfo describes a key,
 * MyDssCreatedKeyInfo adds the material returned for a created key, and MyDssCreatedKeyInfoEx
 * wraps that with QR code strings. MyDssSelfRegRequest extends the device registration request
 * with a user name and converts to and from a string dictionary keyed by MyDssTokenParameters
 * names.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using NortaVio.DSS.Common.UserManagementService.MyDssSDK;

namespace NortaVio.DSS.Common.UserManagementService
{
    /// <summary>
    /// Pairs a created key's info with the QrCode and QrCodeData strings.
    /// </summary>
    [DataContract]
    public class MyDssCreatedKeyInfoEx
    {
        [DataMember]
        public MyDssCreatedKeyInfo KeyInfo { get; set; }

        [DataMember]
        public string QrCode { get; set; }

        [DataMember]
        public string QrCodeData { get; set; }
        
    }
    
    [DataContract]
    public class MyDssCreatedKeyInfo : MyDssKeyInfo
    {
        [DataMember]
        public byte[] EncryptedBlobs { get; set; }
        
        [DataMember]
        public byte[] PublicKey { get; set; }
        
        [DataMember]
        public byte[] Seed { get; set; }

        [DataMember]
        public bool ActivationRequired { get; set; }

        [DataMember]
        public string ServiceUrl { get; set; }

        [DataMember]
        public string Alias { get; set; }
    }
    
    [DataContract]
    public class MyDssKeyInfo
    {
        [DataMember]
        public string Uid { get; set; }
        [DataMember]
        public string Kid { get; set; }
        [DataMember]
        public string DeviceName { get; set; }
        [DataMember]
        public long NotBefore { get; set; }
        [DataMember]
        public long NotAfter { get; set; }
        [DataMember]
        public string State { get; set; }
        [DataMember]
        public string UserName { get; set; }
        [DataMember]
        public string Profile { get; set; }
        [DataMember]
        public bool NonceRequired { get; set; }
        [DataMember]
        public string SystemDisplayName { get; set; }
        /// <summary>
        /// Excluded from serialization, so SystemId does not travel with the contract; only
        /// SystemDisplayName is sent.
        /// </summary>
        [IgnoreDataMember]
        public string SystemId { get; set; }
        [DataMember]
        public string Alias { get; set; }
    }
    
    /// <summary>
    /// Carries identifiers, a state and the same pair of QR code strings as MyDssCreatedKeyInfoEx,
    /// but none of the validity or user fields of MyDssKeyInfo.
    /// </summary>
    [DataContract]
    public class MyDssNewDeviceInfo
    {
        [DataMember]
        public string Uid { get; set; }

        [DataMember]
        public string Kid { get; set; }

        [DataMember]
        public string State { get; set; }

        [DataMember]
        public string QrCode { get; set; }

        [DataMember]
        public string QrCodeData { get; set; }
    }
    
    [DataContract]
    public class MyDssSelfRegRequest : MyDssRegDeviceRequest
    {
        [DataMember]
        public string UserName { get; set; }
        
        /// <summary>
        /// Starts from the base dictionary and adds the user name under the TempUserName key, which
        /// is the key FromDictionary reads it back from.
        /// </summary>
        public override Dictionary<string, string> ToDictionary()
        {
            var retval = base.ToDictionary();
            DictionaryExtensions.Add(retval, MyDssTokenParameters.TempUserName, UserName);
            return retval;
        }

        /// <summary>
        /// Reads each field by its MyDssTokenParameters key. OsType and TimeZoneUTCOffset go
        /// through int.Parse, so null text for either throws ArgumentNullException and non-numeric
        /// text throws FormatException; in both cases no request is returned. For example, "180"
        /// becomes 180, while "3.5" throws. The other fields take whatever TryGetStringParameter
        /// yields.
        /// </summary>
        public static MyDssSelfRegRequest FromDictionary(Dictionary<string, string> parameters)
        {
            return new MyDssSelfRegRequest
            {
                DeviceFingerprint = parameters.TryGetStringParameter(MyDssTokenParameters.DeviceFingerprint),
                DeviceName = parameters.TryGetStringParameter(MyDssTokenParameters.DeviceName),
                PushAddress = parameters.TryGetStringParameter(MyDssTokenParameters.PushAddress),
                OsType = int.Parse(parameters.TryGetStringParameter(MyDssTokenParameters.OsType)),
                OsVersion = parameters.TryGetStringParameter(MyDssTokenParameters.OsVersion),
                DeviceModel = parameters.TryGetStringParameter(MyDssTokenParameters.DeviceModel),
                Locale = parameters.TryGetStringParameter(MyDssTokenParameters.Locale),
                TimeZoneUTCOffset = int.Parse(parameters.TryGetStringParameter(MyDssTokenParameters.TimeZoneUTCOffset)),
                AppVersion = parameters.TryGetStringParameter(MyDssTokenParameters.AppVersion),
                IMEI = parameters.TryGetStringParameter(MyDssTokenParameters.IMEI),
                SystemId = parameters.TryGetStringParameter(MyDssTokenParameters.SystemId),
                UserName = parameters.TryGetStringParameter(MyDssTokenParameters.TempUserName)
            };
        }
    }

    /// <summary>
    /// Adds a user identifier to the device registration request. Unlike MyDssSelfRegRequest, it
    /// declares no ToDictionary override and no FromDictionary.
    /// </summary>
    [DataContract]
    public class MyDssRegNewDeviceRequest : MyDssRegDeviceRequest
    {
        [DataMember]
        public string UserIdentifier { get; set; }
    }
}
