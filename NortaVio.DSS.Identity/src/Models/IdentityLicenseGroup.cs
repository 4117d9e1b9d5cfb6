/*
 * Models a named license group as a policy of type LicenseGroup. It is built either fresh from a
 * name with an empty licensee list, or rebuilt from a stored IdentityPolicy whose Value is
 * deserialized, with the key and licensee group ids supplied separately. Only Name is marked as a
 * data member.
 */
using NortaVio.DSS.Identity.IdentityPolicies;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Identity.Models
{
    /// <summary>
    /// Группа лицензий
    /// </summary>
    [DataContract]
    public class IdentityLicenseGroup : IdentityPolicyBase
    {
       public override IdentityPolicyTypes Type => IdentityPolicyTypes.LicenseGroup;

        /// <summary>
        /// Конструктор 
        /// </summary>
        public IdentityLicenseGroup(string name)
        {
            Name = name;
            LicenseeGroups = new List<int>();
        }

        /// <summary>
        /// Конструктор 
        /// </summary>
        public IdentityLicenseGroup(IdentityPolicy policy, IList<int> identityGroupIds)
        {
            // Id and LicenseeGroups are assigned after Deserialize, so they always end up holding
            // the policy's Id and the passed list.
            Deserialize(policy.Value);
            Id = policy.Id;
            LicenseeGroups = identityGroupIds;
        }

        /// <summary>
        /// Ключ
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Наименование группы лицензий
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Идентификаторы групп лицензиатов
        /// </summary>
        public IList<int> LicenseeGroups { get; set; }
    }
}
