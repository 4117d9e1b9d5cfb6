namespace NortaVio.DSS.Identity.Extensions
{
    using NortaVio.DSS.Identity.Helpers;
    using NortaVio.DSS.Common.Utils.Extensions;
    using NortaVio.DSS.Identity.Managers;
    using Microsoft.AspNet.Identity;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Методы расширения для RelyingPartyManager
    /// </summary>
    public static class RelyingPartyManagerExtensions
    {
        /// <summary>
        /// Создает доверяющую сторону 
        /// </summary>
        /// <typeparam name="TRelyingParty"></typeparam>
        /// <param name="manager">Менеджер RelyingParty</param>
        /// <param name="relyingParty">Доверяющая сторона</param>
        /// <returns></returns>
        public static IdentityResult Create<TRelyingParty>(this RelyingPartyManager<TRelyingParty> manager,
                                                                TRelyingParty relyingParty) where TRelyingParty : class, IRelyingParty
        {
            // Only the manager is checked; relyingParty is passed through unchecked.
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            // Blocks until CreateAsync finishes.
            return AsyncHelper.RunSync(() => manager.CreateAsync(relyingParty));
        }



        /// <summary>
        /// Обновляет доверяющую сторону 
        /// </summary>
        /// <typeparam name="TRelyingParty"></typeparam>
        /// <param name="manager">Менеджер RelyingParty</param>
        /// <param name="relyingParty">Доверяющая сторона</param>
        /// <returns></returns>
        public static IdentityResult Update<TRelyingParty>(this RelyingPartyManager<TRelyingParty> manager,
                                                           TRelyingParty relyingParty) where TRelyingParty : class, IRelyingParty
        {
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            // The result of the update comes back as an IdentityResult.
            return AsyncHelper.RunSync(() => manager.UpdateAsync(relyingParty));
        }


        /// <summary>
        /// Удаляет доверяющую сторону 
        /// </summary>
        /// <typeparam name="TRelyingParty"></typeparam>
        /// <param name="manager">Менеджер RelyingParty</param>
        /// <param name="relyingParty">Доверяющая сторона</param>
        /// <returns></returns>
        public static IdentityResult Delete<TRelyingParty>(this RelyingPartyManager<TRelyingParty> manager,
                                                     TRelyingParty relyingParty) where TRelyingParty : class, IRelyingParty
        {
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            // Deletion is keyed on the relying party object passed in.
            return AsyncHelper.RunSync(() => manager.DeleteAsync(relyingParty));
        }


        /// <summary>
        /// Добавляет TrustIdentifier доверяющей стороне
        /// </summary>
        /// <param name="manager">Менеджер RelyingParty</param>
        /// <param name="relyingPartyId">Идентификатор доверяющей стороны</param>
        /// <param name="trustIdentifier">TrustIdentifier доверяющей стороны</param>
        /// <returns></returns>
        public static IdentityResult AddTrustIdentifier<TRelyingParty>(this RelyingPartyManager<TRelyingParty> manager,
                                                                       int relyingPartyId,
                                                                       string trustIdentifier) where TRelyingParty : class, IRelyingParty
        {
            // The relying party is given by an int id, not by an object.
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            // Adds one identifier; whether duplicates are allowed is decided by the manager.
            return AsyncHelper.RunSync(() => manager.AddTrustIdentifierAsync(relyingPartyId, trustIdentifier));
        }


        /// <summary>
        /// Возвращает массив TrustIdentifier доверяющей стороны
        /// </summary>
        /// <param name="manager">Менеджер RelyingParty</param>
        /// <param name="relyingPartyId">Идентификатор  доверяющей стороны</param>
        /// <returns></returns>
        public static IList<string> GetTrustIdentifiers<TRelyingParty>(this RelyingPartyManager<TRelyingParty> manager,
                                                                       int relyingPartyId) where TRelyingParty : class, IRelyingParty
        {
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            // Returns the identifiers of this relying party as an IList of strings.
            return AsyncHelper.RunSync(() => manager.GetTrustIdentifiersAsync(relyingPartyId));
        }


        /// <summary>
        /// Удаляет TrustIdentifier у доверяющей стороны
        /// </summary>
        /// <param name="manager">Менеджер RelyingParty</param>
        /// <param name="relyingPartyId">Идентификатор доверяющей стороны</param>
        /// <param name="trustIdentifier">TrustIdentifier доверяющей стороны</param>
        /// <returns></returns>
        public static IdentityResult RemoveTrustIdentifier<TRelyingParty>(this RelyingPartyManager<TRelyingParty> manager,
                                                                          int relyingPartyId,
                                                                          string trustIdentifier) where TRelyingParty : class, IRelyingParty
        {
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            // Removes one identifier from the given relying party.
            return AsyncHelper.RunSync(() => manager.RemoveTrustIdentifierAsync(relyingPartyId, trustIdentifier));
        }
    }
}
