/*
 * Data contract with two license flags: whether the license is activated and whether automatic
 * activation is allowed.
 */
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService
{
    [DataContract]
    public class CloudCspLicenseStateInfo
    {
        [DataMember]
        public bool IsLicenseActivated { get; set; }
        [DataMember]
        public bool LicenseAutoActivationAllowed { get; set; }
    }
}
