/*
 * Keeps an in-memory list of verified license descriptions, loaded from the license store at
 * construction and kept in step by CreateAsync and DeleteAsync, and uses it to choose which
 * license a new user account is counted against. There are two selection paths. GetNewLicense
 * measures use by counting tokens that carry a license's serial number. The mobile-auth methods
 * instead read and update a Counter stored on each license record, and can attach time-limited
 * subscriptions to a user. Store changes and cache changes are made in pairs so selection sees
 * what the store holds, and Dispose releases the license store once, after which the guarded
 * operations throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNet.Identity;
using NortaVio.DSS.Common.Utils.License;
using NortaVio.DSS.Common.Utils;

namespace NortaVio.DSS.Identity.Managers
{
    /// <summary>
    /// The type parameters let the same logic run over any user, method, license and token classes
    /// that implement the listed interfaces; license records and token serial numbers are the only
    /// values read from them here.
    /// </summary>
    public class LicenseManager<TUser, TAuthnMethod, TLicense, TAuthnToken>
        : IDisposable
        where TUser : class, IDssUser
        where TAuthnMethod : class, IAuthenticationMethod
        where TLicense : class, ILicense
        where TAuthnToken : class, IAuthnToken
    {
        #region .ctor
        /// <summary>
        /// All three dependencies are required; a null one throws ArgumentNullException before any
        /// license is read from the store.
        /// </summary>
        public LicenseManager(
            IAuthnMethodSubscriptionStore<TUser> authnMethodSubscriptionStore,
            ILicenseStore<TLicense> store,
            AuthTokenManager<TAuthnToken> authnTokenManager)
        {
            AuthnTokenManager = authnTokenManager
                ?? throw new ArgumentNullException(nameof(authnTokenManager));

            Store = store
                ?? throw new ArgumentNullException(nameof(store));

            SubscriptionsStore = authnMethodSubscriptionStore
                ?? throw new ArgumentNullException(nameof(authnMethodSubscriptionStore));

            // Only records whose serial number and organization name parse and verify are cached,
            // so a record that fails verification stays in the store but is invisible to every
            // selection method in this class.
            LicensesDescriptions = new List<IdentityLicenseInfo>();

            // read and parse licenses infos from store
            foreach (TLicense license in Store.Licenses)
            {
                IdentityLicenseInfo licenseInfo;
                if (LicenseInfoBase<IdentityLicenseInfo>.TryParseAndVerifyLicense(
                    license.SerialNumber, license.OrganizationName, out licenseInfo))
                {
                    LicensesDescriptions.Add(licenseInfo);
                }
            }

        }
        #endregion

        #region IDisposable
        public void Dispose()
        {
            // Passing true lets Dispose(bool) release the license store, and suppressing
            // finalization follows the usual dispose pattern.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region internal properties
        /// <summary>
        /// Each of these getters builds a new list by an exact, case-sensitive match on
        /// IdentityMethodType, so callers cannot change the cache through the result, and every
        /// access scans the cache again.
        /// </summary>
        public virtual IList<IdentityLicenseInfo> SimAuthLicenses
        {
            get
            {
                return LicensesDescriptions.Where(
                    x => x.IdentityMethodType == "SimAuth")
                    .ToList();
            }
        }

        public virtual IList<IdentityLicenseInfo> MobileAuthLicenses
        {
            get
            {
                return LicensesDescriptions.Where(
                    x => x.IdentityMethodType == "MobileAuth")
                    .ToList();
            }
        }
        public virtual IList<IdentityLicenseInfo> CloudCspLicenses
        {
            get
            {
                return LicensesDescriptions.Where(
                    x => x.IdentityMethodType == "CloudCsp")
                    .ToList();
            }
        }
        
        /// <summary>
        /// The private setter means only the constructor assigns the list; CreateAsync and
        /// DeleteAsync add and remove entries so it follows the store.
        /// </summary>
        public IList<IdentityLicenseInfo> LicensesDescriptions { get; private set; }

        protected ILicenseStore<TLicense> Store { get; private set; }

        protected IAuthnMethodSubscriptionStore<TUser> SubscriptionsStore { get; private set; }

        #endregion

        #region public methods
        public virtual async Task<IdentityResult> CreateAsync(TLicense license)
        {
            ThrowIfDisposed();
            if (license == null)
            {
                throw new ArgumentNullException(nameof(license));
            }

            // license parsing
            IdentityLicenseInfo newLicenseInfo;
            // On a verification failure the error text comes from GetAdditionalInfo on the out
            // value, so this relies on the parse routine returning an object even when it fails.
            if (!LicenseInfoBase<IdentityLicenseInfo>.TryParseAndVerifyLicense(
                license.SerialNumber, license.OrganizationName, out newLicenseInfo))
            {
                return IdentityResult.Failed(newLicenseInfo.GetAdditionalInfo());
            }

            //already exists
            if (LicensesDescriptions.Where(x => x.SerialNumber == newLicenseInfo.SerialNumber).Count() > 0)
            {
                return IdentityResult.Failed(string.Format(Properties.Resources.ErrMsgLicenseAlreadyExists, newLicenseInfo.SerialNumber));
            }

            IdentityLicenseInfo existingStandartLicense = LicensesDescriptions
                .Where(x => x.LicenseType == LicenseType.Standart && x.IdentityMethodType == newLicenseInfo.IdentityMethodType)
                .FirstOrDefault();

            IdentityLicenseInfo existingDebugLicense = LicensesDescriptions
                .Where(x => x.LicenseType == LicenseType.Debug && x.IdentityMethodType == newLicenseInfo.IdentityMethodType)
                .FirstOrDefault();

            IdentityLicenseInfo existingSubscriptionLicense = LicensesDescriptions
                .Where(x => x.LicenseType == LicenseType.Subscription && x.IdentityMethodType == newLicenseInfo.IdentityMethodType)
                .FirstOrDefault();

            // Rules by type of the new license: Standart replaces any standard license of the same
            // method; Add needs a standard license of that method to exist; Subscription must
            // share SubscriptionPeriod with an existing subscription license of that method; every
            // other type, including Debug and Simple, is rejected here. For example, an existing
            // subscription license with period 12 and a new one with period 6 gives a failed
            // result and nothing is stored.
            if (newLicenseInfo.LicenseType == LicenseType.Standart)
            {
                if (existingStandartLicense != null)
                {
                    // remove existing standart license
                    await Store.DeleteAsync(existingStandartLicense.SerialNumber);
                    LicensesDescriptions.Remove(existingStandartLicense);
                }
            }
            else if (newLicenseInfo.LicenseType == LicenseType.Add)
            {
                if (existingStandartLicense == null)
                {
                    return IdentityResult.Failed(Properties.Resources.ErrMsgLicenseStandartLicenseRequired);
                }
            }
            else if (newLicenseInfo.LicenseType == LicenseType.Subscription)
            {
                if (existingSubscriptionLicense != null)
                {
                    if (existingSubscriptionLicense.SubscriptionPeriod != newLicenseInfo.SubscriptionPeriod)
                    {
                        return IdentityResult.Failed("Лицензии типа Subscription должны иметь одинаковый срок периода активации.");
                    } 
                }
            }
            else
            {
                return IdentityResult.Failed(String.Format(Properties.Resources.ErrMsgUnknownLicenseType, newLicenseInfo.LicenseType.ToString()));
            }

            // add new license
            await Store.CreateAsync(license);
            LicensesDescriptions.Add(newLicenseInfo);

            return IdentityResult.Success;
        }

        /// <summary>
        /// The record is saved without being parsed again and the cached description is left as it
        /// is, so selection keeps using the values read when the license was loaded or created.
        /// </summary>
        public virtual async Task<IdentityResult> UpdateAsync(TLicense license)
        {
            ThrowIfDisposed();

            if (license == null)
            {
                throw new ArgumentNullException(nameof(license));
            }

            await Store.UpdateAsync(license);
            return IdentityResult.Success;
        }

        /// <summary>
        /// If no cached description matches, Remove is given null and removes nothing, and Success
        /// is still returned once the store call completes.
        /// </summary>
        public virtual async Task<IdentityResult> DeleteAsync(string serialNumber)
        {
            ThrowIfDisposed();
            await Store.DeleteAsync(serialNumber);
            var licenseInfo = LicensesDescriptions.FirstOrDefault(x => x.SerialNumber == serialNumber);
            LicensesDescriptions.Remove(licenseInfo);
            return IdentityResult.Success;
        }

        public virtual async Task<TLicense> FindByIdAsync(int id)
        {
            ThrowIfDisposed();
            return await Store.FindByIdAsync(id);
        }

        /// <summary>
        /// Gets license for new user account creation
        /// </summary>
        /// <returns>new or existing license</returns>
        public IdentityLicenseInfo GetNewLicense(string methodType)
        {
            // Ищем вначале простую, чтобы псеводлицензии не отбирали лимит обычных
            IdentityLicenseInfo simpleLicense = LicensesDescriptions.FirstOrDefault(
                l => l.IdentityMethodType == methodType && l.LicenseType == LicenseType.Simple);

            // Simple licenses are tried first and are returned only while their token count leaves
            // room; their State is not checked. For example, a limit of 10 with 10 tokens already
            // carrying its serial number moves on to the standard license.
            if (simpleLicense != null && simpleLicense.IsUsersNumberEnough(GetAssignedUsersNumber(simpleLicense.SerialNumber)))
            {
                return simpleLicense;
            }

            // if ... standart license
            IdentityLicenseInfo standartLicense = LicensesDescriptions
                .SingleOrDefault(l => l.IdentityMethodType == methodType && l.LicenseType == LicenseType.Standart);

            // With no standard license only an enabled debug license can serve, and null is
            // returned when none exists or it is full.
            if (standartLicense == null)
            {
                // search debug license
                IdentityLicenseInfo debugLicense = LicensesDescriptions
                    .SingleOrDefault(l => l.IdentityMethodType == methodType && l.LicenseType == LicenseType.Debug
                        && l.State == LicenseState.Enabled);

                if (debugLicense == null)
                {
                    return null;
                }

                if (debugLicense.IsUsersNumberEnough(GetAssignedUsersNumber(debugLicense.SerialNumber)))
                {
                    return debugLicense;
                }
                else
                {
                    return null;
                }
            }

            int assignedUsersNumber = GetAssignedUsersNumber(standartLicense.SerialNumber);
            // A standard license must be Enabled as well as have room; failing either falls
            // through to the Add licenses.
            if (standartLicense.IsUsersNumberEnough(assignedUsersNumber)
                && standartLicense.State == LicenseState.Enabled)
            {
                return standartLicense;
            }

            // add license case
            var addLicenses = LicensesDescriptions
                .Where(l => l.IdentityMethodType == methodType && l.LicenseType == LicenseType.Add
                    && l.State == LicenseState.Enabled)
                .ToList();

            IdentityLicenseInfo addLicense = null;
            // The first enabled Add license with room wins, in cache order, and its usage is
            // counted separately by its own serial number.
            foreach (IdentityLicenseInfo l in addLicenses)
            {
                if (l.IsUsersNumberEnough(GetAssignedUsersNumber(l.SerialNumber)))
                {
                    addLicense = l;
                    break;
                }
            }

            if (addLicense != null)
            {
                return addLicense;
            }

            // try debug license
            var debugLicense1 = LicensesDescriptions
                    .SingleOrDefault(l => l.IdentityMethodType == methodType && l.LicenseType == LicenseType.Debug
                        && l.State == LicenseState.Enabled);

            if (debugLicense1 == null)
            {
                return null;
            }

            if (debugLicense1.IsUsersNumberEnough(GetAssignedUsersNumber(debugLicense1.SerialNumber)))
            {
                return debugLicense1;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Is assigned license can assign user accounts
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        public bool IsAssignedLicenseOperable(string serialNumber)
        {
            // An unknown serial number or a Stopped license is not operable; any other state
            // counts as operable.
            IdentityLicenseInfo licenseInfo = LicensesDescriptions.FirstOrDefault(l => l.SerialNumber == serialNumber);
            if (licenseInfo == null 
                || licenseInfo.State == LicenseState.Stopped)
            {
                return false;
            }

            return true;
        } 

        /// <summary>
        /// The out value is returned whatever the verification result was, so a caller learns of
        /// failure only from the returned object.
        /// </summary>
        public IdentityLicenseInfo GetLicenseInfo (string serialNumber, string organizationName)
        {
            IdentityLicenseInfo licenseInfo;
            LicenseInfoBase<IdentityLicenseInfo>.TryParseAndVerifyLicense(
                serialNumber, organizationName, out licenseInfo);

            return licenseInfo;

        }
        /// <summary>
        /// Gets users number already assigned to license
        /// </summary>
        /// <param name="serialNumber">license serial number</param>
        /// <returns>assigned users number</returns>
        public int GetAssignedUsersNumber(string serialNumber)
        {
            // Each call scans every token held by the token manager, so a selection that checks
            // several licenses scans them several times.
            return AuthnTokenManager.Tokens.Where(t => t.LicenseSerialNumber == serialNumber).Count();
        }
        #endregion

        #region protected
        protected virtual void Dispose(bool disposing)
        {
            // The store is disposed only on the first call with disposing true; the flag is set on
            // every call, so later guarded operations throw ObjectDisposedException.
            if (disposing && !disposed)
            {
                Store.Dispose();
            }

            disposed = true;
        }
        private AuthTokenManager<TAuthnToken> AuthnTokenManager { get; }
        private bool disposed = false;
        private void ThrowIfDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }
        #endregion

        #region MobileAuth
        /// <summary>
        /// Gets users number already assigned to license
        /// </summary>
        /// <param name="serialNumber">license serial number</param>
        /// <returns>assigned users number</returns>
        public int GetAssignedUsersNumberMobileAuth(string serialNumber)
        {
            // Mobile-auth use comes from the stored Counter, with null read as 0; the serial
            // number must match a stored record, since FirstOrDefault yields null for an unknown
            // one.
            return Store.Licenses.FirstOrDefault(l => l.SerialNumber == serialNumber).Counter ?? 0;
        }

        /// <summary>
        /// A user who already has any subscription counts as activated and nothing is charged.
        /// Otherwise a license is picked, a Subscription license also attaches a subscription
        /// expiring SubscriptionPeriod months from local now, and the chosen record's Counter is
        /// raised by one and saved.
        /// </summary>
        public async Task<bool> ActivateLicenseMobileAuth(TUser user, TAuthnMethod authnMethod)
        {
            try
            {
                IList<AuthnMethodSubscriptionInfo> existingSubscription = 
                    await SubscriptionsStore.GetAuthnMethodsSubscriptionAsync(user);
                if (existingSubscription != null && existingSubscription.Count() > 0)
                {
                    return true;
                }

                // GetNewLicenseMobileAuth throws InvalidOperationException when no mobile-auth
                // licenses are cached, and the catch below rethrows it.
                var licenseInfo = GetNewLicenseMobileAuth();

                if (licenseInfo == null)
                {
                    return false;
                }

                if (licenseInfo.LicenseType == LicenseType.Subscription)
                {
                    AuthnMethodSubscriptionInfo subscriptionInfo = new AuthnMethodSubscriptionInfo();
                    subscriptionInfo.ExpirationTime = DateTime.Now.AddMonths((int)licenseInfo.SubscriptionPeriod);
                    subscriptionInfo.IsBlocked = false;
                    subscriptionInfo.Method = authnMethod;
                    await SubscriptionsStore.AddAuthnMethodSubscription(user, subscriptionInfo);
                }

                var license = Store.Licenses.FirstOrDefault(l => l.SerialNumber == licenseInfo.SerialNumber);
                // A null Counter starts at 1; otherwise it is incremented, so 4 becomes 5.
                if (license.Counter == null)
                {
                    license.Counter = 1;
                }
                else
                {
                    license.Counter++;
                }

                await Store.UpdateAsync(license);
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Blocks the subscription when no subscription license has room. Otherwise it unblocks the
        /// subscription, restarts its expiry from now, and charges the chosen license's Counter.
        /// Any exception is replaced by a plain Exception with no message.
        /// </summary>
        public async Task UpdateSubscriptionLicenseMobileAuth(TUser user, AuthnMethodSubscriptionInfo subscriptionInfo)
        {
            try
            {
                var newSubscriptionLicenseInfo = GetAvailableSubscriptionLicense();

                // The blocking branch is taken only when no license is available and the
                // subscription is not yet blocked; it saves the subscription and returns without
                // touching any counter.
                if (newSubscriptionLicenseInfo == null && !subscriptionInfo.IsBlocked)
                {
                    // license capacity exceeded so block authn method
                    subscriptionInfo.IsBlocked = true;
                    await SubscriptionsStore.UpdateAuthnMethodSubscription(user, subscriptionInfo);
                    return;
                }

                // there is available subscription license
                subscriptionInfo.IsBlocked = false;

                // The period is cast to int and used as a month count, so a period of 12 gives an
                // expiry one year from local now.
                subscriptionInfo.ExpirationTime = DateTime.Now.AddMonths((int)newSubscriptionLicenseInfo.SubscriptionPeriod);
                await SubscriptionsStore.UpdateAuthnMethodSubscription(user, subscriptionInfo);

                var newSubscriptionLicense = Store.Licenses.FirstOrDefault(l => l.SerialNumber == newSubscriptionLicenseInfo.SerialNumber);
                if (newSubscriptionLicense.Counter == null)
                {
                    newSubscriptionLicense.Counter = 1;
                }
                else
                {
                    newSubscriptionLicense.Counter++;
                }

                await Store.UpdateAsync(newSubscriptionLicense);
            }
            catch (Exception)
            {
                throw new Exception();
            }
        }
        
        /// <summary>
        /// A user who still has a subscription is left as is and true is returned. Otherwise one
        /// use is released from the first non-subscription mobile-auth license whose Counter is
        /// above zero. Any exception gives false.
        /// </summary>
        public async Task<bool> DeactivateLicenseMobileAuth(TUser user)
        {
            try
            {
                var existingSubscription = await SubscriptionsStore.GetAuthnMethodsSubscriptionAsync(user);
                if (existingSubscription != null && existingSubscription.Count() > 0)
                {
                    return true;
                }

                var subscriptionLicenses = MobileAuthLicenses
                    .Where(l => l.LicenseType != LicenseType.Subscription)
                    .ToList();

                foreach (var licenseInfo in subscriptionLicenses)
                {                  
                    var license = Store.Licenses.FirstOrDefault(l => l.SerialNumber == licenseInfo.SerialNumber);
                    // A null Counter compares as not greater than zero, so such records are
                    // skipped and the loop moves on.
                    if (license.Counter > 0)
                    {
                        license.Counter--;
                        await Store.UpdateAsync(license);
                        // The loop stops after one decrement, so each call releases at most one
                        // use.
                        break;
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Gets license for new user account creation
        /// </summary>
        /// <returns>new or existing license</returns>
        public IdentityLicenseInfo GetNewLicenseMobileAuth()
        {
            // Selection order is Simple, then Standart, then Add, then Subscription, with usage
            // read from stored counters rather than tokens.
            if (MobileAuthLicenses.Count == 0)
            {
                throw new InvalidOperationException("Проблема с лицензией на данный метод аутентификации.");
            }

            // As in GetNewLicense, a Simple license is taken while its counter leaves room,
            // without checking its State.
            IdentityLicenseInfo simpleLicense = MobileAuthLicenses.FirstOrDefault(l => l.LicenseType == LicenseType.Simple);

            if (simpleLicense != null && simpleLicense.IsUsersNumberEnough(GetAssignedUsersNumberMobileAuth(simpleLicense.SerialNumber)))
            {
                return simpleLicense;
            }

            // if ... standart license
            IdentityLicenseInfo standartLicense = MobileAuthLicenses
                .SingleOrDefault(l => l.LicenseType == LicenseType.Standart);

            // With no standard license the search skips the Add licenses and goes straight to
            // subscription licenses.
            if (standartLicense == null)
            {
                return GetAvailableSubscriptionLicense();
            }

            int assignedUsersNumber = GetAssignedUsersNumberMobileAuth(standartLicense.SerialNumber);
            // For example, a standard limit of 50 with Counter 50 falls through to the Add
            // licenses, as does a standard license that is not Enabled.
            if (standartLicense.IsUsersNumberEnough(assignedUsersNumber)
                && standartLicense.State == LicenseState.Enabled)
            {
                return standartLicense;
            }

            // add license case
            var addLicenses = MobileAuthLicenses
                .Where(l => l.LicenseType == LicenseType.Add
                    && l.State == LicenseState.Enabled)
                .ToList();

            IdentityLicenseInfo addLicense = null;
            foreach (IdentityLicenseInfo l in addLicenses)
            {
                if (l.IsUsersNumberEnough(GetAssignedUsersNumberMobileAuth(l.SerialNumber)))
                {
                    addLicense = l;
                    break;
                }
            }

            if (addLicense != null)
            {
                return addLicense;
            }

            // try subscription license
            return GetAvailableSubscriptionLicense();
        }

        /// <summary>
        /// Returns the first enabled Subscription license, in cache order, whose Counter leaves
        /// room, or null when all are full or none exist.
        /// </summary>
        private IdentityLicenseInfo GetAvailableSubscriptionLicense()
        {
            var allSubscriptionLicenses = MobileAuthLicenses
                .Where(l => l.LicenseType == LicenseType.Subscription
                    && l.State == LicenseState.Enabled)
                .ToList();

            if (allSubscriptionLicenses != null)
            {
                IdentityLicenseInfo subscriptionLicense = null;
                foreach (IdentityLicenseInfo l in allSubscriptionLicenses)
                {
                    if (l.IsUsersNumberEnough(GetAssignedUsersNumberMobileAuth(l.SerialNumber)))
                    {
                        subscriptionLicense = l;
                        break;
                    }
                }

                if (subscriptionLicense != null)
                {
                    return subscriptionLicense;
                }
            }

            return null;
        }
        #endregion
    }
}
