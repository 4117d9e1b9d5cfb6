/*
 * Describes a device registration and converts it to and from a flat string dictionary keyed by
 * MyDssTokenParameters names. ToDictionary writes OsType, TimeZoneUTCOffset and SystemId every
 * time, and the other strings only when they are non-empty. FromDictionary reads the same keys
 * back and takes the alias as a separate argument. PublicKey and Alias never enter the dictionary,
 * so a round trip loses PublicKey and the caller must supply the alias.
 */
namespace NortaVio.DSS.Common.UserManagementService
{
    using NortaVio.DSS.Common.UserManagementService.MyDssSDK;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract]
    public class MyDssRegDeviceRequest
    {
        [DataMember]
        public string DeviceFingerprint { get; set; }

        [DataMember]
        public string PushAddress { get; set; }

        [DataMember]
        public int OsType { get; set; }

        [DataMember]
        public string OsVersion { get; set; }

        [DataMember]
        public string DeviceModel { get; set; }

        [DataMember]
        public string DeviceName { get; set; }

        [DataMember]
        public string Locale { get; set; }

        /// <summary>
        /// ToDictionary writes this as decimal text and FromDictionary parses it back with
        /// int.Parse.
        /// </summary>
        [DataMember]
        public int TimeZoneUTCOffset { get; set; }

        [DataMember]
        public string AppVersion { get; set; }

        [DataMember]
        public string IMEI { get; set; }

        [DataMember]
        public byte[] PublicKey { get; set; }

        [DataMember]
        public string Alias { get; set; }
        [DataMember]
        public string SystemId { get; set; }

        /// <summary>
        /// Virtual, so a subclass can extend the map. Example: OsType 1, TimeZoneUTCOffset -180,
        /// PushAddress "abc" and the rest null give OsType="1", TimeZoneUTCOffset="-180",
        /// PushAddress="abc" and SystemId=null.
        /// </summary>
        public virtual Dictionary<string, string> ToDictionary()
        {
            var result = new Dictionary<string, string>
            {
                {MyDssTokenParameters.OsType.ToString(), this.OsType.ToString() },
                {MyDssTokenParameters.TimeZoneUTCOffset.ToString(), this.TimeZoneUTCOffset.ToString() }
            };

            // Null and empty strings are skipped, so FromDictionary later returns null for them;
            // an empty DeviceName comes back as null.
            if (!string.IsNullOrEmpty(this.PushAddress))
            {
                result.Add(MyDssTokenParameters.PushAddress.ToString(), this.PushAddress);
            }
            if (!string.IsNullOrEmpty(this.DeviceName))
            {
                result.Add(MyDssTokenParameters.DeviceName.ToString(), this.DeviceName);
            }
            if (!string.IsNullOrEmpty(this.DeviceFingerprint))
            {
                result.Add(MyDssTokenParameters.DeviceFingerprint.ToString(), this.DeviceFingerprint);
            }
            if (!string.IsNullOrEmpty(this.DeviceModel))
            {
                result.Add(MyDssTokenParameters.DeviceModel.ToString(), this.DeviceModel);
            }
            // Added unconditionally, even when null, so the key is always present; Dictionary
            // accepts null values.
            result.Add(MyDssTokenParameters.SystemId.ToString(), this.SystemId);
            if (!string.IsNullOrEmpty(this.OsVersion))
            {
                result.Add(MyDssTokenParameters.OsVersion.ToString(), this.OsVersion);
            }
            if (!string.IsNullOrEmpty(this.AppVersion))
            {
                result.Add(MyDssTokenParameters.AppVersion.ToString(), this.AppVersion);
            }
            if (!string.IsNullOrEmpty(this.Locale))
            {
                result.Add(MyDssTokenParameters.Locale.ToString(), this.Locale);
            }
            if (!string.IsNullOrEmpty(this.IMEI))
            {
                result.Add(MyDssTokenParameters.IMEI.ToString(), this.IMEI);
            }
            return result;
        }

        /// <summary>
        /// A missing key yields null through TryGetStringParameter; Alias comes only from the
        /// argument, and PublicKey stays null.
        /// </summary>
        public static MyDssRegDeviceRequest FromDictionary(Dictionary<string, string> parameters, string alias)
        {
            // int.Parse throws if the OsType or TimeZoneUTCOffset key is missing or is not an
            // integer, so the input must contain both keys; maps produced by ToDictionary always
            // do.
            return new MyDssRegDeviceRequest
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
                Alias = alias,
            };
        }
    }
}
