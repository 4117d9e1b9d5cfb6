/*
 * Checks a name component definition before it is registered. Its OID must be present, well-formed
 * according to RdnHelper.IsValidOid and not already registered. A given claim type must parse as a
 * URI. All checks run, and every message is collected into one result.
 */
namespace NortaVio.DSS.Identity.Validators
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Microsoft.AspNet.Identity;

    using NortaVio.DSS.Identity.Managers;
    using NortaVio.DSS.Identity.Helpers;

    public class RdnValidator<TRdn> : Microsoft.AspNet.Identity.IIdentityValidator<TRdn>
                    where TRdn : class, IRelativeDistinguishedName
    {
        /// <summary>
        /// A null manager is rejected so that the OID lookup can use it unchecked.
        /// </summary>
        public RdnValidator(RdnManager<TRdn> manager)
        {
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }

            Manager = manager;
        }

        private RdnManager<TRdn> Manager { get; set; }

        public virtual async Task<IdentityResult> ValidateAsync(TRdn item)
        {
            var errors = new List<string>();

            // Проверяем на корректное заполнение объектного идентификатора
            if (string.IsNullOrEmpty(item.Oid))
            {
                errors.Add("Для компонента различительного имени должен быть параметр OID");
            }
            // Runs even when the OID is empty. Whether that adds a second message depends on
            // RdnHelper.IsValidOid.
            if (!RdnHelper.IsValidOid(item.Oid))
            {
                errors.Add("Неверный формат объектного идентификатора");
            }

            // Проверяем на присутствие компонента в БД
            if (await Manager.FindByOidAsync(item.Oid) != null)
            {
                // Any stored component with this OID triggers this error.
                errors.Add("Компонент имени с указанным OID уже зарегистрирован");
            }

            // Проверяем формат типа утверждения
            Uri uri;
            // An empty claim type is allowed. With RelativeOrAbsolute, relative strings pass as
            // well as absolute ones.
            if (!string.IsNullOrEmpty(item.ClaimType) && !Uri.TryCreate(item.ClaimType, UriKind.RelativeOrAbsolute, out uri))
            {
                errors.Add("Значение типа утверждения имеет неверный формат.");
            }

            return await Task.FromResult(errors.Count > 0 ? IdentityResult.Failed(errors.ToArray()) : IdentityResult.Success);
        }
    }
}
