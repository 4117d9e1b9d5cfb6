/*
 * Subclass that hides the base KeyCreationTime with a serialized DateTime property of its own.
 */
namespace NortaVio.DSS.Common.UserManagementService.AuthDataInfos
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Code that holds a UserMobileAuthInfo reference reads the base property, not this one.
    /// </summary>
    [DataContract]
    public class UserMobileAuthInfoEx : UserMobileAuthInfo
    {
        /// <summary>
        /// Переопределение свойства
        /// </summary>
        [DataMember]
        public new DateTime KeyCreationTime { get; set; }
    }
}
