namespace NortaVio.DSS.Identity.Managers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using NortaVio.DSS.Common;
    using NortaVio.DSS.Common.Service;
    using NortaVio.DSS.Common.UserManagementService;
    using NortaVio.DSS.Common.Utils;
    using NortaVio.DSS.Identity.Validators;
    using Microsoft.AspNet.Identity;
    using Properties;

    /// <summary>
    /// Provides the APIs for managing users and user rdns in a persistence store.
    /// </summary>
    public class DssUserManager<TUser> : UserManager<TUser> where TUser : class, IDssUser
    {
        /// <summary>
        /// Set once by Dispose and checked at the start of every public member, including the
        /// capability properties.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="DssUserManager{TUser}"/> class.
        /// </summary>
        public DssUserManager(IUserStore<TUser> userStore)
            : base(userStore)
        {
            // The user validator is replaced with one built on this manager so that validation can
            // query other users through it; every UpdateAsync in this class runs it.
            UserValidator = new DssUserValidator<TUser>(this);
        }

        /// <summary>
        /// Gets a value indicating whether the backing user store supports rdns.
        /// </summary>
        public bool SupportsUserRdn
        {
            get
            {
                ThrowIfDisposed();
                // These properties only test the store's interfaces; the matching Get…Store
                // helpers below throw NotSupportedException in the same case.
                return Store is IUserRdnStore<TUser>;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the backing user store supports policies.
        /// </summary>
        public bool SupportsUserPolicy
        {
            get
            {
                ThrowIfDisposed();
                return Store is IUserPolicyStore<TUser>;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the backing user store supports authentication methods.
        /// </summary>
        public bool SupportsUserAuthnMethods
        {
            get
            {
                ThrowIfDisposed();
                return Store is IUserAuthMethodStore<TUser>;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the backing user store supports user groups.
        /// </summary>
        public bool SupportsUserGroups
        {
            get
            {
                ThrowIfDisposed();
                return Store is IUserGroupStore<TUser>;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the backing user store supports OTP tokens.
        /// </summary>
        public bool SupportsUserOtpTokens
        {
            get
            {
                ThrowIfDisposed();
                return Store is IUserTokenStore<TUser>;
            }
        }

        public virtual async Task<TUser> FindByRdnsAsync(IEnumerable<UserRdnInfo> userRdns)
        {
            ThrowIfDisposed();
            var store = GetRdnStore();
            if (store == null)
            {
                throw new ArgumentNullException("rdnStore");
            }

            // A null or empty rdn list returns null without touching the store.
            if (userRdns != null && userRdns.Any())
            {
                var list = userRdns.Select(userRdn =>
                {
                    var rdn = userRdn.Rdn;
                    return new SubjectNameComponent
                    {
                        IsRequired = rdn.Required,
                        Name = rdn.FriendlyName,
                        StringIdentifier = rdn.StringIdentifier,
                        OID = rdn.Oid,
                        Order = rdn.Order,
                        Value = userRdn.Value
                    };
                }).ToList();

                // The hash is taken over the components in the order the caller passed them, with
                // no sort by Order; matching a stored hash depends on that order or on what
                // GetNormalizedDnHash does with it.
                var dn = new DistinguishName(list);
                string hash = dn.GetNormalizedDnHash();
                // The stored hash is tried first; the slower lookup by individual rdns below runs
                // only when no user carries this hash.
                TUser user = await store.FindByDnHashAsync(hash);
                if (user == null)
                {
                    // A user found only by rdns has its DnHash set and saved, so the next lookup
                    // with the same rdns returns it from the first query. If UpdateAsync fails,
                    // its result is ignored and the user is still returned.
                    user = await store.FindByRdnsAsync(userRdns);
                    if (user != null)
                    {
                        user.DnHash = hash;
                        await UpdateAsync(user);
                    }
                }

                return user;
            }

            return null;
        }

        public virtual async Task<IList<UserRdnInfo>> GetRdnsAsync(string userId)
        {
            ThrowIfDisposed();
            var store = GetRdnStore();
            var user = await FindByIdAsync(userId);
            if (user == null)
            {
                throw new InvalidOperationException(Resources.UserIdNotFound);
            }

            return await store.GetRdnsAsync(user);
        }

        /// <summary>
        /// Gets user's Distinguish Name.
        /// </summary>
        /// <param name="userId">User's identifier.</param>
        /// <returns>User's Distinguish Name.</returns>
        public virtual async Task<string> GetDistinguishedNameAsync(string userId)
        {
            ThrowIfDisposed();
            var subjectNameComponents = new List<SubjectNameComponent>();
            foreach (var userRdn in await GetRdnsAsync(userId))
            {
                var rdn = userRdn.Rdn;
                subjectNameComponents.Add(new SubjectNameComponent
                {
                    IsRequired = rdn.Required,
                    Name = rdn.FriendlyName,
                    StringIdentifier = rdn.StringIdentifier,
                    OID = rdn.Oid,
                    Order = rdn.Order,
                    Value = userRdn.Value
                });
            }

            // Components are sorted by Order before the name is built, so the result does not
            // depend on the order the store returns them. A user with no rdns gets an empty
            // string, not null. Task.FromResult only wraps a value that is already computed.
            return await Task.FromResult(
                subjectNameComponents.Count > 0
                    ? new DistinguishName(subjectNameComponents.OrderBy(snc => snc.Order).ToList()).Value
                    : string.Empty);
        }

        /// <summary>
        /// Replaces user's RDNs.
        /// </summary>
        public virtual async Task<IdentityResult> ReplaceRdnsAsync(string userId, IEnumerable<UserRdnInfo> rdns)
        {
            ThrowIfDisposed();
            if (rdns == null)
            {
                throw new ArgumentNullException("rdns");
            }

            var store = GetRdnStore();
            var user = await FindByIdAsync(userId);
            if (user == null)
            {
                throw new InvalidOperationException(Resources.UserIdNotFound);
            }

            // The old set is read before any change, so both loops below compare against the state
            // at entry. Rdns are matched by Rdn.Id only, never by value.
            var oldRdns = await store.GetRdnsAsync(user);
            // The input is materialised once because it is enumerated once per old rdn and again
            // in the add loop; a lazy sequence would otherwise be re-run each time.
            var rdnInfos = rdns as IList<UserRdnInfo> ?? rdns.ToList();
            // An old rdn whose Id is absent from the new list is removed; one whose Id is present
            // is overwritten by the first new entry with that Id. If the new list holds the same
            // Id twice, only the first is used for the update.
            foreach (var or in oldRdns)
            {
                // A per-iteration copy keeps each lambda bound to the current old rdn.
                var or1 = or;
                if (rdnInfos.All(r => r.Rdn.Id != or1.Rdn.Id))
                {
                    await store.RemoveRdnAsync(user, or);
                }
                else
                {
                    var rdn = rdnInfos.First(r => r.Rdn.Id == or1.Rdn.Id);
                    await store.UpdateRdnAsync(user, rdn);
                }
            }

            // Only Ids that were not in the old set are added, so an Id present both before and
            // after is never added twice. With an empty new list every old rdn is removed and
            // nothing is added.
            foreach (var r in rdnInfos)
            {
                if (oldRdns.All(e => e.Rdn.Id != r.Rdn.Id))
                {
                    await store.AddRdnAsync(user, r);
                }
            }

            // The set is read back from the store after the changes, so the hash reflects what was
            // actually stored rather than the input list.
            oldRdns = await store.GetRdnsAsync(user);
            // When the user is left with no rdns, DnHash is cleared.
            if (!CommonUtil.IsNullOrEmpty(oldRdns))
            {
                var distNm = new DistinguishName(oldRdns.Select(userRdn =>
                {
                    var rdn = userRdn.Rdn;
                    return new SubjectNameComponent
                    {
                        IsRequired = rdn.Required,
                        Name = rdn.FriendlyName,
                        StringIdentifier = rdn.StringIdentifier,
                        OID = rdn.Oid,
                        Order = rdn.Order,
                        Value = userRdn.Value
                    };
                }).ToList());
                user.DnHash = distNm.GetNormalizedDnHash();
            }
            else
            {
                user.DnHash = null;
            }
            
            // The user is saved even when nothing changed, so validation runs on every call and
            // its result is returned.
            return await UpdateAsync(user);
        }

        /// <summary>
        /// Adds an authentication method to the user.
        /// </summary>
        /// <param name="userId">User's identifier.</param>
        /// <param name="authnMethod">The <see cref="UserAuthnMethodInfo"/> of the authentication method to add.</param>
        /// <returns>The task object representing the asynchronous operation.</returns>
        public virtual async Task<IdentityResult> AddAuthnMethodAsync(string userId, UserAuthnMethodInfo authnMethod)
        {
            ThrowIfDisposed();
            var store = GetAuthnMethodStore();
            var user = await FindByIdAsync(userId);
            if (user == null)
            {
                throw new InvalidOperationException(Resources.UserIdNotFound);
            }

            // The method is written through the store first and the user is then saved, so the
            // validator runs after the store change.
            await store.AddAuthnMethod(user, authnMethod);

            return await UpdateAsync(user);
        }

        /// <summary>
        /// Updates user's authentication method.
        /// </summary>
        /// <param name="userId">User's identifier.</param>
        /// <param name="authnMethod">The <see cref="UserAuthnMethodInfo"/> of the authentication method to update.</param>
        /// <returns>The task object representing the asynchronous operation.</returns>
        public virtual async Task<IdentityResult> UpdateAuthnMethodAsync(string userId, UserAuthnMethodInfo authnMethod)
        {
            ThrowIfDisposed();
            var store = GetAuthnMethodStore();
            var user = await FindByIdAsync(userId);
            if (user == null)
            {
                throw new InvalidOperationException(Resources.UserIdNotFound);
            }

            await store.UpdateAuthnMethod(user, authnMethod);

            return await UpdateAsync(user);
        }

        /// <summary>
        /// Removes an authentication method from the user.
        /// </summary>
        /// <param name="userId">User's identifier.</param>
        /// <param name="authnMethod">The <see cref="UserAuthnMethodInfo"/> of the authentication method to remove.</param>
        /// <returns>The task object representing the asynchronous operation.</returns>
        public virtual async Task<IdentityResult> RemoveAuthnMethodAsync(string userId, UserAuthnMethodInfo authnMethod)
        {
            ThrowIfDisposed();
            var store = GetAuthnMethodStore();
            var user = await FindByIdAsync(userId);
            if (user == null)
            {
                throw new InvalidOperationException(Resources.UserIdNotFound);
            }

            await store.RemoveAuthnMethod(user, authnMethod);
            
            return await UpdateAsync(user);
        }

        /// <summary>
        /// Gets user's authentication methods.
        /// </summary>
        /// <param name="userId">User's identifier.</param>
        /// <returns>User's authentication methods.</returns>
        public virtual async Task<IList<UserAuthnMethodInfo>> GetAuthnMethodsAsync(string userId)
        {
            ThrowIfDisposed();
            var store = GetAuthnMethodStore();
            var user = await FindByIdAsync(userId);
            if (user == null)
            {
                throw new InvalidOperationException(Resources.UserIdNotFound);
            }

            return await store.GetAuthnMethodsAsync(user);
        }

        /// <summary>
        /// Gets user's authentication methods.
        /// </summary>
        /// <param name="user">User's instance.</param>
        /// <returns>User's authentication methods.</returns>
        public virtual async Task<IList<UserAuthnMethodInfo>> GetAuthnMethodsAsync(TUser user)
        {
            // Unlike the overload taking an id, this one does no lookup and trusts the given
            // instance; a null user reports the same not-found message as an unknown id.
            ThrowIfDisposed();
            var store = GetAuthnMethodStore();
            if (user == null)
            {
                throw new InvalidOperationException(Resources.UserIdNotFound);
            }

            return await store.GetAuthnMethodsAsync(user);
        }

        public virtual async Task<IdentityResult> ChangeAuthnMethodAsync(string userId, UserAuthnMethodInfo authnMethodInfo)
        {
            ThrowIfDisposed();
            // The null check runs before the user lookup, so a null method fails even for an
            // unknown user.
            if (authnMethodInfo == null)
            {
                throw new ArgumentNullException("authnMethodInfo");
            }

            var store = GetAuthnMethodStore();
            var user = await FindByIdAsync(userId);
            if (user == null)
            {
                throw new InvalidOperationException(Resources.UserIdNotFound);
            }

            // Only the first stored method is looked at; the user is treated as having at most
            // one. If its Type equals the new one, the call returns Success without writing, even
            // if other fields of the new method differ.
            var authnMethodsInfoList = await store.GetAuthnMethodsAsync(user);
            var prevAuthnMethod = authnMethodsInfoList.FirstOrDefault();
            if (prevAuthnMethod != null)
            {
                if (prevAuthnMethod.Method.Type.Equals(authnMethodInfo.Method.Type))
                {
                    return IdentityResult.Success;
                }

                // The old method is removed before the new one is added, so the user never holds
                // both after a successful call. A failure in the add leaves the user with no
                // method.
                await store.RemoveAuthnMethod(user, prevAuthnMethod);
            }

            await store.AddAuthnMethod(user, authnMethodInfo);
            return await UpdateAsync(user);
        }


        /// <summary>
        /// Adds a policy to the user.
        /// </summary>
        /// <param name="userId">User's identifier.</param>
        /// <param name="policy">Policy of the user.</param>
        /// <returns>The task object representing the asynchronous operation.</returns>
        public virtual async Task<IdentityResult> AddPolicyAsync(string userId, IdentityUserPolicy policy)
        {
            ThrowIfDisposed();
            var store = GetPolicyStore();
            var user = await FindByIdAsync(userId);
            if (user == null)
            {
                throw new InvalidOperationException(Resources.UserIdNotFound);
            }

            // Policies follow the same pattern: store change first, then a save of the user whose
            // result is returned.
            await store.AddPolicyAsync(user, policy);

            return await UpdateAsync(user);
        }

        /// <summary>
        /// Updates user's policy.
        /// </summary>
        /// <param name="userId">User's identifier.</param>
        /// <param name="policy">Policy of the user.</param>
        /// <returns>The task object representing the asynchronous operation.</returns>
        public virtual async Task<IdentityResult> UpdatePolicyAsync(string userId, IdentityUserPolicy policy)
        {
            ThrowIfDisposed();
            var store = GetPolicyStore();
            var user = await FindByIdAsync(userId);
            if (user == null)
            {
                throw new InvalidOperationException(Resources.UserIdNotFound);
            }

            await store.UpdatePolicyAsync(user, policy);

            return await UpdateAsync(user);
        }

        /// <summary>
        /// Gets user's policy.
        /// </summary>
        /// <param name="userId">User's identifier.</param>
        /// <param name="type">Type of policy to get.</param>
        /// <returns>User's policy. Returns <c>null</c> if the policy is not found.</returns>
        public virtual async Task<IdentityUserPolicy> GetPolicyAsync(string userId, PolicyType type)
        {
            ThrowIfDisposed();
            var store = GetPolicyStore();
            var user = await FindByIdAsync(userId);
            if (user == null)
            {
                throw new InvalidOperationException(Resources.UserIdNotFound);
            }

            return await store.GetPolicyAsync(user, type);
        }
        /// <summary>
        /// Finds user's information associated with the specified phone number.
        /// </summary>
        /// <param name="phoneDigits">Phone number.</param>
        /// <returns>User's information associated with the specified phone number. Returns <c>null</c> if no user was found.</returns>
        public virtual async Task<TUser> FindByPhoneAsync(string phoneDigits)
        {
            ThrowIfDisposed();
            // Contact lookups return whatever the store returns, null when no user matches; no
            // argument check is made here.
            var store = this.GetContactInfoStore();
            return await store.FindByPhoneAsync(phoneDigits);
        }

        /// <summary>
        /// Finds user's information associated with the specified email.
        /// </summary>
        /// <param name="loweredEmail">Lowered email.</param>
        /// <returns>User's information associated with the specified email. Returns <c>null</c> if no user was found.</returns>
        public override async Task<TUser> FindByEmailAsync(string loweredEmail)
        {
            ThrowIfDisposed();
            var store = this.GetContactInfoStore();
            return await store.FindByEmailAsync(loweredEmail);
        }

        /// <summary>
        /// Finds user's information associated with the specified contact information.
        /// </summary>
        /// <param name="contact">Contact information.</param>
        /// <param name="contactType">Type of contact.</param>
        /// <returns>User's information associated with the specified contact information.
        /// Returns <c>null</c> if no user was found.</returns>
        public async Task<TUser> FindByContactAsync(string contact, ContactInfoType contactType)
        {
            ThrowIfDisposed();
            var store = this.GetContactInfoStore();
            return await store.FindByContactAsync(contact, contactType);
        }

        /// <summary>
        /// Gets a dictionary of groups users' contact information is divided by.
        /// </summary>
        /// <param name="contactType">Type of contact information to get groups of.</param>
        /// <returns>Dictionary of groups users' contact information is divided by.</returns>
        public Dictionary<string, int> GetContactGroups(ContactInfoType contactType)
        {
            ThrowIfDisposed();
            var store = this.GetContactInfoStore();
            // The returned dictionary comes straight from the store.
            return store.GetContactGroups(contactType);
        }

        /// <summary>
        /// Gets user's contact information.
        /// </summary>
        /// <param name="userId">User's identifier.</param>
        /// <param name="contactType">Type of contact information to get all list of.</param>
        /// <returns>List of user's contact information.</returns>
        public virtual async Task<List<UserContactInfo>> GetContactInfosAsync(string userId, ContactInfoType contactType)
        {
            ThrowIfDisposed();
            var store = this.GetContactInfoStore();
            var user = await this.FindByIdAsync(userId);
            if (user == null)
            {
                throw new InvalidOperationException(Resources.UserIdNotFound);
            }

            return await store.GetContactInfosAsync(user, contactType);
        }

        /// <summary>
        /// Adds user's contact information.
        /// </summary>
        /// <param name="userId">User's identifier.</param>
        /// <param name="contactInfo">User's contact information.</param>
        /// <returns>The task object representing the asynchronous operation.</returns>
        public virtual async Task<IdentityResult> AddContactInfoAsync(string userId, UserContactInfo contactInfo)
        {
            ThrowIfDisposed();
            var store = this.GetContactInfoStore();
            var user = await this.FindByIdAsync(userId);
            if (user == null)
            {
                throw new InvalidOperationException(Resources.UserIdNotFound);
            }

            // Contact changes are saved through UpdateAsync, so validation may fail after the
            // store has already taken the change.
            await store.AddContactInfoAsync(user, contactInfo);

            return await this.UpdateAsync(user);
        }

        /// <summary>
        /// Updates user's contact information.
        /// </summary>
        /// <param name="userId">User's identifier.</param>
        /// <param name="contactInfo">User's contact information.</param>
        /// <returns>The task object representing the asynchronous operation.</returns>
        public virtual async Task<IdentityResult> UpdateContactInfoAsync(string userId, UserContactInfo contactInfo)
        {
            ThrowIfDisposed();
            var store = this.GetContactInfoStore();
            var user = await this.FindByIdAsync(userId);
            if (user == null)
            {
                throw new InvalidOperationException(Resources.UserIdNotFound);
            }

            await store.UpdateContactInfoAsync(user, contactInfo);

            return await this.UpdateAsync(user);
        }

        /// <summary>
        /// Removes user's contact information.
        /// </summary>
        /// <param name="userId">User's identifier.</param>
        /// <param name="contactInfo">User's contact information.</param>
        /// <returns>The task object representing the asynchronous operation.</returns>
        public virtual async Task<IdentityResult> RemoveContactInfoAsync(string userId, UserContactInfo contactInfo)
        {
            ThrowIfDisposed();
            var store = this.GetContactInfoStore();
            var user = await this.FindByIdAsync(userId);
            if (user == null)
            {
                throw new InvalidOperationException(Resources.UserIdNotFound);
            }

            await store.RemoveContactInfoAsync(user, contactInfo);

            return await this.UpdateAsync(user);
        }
        
        /// <summary>
        /// Gets a list of groups user is a part of.
        /// </summary>
        /// <param name="userId">User's identifier.</param>
        /// <returns>List of groups the user is a part of.</returns>
        public virtual async Task<IList<UserGroupInfo>> GetGroupsAsync(string userId)
        {
            ThrowIfDisposed();
            var store = this.GetGroupStore();
            var user = await this.FindByIdAsync(userId);
            if (user == null)
            {
                throw new InvalidOperationException(Resources.UserIdNotFound);
            }

            // The store's group list is read synchronously inside this async method.
            return store.GetGroups(user);
        }

        /// <summary>
        /// Adds user to the specified group.
        /// </summary>
        /// <param name="userId">User's identifier.</param>
        /// <param name="groupInfo">Information about the group to add user to.</param>
        /// <returns>The task object representing the asynchronous operation.</returns>
        public virtual async Task<IdentityResult> AddToGroupAsync(string userId, UserGroupInfo groupInfo)
        {
            ThrowIfDisposed();
            // The null check comes first so no user lookup happens for a missing group.
            if (groupInfo == null)
            {
                throw new ArgumentNullException("groupInfo");
            }

            var store = this.GetGroupStore();
            var user = await this.FindByIdAsync(userId);
            if (user == null)
            {
                throw new InvalidOperationException(Resources.UserIdNotFound);
            }

            // Membership is tested with Contains, so the group's equality rules decide what counts
            // as a duplicate. A duplicate returns a failed result instead of throwing, and nothing
            // is written.
            if (store.GetGroups(user).Contains(groupInfo))
            {
                return new IdentityResult(Resources.UserAlreadyInGroup);
            }

            await store.AddToGroupAsync(user, groupInfo);

            return await this.UpdateAsync(user);
        }

        /// <summary>
        /// Removes user from the specified group.
        /// </summary>
        /// <param name="userId">User's identifier.</param>
        /// <param name="groupInfo">Information about the group to remove user from.</param>
        /// <returns>The task object representing the asynchronous operation.</returns>
        public virtual async Task<IdentityResult> RemoveFromGroupAsync(string userId, UserGroupInfo groupInfo)
        {
            ThrowIfDisposed();
            var store = this.GetGroupStore();
            var user = await this.FindByIdAsync(userId);
            if (user == null)
            {
                throw new InvalidOperationException(Resources.UserIdNotFound);
            }

            // Removing from a group the user is not in returns a failed result rather than an
            // exception.
            if (!await store.IsInGroupAsync(user, groupInfo))
            {
                return new IdentityResult(Resources.UserNotInGroup);
            }

            await store.RemoveFromGroupAsync(user, groupInfo);

            return await this.UpdateAsync(user);
        }

        /// <summary>
        /// Removes user from all other groups and adds to the specified, if they exist.
        /// </summary>
        /// <param name="userId">User's identifier.</param>
        /// <param name="groupInfos">List of information about the groups to add user to after removing from previous ones.</param>
        /// <returns>The task object representing the asynchronous operation.</returns>
        public virtual async Task<IdentityResult> MoveToGroupsAsync(string userId, IEnumerable<UserGroupInfo> groupInfos)
        {
            ThrowIfDisposed();
            var store = this.GetGroupStore();
            var user = await this.FindByIdAsync(userId);
            if (user == null)
            {
                throw new InvalidOperationException(Resources.UserIdNotFound);
            }

            // Replacing all memberships is left to the store in a single call; groupInfos is
            // passed on unchecked, including when null.
            await store.MoveToGroupsAsync(user, groupInfos);

            return await this.UpdateAsync(user);
        }

        /// <summary>
        /// Checks whether user belongs to the specified group.
        /// </summary>
        /// <param name="userId">User's identifier.</param>
        /// <param name="groupInfo">Information about the group to check if user is in or not.</param>
        /// <returns><c>true</c> if user belongs to the specified group; otherwise <c>false</c>.</returns>
        public virtual async Task<bool> IsInGroupAsync(string userId, UserGroupInfo groupInfo)
        {
            ThrowIfDisposed();
            if (groupInfo == null)
            {
                throw new ArgumentNullException("groupInfo");
            }

            var store = this.GetGroupStore();
            var user = await this.FindByIdAsync(userId);
            if (user == null)
            {
                throw new InvalidOperationException(Resources.UserIdNotFound);
            }

            return await store.IsInGroupAsync(user, groupInfo);
        }

        /// <summary>
        /// Gets user's OTP tokens.
        /// </summary>
        /// <param name="userId">User's identifier.</param>
        /// <returns>User's OTP tokens.</returns>
        public virtual async Task<IList<UserTokenInfo>> GetTokensAsync(string userId)
        {
            ThrowIfDisposed();
            var store = this.GetOtpTokenStore();
            var user = await this.FindByIdAsync(userId);
            if (user == null)
            {
                throw new InvalidOperationException(Resources.UserIdNotFound);
            }

            return await store.GetTokensAsync(user);
        }

        /// <summary>
        /// Gets user's OTP tokens.
        /// </summary>
        /// <param name="userId">User's identifier.</param>
        /// <returns>User's OTP tokens.</returns>
        public virtual IList<UserTokenInfo> GetTokens(string userId)
        {
            ThrowIfDisposed();
            var store = this.GetOtpTokenStore();
            // This synchronous path goes through the user store's own FindById rather than the
            // async manager lookup, so it can run without awaiting.
            var user = this.GetDssUserStore().FindById(userId);
            if (user == null)
            {
                throw new InvalidOperationException(Resources.UserIdNotFound);
            }

            return store.GetTokens(user);
        }

        public virtual TUser FindById(string userId)
        {
            ThrowIfDisposed();
            var store = this.GetDssUserStore();
            return store.FindById(userId);
        }

        /// <summary>
        /// Creates a new OTP token.
        /// </summary>
        /// <param name="userId">User's identifier.</param>
        /// <param name="token">Token information..</param>
        /// <returns>The task object representing the asynchronous operation.</returns>
        public virtual async Task CreateTokenAsync(string userId, IAuthnToken token)
        {
            ThrowIfDisposed();
            var store = this.GetOtpTokenStore();
            var user = await this.FindByIdAsync(userId);
            if (user == null)
            {
                throw new InvalidOperationException(Resources.UserIdNotFound);
            }

            // Tokens are created without calling UpdateAsync, so the user record is not
            // revalidated or saved here, unlike the other add methods.
            var tokenInfo = new UserTokenInfo { Token = token };
            await store.CreateTokenAsync(user, tokenInfo);
        }

        /// <summary>
        /// Updates OTP token.
        /// </summary>
        /// <param name="tokenSerial">Token's serial number.</param>
        /// <param name="dynamicParameters">Dynamic parameters.</param>
        /// <returns>The task object representing the asynchronous operation.</returns>
        public virtual async Task UpdateTokenAsync(string tokenSerial, string dynamicParameters)
        {
            ThrowIfDisposed();
            var store = this.GetOtpTokenStore();
            // Tokens are addressed by serial alone, with no user lookup, so any token serial in
            // the store can be changed or removed through these calls.
            await store.UpdateTokenAsync(tokenSerial, dynamicParameters);
        }

        /// <summary>
        /// Removes OTP token.
        /// </summary>
        /// <param name="tokenSerial">Token's serial number.</param>
        /// <returns>The task object representing the asynchronous operation.</returns>
        public virtual async Task RemoveTokenAsync(string tokenSerial)
        {
            ThrowIfDisposed();
            var store = this.GetOtpTokenStore();
            await store.RemoveTokenAsync(tokenSerial);
        }

        /// <summary>
        /// Gets <see cref="IUserTokenStore{TUser}"/> of the current instance.
        /// </summary>
        /// <returns><see cref="IUserTokenStore{TUser}"/> of the current instance.</returns>
        private IUserTokenStore<TUser> GetOtpTokenStore()
        {
            // Each helper turns a missing store capability into NotSupportedException, so callers
            // fail before any user lookup.
            var store = Store as IUserTokenStore<TUser>;
            if (store == null)
            {
                throw new NotSupportedException(Resources.StoreNotIUserTokenStore);
            }

            return store;
        }

        /// <summary>
        /// Gets <see cref="IUserGroupStore{TUser}"/> of the current instance.
        /// </summary>
        /// <returns><see cref="IUserGroupStore{TUser}"/> of the current instance.</returns>
        private IUserGroupStore<TUser> GetGroupStore()
        {
            var store = Store as IUserGroupStore<TUser>;
            if (store == null)
            {
                throw new NotSupportedException(Resources.StoreNotIUserGroupStore);
            }

            return store;
        }

        /// <summary>
        /// Gets <see cref="IUserRdnStore{TUser}"/> of the current instance.
        /// </summary>
        /// <returns><see cref="IUserRdnStore{TUser}"/> of the current instance.</returns>
        private IUserRdnStore<TUser> GetRdnStore()
        {
            var store = Store as IUserRdnStore<TUser>;
            if (store == null)
            {
                throw new NotSupportedException(Resources.StoreNotIUserRdnStore);
            }

            return store;
        }

        /// <summary>
        /// Gets <see cref="IUserAuthMethodStore{TUser}"/> of the current instance.
        /// </summary>
        /// <returns><see cref="IUserAuthMethodStore{TUser}"/> of the current instance.</returns>
        private IUserAuthMethodStore<TUser> GetAuthnMethodStore()
        {
            var store = Store as IUserAuthMethodStore<TUser>;
            if (store == null)
            {
                throw new NotSupportedException(Resources.StoreNotIUserAuthnMethodStore);
            }

            return store;
        }

        /// <summary>
        /// Gets <see cref="IUserPolicyStore{TUser}"/> of the current instance.
        /// </summary>
        /// <returns><see cref="IUserPolicyStore{TUser}"/> of the current instance.</returns>
        private IUserPolicyStore<TUser> GetPolicyStore()
        {
            var store = Store as IUserPolicyStore<TUser>;
            if (store == null)
            {
                throw new NotSupportedException(Resources.StoreNotIUserPolicyStore);
            }

            return store;
        }

        /// <summary>
        /// Gets <see cref="IUserContactInfoStore{TUser}"/> of the current instance.
        /// </summary>
        /// <returns><see cref="IUserContactInfoStore{TUser}"/> of the current instance.</returns>
        internal IUserContactInfoStore<TUser> GetContactInfoStore()
        {
            var store = Store as IUserContactInfoStore<TUser>;
            if (store == null)
            {
                throw new NotSupportedException("Store does not implement interface IUserContactInfoStore<TUser>");
            }

            return store;
        }

        private IDssUserStore<TUser> GetDssUserStore()
        {
            var store = Store as IDssUserStore<TUser>;
            if (store == null)
            {
                throw new NotSupportedException(Resources.StoreNotIUserTokenStore);
            }

            return store;
        }

        /// <summary>
        /// Reports the runtime type name, so a derived manager shows its own name.
        /// </summary>
        private void ThrowIfDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }

        /// <summary>
        /// Releases the unmanaged resources and disposes of the managed resources used.
        /// </summary>
        /// <param name="disposing">Specifies whether the object is being disposed or not.</param>
        protected override void Dispose(bool disposing)
        {
            // The store is disposed at most once; later calls and finaliser-path calls with
            // disposing false do nothing.
            if (disposing && !disposed)
            {
                Store.Dispose();
                // The flag is set after the store is disposed, so if Store.Dispose throws the
                // manager stays usable and a second Dispose will try again.
                disposed = true;
            }
        }
    }
}
