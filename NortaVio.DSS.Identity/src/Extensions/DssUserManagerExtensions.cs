/*
 * Offers blocking counterparts of the asynchronous DssUserManager operations: user RDNs,
 * authentication methods, policies, contact data, group membership, distinguished name, tokens,
 * and lookups by phone or by RDNs. Each method rejects a null manager, then hands
 * AsyncHelper.RunSync a lambda that starts the matching async call, and returns whatever that
 * yields. AddOrUpdateRdn is the one method that chains two calls: it reads the user's current RDN
 * list, merges one entry into it and writes the whole list back with ReplaceRdnsAsync. No state is
 * kept between calls; everything goes through the manager passed in.
 */
namespace NortaVio.DSS.Identity.Extensions
{
    using NortaVio.DSS.Common.UserManagementService;
    using NortaVio.DSS.Identity.Helpers;
    using NortaVio.DSS.Common.Utils.Extensions;
    using NortaVio.DSS.Identity.Managers;
    using Microsoft.AspNet.Identity;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Методы расширения для менеджера пользователей
    /// </summary>
    public static class DssUserManagerExtensions
    {
        /// <summary>
        /// Заменяет RDN пользователя
        /// </summary>
        /// <typeparam name="TUser"></typeparam>
        /// <param name="userManager"></param>
        /// <param name="userId">Идентификатор пользователя</param>
        /// <param name="rdns">Новые RDNs</param>
        /// <returns></returns>
        public static IdentityResult ReplaceRdns<TUser>(this DssUserManager<TUser> userManager,
                                                        string userId,
                                                        IEnumerable<UserRdnInfo> rdns) where TUser : class, IDssUser
        {
            // An extension method can be invoked on a null reference, so this guard makes a null
            // manager fail at once with an ArgumentNullException naming the parameter, instead of
            // a NullReferenceException from inside the lambda. userId and rdns are not checked
            // here and reach the async method as given.
            if (userManager == null)
            {
                throw new ArgumentNullException(nameof(userManager));
            }

            // The lambda defers the call so that RunSync starts the task and waits for it. The
            // caller gets the IdentityResult the task completes with, and this thread stays
            // blocked until then.
            return AsyncHelper.RunSync(() => userManager.ReplaceRdnsAsync(userId, rdns));
        }

        /// <summary>
        /// Получает RDN пользователя
        /// </summary>
        /// <typeparam name="TUser"></typeparam>
        /// <param name="userManager"></param>
        /// <param name="userId">Идентификатор пользователя</param>
        /// <returns></returns>
        public static IList<UserRdnInfo> GetRdns<TUser>(this DssUserManager<TUser> userManager, string userId) where TUser : class, IDssUser
        {
            if (userManager == null)
            {
                throw new ArgumentNullException(nameof(userManager));
            }

            // The list comes straight from GetRdnsAsync; AddOrUpdateRdn below makes its own List
            // from it before adding anything.
            return AsyncHelper.RunSync(() => userManager.GetRdnsAsync(userId));
        }

        /// <summary>
        /// Добавляет метод асимметричной аутентификации пользователю
        /// </summary>
        /// <typeparam name="TUser"></typeparam>
        /// <param name="userManager"></param>
        /// <param name="userId">Идентификатор пользователя</param>
        /// <param name="authnMethodInfo">Метод аутентификации</param>
        /// <returns></returns>
        public static IdentityResult AddAuthnMethod<TUser>(this DssUserManager<TUser> userManager,
                                                           string userId,
                                                           UserAuthnMethodInfo authnMethodInfo) where TUser : class, IDssUser
        {
            if (userManager == null)
            {
                throw new ArgumentNullException(nameof(userManager));
            }

            return AsyncHelper.RunSync(() => userManager.AddAuthnMethodAsync(userId, authnMethodInfo));
        }

        /// <summary>
        /// Удаляет метод асимметричной аутентификации у пользователя
        /// </summary>
        /// <typeparam name="TUser"></typeparam>
        /// <param name="userManager"></param>
        /// <param name="userId">Идентификатор пользователя</param>
        /// <param name="authnMethodInfo">Метод аутентификации</param>
        /// <returns></returns>
        public static IdentityResult RemoveAuthnMethod<TUser>(this DssUserManager<TUser> userManager,
                                                              string userId,
                                                              UserAuthnMethodInfo authnMethodInfo) where TUser : class, IDssUser
        {
            if (userManager == null)
            {
                throw new ArgumentNullException(nameof(userManager));
            }

            return AsyncHelper.RunSync(() => userManager.RemoveAuthnMethodAsync(userId, authnMethodInfo));
        }

        /// <summary>
        /// Добавляет политику у пользователя
        /// </summary>
        /// <typeparam name="TUser"></typeparam>
        /// <param name="userManager"></param>
        /// <param name="userId">Идентификатор пользователя</param>
        /// <param name="policy">Политика</param>
        /// <returns></returns>
        public static IdentityResult AddPolicy<TUser>(this DssUserManager<TUser> userManager,
                                                         string userId,
                                                         IdentityUserPolicy policy) where TUser : class, IDssUser
        {
            if (userManager == null)
            {
                throw new ArgumentNullException(nameof(userManager));
            }

            // AddPolicy and UpdatePolicy take the same IdentityUserPolicy type and differ only in
            // the async method they call; this wrapper does not check whether the user already has
            // the policy.
            return AsyncHelper.RunSync(() => userManager.AddPolicyAsync(userId, policy));
        }

        /// <summary>
        /// Получает контактную информацию пользователя
        /// </summary>
        /// <typeparam name="TUser"></typeparam>
        /// <param name="userManager"></param>
        /// <param name="userId">Идентификатор пользователя</param>
        /// <param name="contactType">Тип контактов</param>
        /// <returns></returns>
        public static List<UserContactInfo> GetContactInfos<TUser>(this DssUserManager<TUser> userManager,
                                                                   string userId,
                                                                   ContactInfoType contactType) where TUser : class, IDssUser
        {
            if (userManager == null)
            {
                throw new ArgumentNullException(nameof(userManager));
            }

            // contactType is passed through unchanged and this wrapper does no filtering of its
            // own. The result is typed as a concrete List rather than IList.
            return AsyncHelper.RunSync(() => userManager.GetContactInfosAsync(userId, contactType));
        }


        /// <summary>
        /// Добавляет пользователя в группу
        /// </summary>
        /// <param name="userManager">Менеджер пользователей</param>
        /// <param name="userId">Идентификатор пользователя</param>
        /// <param name="groupInfo">Группа пользователей</param>
        /// <returns></returns>
        public static IdentityResult AddToGroup<TUser>(this DssUserManager<TUser> userManager,
                                                       string userId,
                                                       UserGroupInfo groupInfo) where TUser : class, IDssUser
        {
            if (userManager == null)
            {
                throw new ArgumentNullException(nameof(userManager));
            }

            return AsyncHelper.RunSync(() => userManager.AddToGroupAsync(userId, groupInfo));
        }

         /// <summary>
        /// Возвращает группы пользователя
        /// </summary>
        /// <param name="userManager">Менеджер пользователей</param>
        /// <param name="userId">Идентификатор пользователя</param>
        /// <returns></returns>
        public static IList<UserGroupInfo> GetGroups<TUser>(this DssUserManager<TUser> userManager, string userId) where TUser : class, IDssUser
        {
            if (userManager == null)
            {
                throw new ArgumentNullException(nameof(userManager));
            }

            return AsyncHelper.RunSync(() =>userManager.GetGroupsAsync(userId));
        }

         /// <summary>
        /// Обновляет политику у пользователя
        /// </summary>
        /// <typeparam name="TUser"></typeparam>
        /// <param name="userManager"></param>
        /// <param name="userId">Идентификатор пользователя</param>
        /// <param name="policy">Политика</param>
        /// <returns></returns>
        public static IdentityResult UpdatePolicy<TUser>(this DssUserManager<TUser> userManager,
                                                            string userId,
                                                            IdentityUserPolicy policy) where TUser : class, IDssUser
        {
            if (userManager == null)
            {
                throw new ArgumentNullException(nameof(userManager));
            }

            return AsyncHelper.RunSync(() => userManager.UpdatePolicyAsync(userId, policy));
        }

        /// <summary>
        /// Удаляет пользователя из группы
        /// </summary>
        /// <param name="userManager"></param>
        /// <param name="userId">Идентификатор пользователя</param>
        /// <param name="groupInfo">Группа пользователей</param>
        /// <returns></returns>
        public static IdentityResult RemoveFromGroup<TUser>(this DssUserManager<TUser> userManager,
                                                            string userId,
                                                            UserGroupInfo groupInfo) where TUser : class, IDssUser
        {
            if (userManager == null)
            {
                throw new ArgumentNullException(nameof(userManager));
            }

            return AsyncHelper.RunSync(() => userManager.RemoveFromGroupAsync(userId, groupInfo));
        }

        /// <summary>
        /// Определяет, является ли пользователь членом группы
        /// </summary>
        /// <param name="userManager">Менеджер пользователей</param>
        /// <param name="userId">Идентификатор пользователя</param>
        /// <param name="groupInfo">Группа пользовтелей</param>
        /// <returns></returns>
        public static bool IsInGroup<TUser>(this DssUserManager<TUser> userManager,
                                             string userId,
                                             UserGroupInfo groupInfo) where TUser : class, IDssUser
        {
            if (userManager == null)
            {
                throw new ArgumentNullException(nameof(userManager));
            }

            // The bool comes directly from IsInGroupAsync; nothing is cached, so each call goes
            // back to the manager.
            return AsyncHelper.RunSync(() => userManager.IsInGroupAsync(userId, groupInfo));
        }

        /// <summary>
        /// Возвращает DistinguishedName пользователя
        /// </summary>
        /// <typeparam name="TUser"></typeparam>
        /// <param name="userId"></param>
        /// <param name="userManager"></param>
        /// <returns></returns>
        public static string GetDistinguishedName<TUser>(this DssUserManager<TUser> userManager,
                                                    string userId) where TUser : class, IDssUser
        {
            if (userManager == null)
            {
                throw new ArgumentNullException(nameof(userManager));
            }

            // Returns the string GetDistinguishedNameAsync yields; this wrapper does not assemble
            // it from GetRdns itself.
            return AsyncHelper.RunSync(() => userManager.GetDistinguishedNameAsync(userId));
        }

        /// <summary>
        /// Merges a single RDN into the user's existing set rather than replacing the set. The
        /// current list is read, an entry with the same Rdn.Id has its Value overwritten or else
        /// the new entry is appended, and the full list is then passed to ReplaceRdnsAsync.
        /// </summary>
        public static IdentityResult AddOrUpdateRdn<TUser>(this DssUserManager<TUser> userManager,
                                                            string userId,
                                                            UserRdnInfo rdn) where TUser : class, IDssUser
        {
            if (userManager == null)
            {
                throw new ArgumentNullException(nameof(userManager));
            }

            // ToList builds a new List, so the Add below works whatever IList the manager
            // returned. Its elements are still the same objects, so the Value assignment changes
            // the instance the manager handed out.
            var rdns = AsyncHelper.RunSync(() => userManager.GetRdnsAsync(userId)).ToList();
            // Example: current entries with Rdn ids 1 and 2 and an incoming id 2 with value "B"
            // leave two entries, with id 2 now holding "B". An incoming id 5 gives three entries.
            // If several entries share an id, only the first is updated. The incoming rdn is
            // dereferenced only when the list has at least one entry.
            var findedRdn = rdns.FirstOrDefault(r => r.Rdn.Id == rdn.Rdn.Id);
            if (findedRdn != null)
            {
                // Only Value is copied; no other member of the incoming rdn is carried over to the
                // existing entry.
                findedRdn.Value = rdn.Value;
            }
            else
            {
                // The incoming object itself goes into the list, not a copy of it.
                rdns.Add(rdn);
            }


            // This replace call is what persists the merge; the read above and this write are two
            // separate blocking calls.
            return AsyncHelper.RunSync(() => userManager.ReplaceRdnsAsync(userId, rdns));
        }

        public static IList<UserAuthnMethodInfo> GetAuthnMethods<TUser>(this DssUserManager<TUser> userManager, string userId)where TUser : class, IDssUser
        {
            if (userManager == null)
            {
                throw new ArgumentNullException(nameof(userManager));
            }

            return AsyncHelper.RunSync(() => userManager.GetAuthnMethodsAsync(userId));

        }

        /// <summary>
        /// Возвращает токены созданных пользователем
        /// </summary>
        /// <typeparam name="TUser"></typeparam>
        /// <param name="userManager"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static IList<UserTokenInfo> GetToken<TUser>(this DssUserManager<TUser> userManager, string userId)where TUser : class, IDssUser
        {
            if (userManager == null)
            {
                throw new ArgumentNullException(nameof(userManager));
            }

            // GetToken and GetTokens below make the same GetTokensAsync call, so for the same
            // userId both return the same data.
            return AsyncHelper.RunSync(() => userManager.GetTokensAsync(userId));
        }

        public static TUser FindByPhone<TUser>(this DssUserManager<TUser> userManager, string phone) where TUser: class, IDssUser
        {

            if (userManager == null)
            {
                throw new ArgumentNullException(nameof(userManager));
            }

            // The phone string is passed on unchecked; what comes back when no user matches is
            // decided by FindByPhoneAsync.
            return AsyncHelper.RunSync(()=> userManager.FindByPhoneAsync(phone));
        }

        public static TUser FindByRdns<TUser>(this DssUserManager<TUser> userManager, IEnumerable<UserRdnInfo> rdnInfos) where TUser: class, IDssUser
        {
            if (userManager == null)
            {
                throw new ArgumentNullException(nameof(userManager));
            }

            // rdnInfos is not enumerated here, so any lazy query the caller passes runs only when
            // FindByRdnsAsync enumerates it.
            return AsyncHelper.RunSync(()=>userManager.FindByRdnsAsync(rdnInfos));
        }

        public static IList<UserTokenInfo> GetTokens<TUser>(this DssUserManager<TUser> userManager, string userId) where TUser : class, IDssUser
        {
            if (userManager == null)
            {
                throw new ArgumentNullException(nameof(userManager));
            }
            return AsyncHelper.RunSync(()=>userManager.GetTokensAsync(userId));
        }

        public static void CreateToken<TUser>(this DssUserManager<TUser> userManager, string userId, IAuthnToken token) where TUser : class, IDssUser
        {
            if (userManager == null)
            {
                throw new ArgumentNullException(nameof(userManager));
            }
            // The method returns void, so any value the async call produces is not passed on. The
            // caller gets control back only once token creation has completed.
            AsyncHelper.RunSync(()=>userManager.CreateTokenAsync(userId, token));
        }
    }
}
