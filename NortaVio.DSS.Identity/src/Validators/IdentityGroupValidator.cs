/*
 * Rejects a group when the group manager already holds a group with the same identity provider id
 * and the same name.
 */
namespace NortaVio.DSS.Identity.Validators
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Microsoft.AspNet.Identity;
    using System.Linq;
    using NortaVio.DSS.Identity.Managers;

    public class IdentityGroupValidator<TIdentityGroup> : Microsoft.AspNet.Identity.IIdentityValidator<TIdentityGroup>
                    where TIdentityGroup : class, IIdentityGroup
    {
        /// <summary>
        /// A null manager is rejected here so that ValidateAsync can use it without further checks.
        /// </summary>
        public IdentityGroupValidator(DssGroupManager<TIdentityGroup> manager)
        {
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }

            Manager = manager;
        }

        private DssGroupManager<TIdentityGroup> Manager { get; set; }

        /// <summary>
        /// Both fields must match. A group named "Admins" under provider 1 does not conflict with
        /// "Admins" under provider 2. The query runs synchronously over Manager.Groups.
        /// </summary>
        public virtual async Task<IdentityResult> ValidateAsync(TIdentityGroup item)
        {
            var errors = new List<string>();

            // Проверяем на присутствие группы для текущего ЦИ
            if (Manager.Groups.Any(x => x.IdentityProviderId == item.IdentityProviderId &&
                x.Name == item.Name))
            {
                errors.Add(String.Format(
                    "Для ЦИ с идентификатором {0} группа с именем {1} уже присутствует в БД",
                        item.IdentityProviderId, item.Name));
            }
    
            return await Task.FromResult(errors.Count > 0 ? IdentityResult.Failed(errors.ToArray()) : IdentityResult.Success);
        }
    }
}
