/*
 * Builds the claims identity for a user who signed in through an external identity provider by
 * merging that external identity with the one the user manager creates from the local user record.
 * The local identity decides the groups and the single role: only groups and roles present on both
 * sides survive, and the surviving claims are taken from the local side. Local action claims are
 * always carried over. Other claims come from the external side, and local claims fill in only the
 * types the external side lacks. The issuer claim is rewritten last, and the synchronous wrapper
 * blocks on the asynchronous version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using NortaVio.DSS.Identity.Helpers;
using NortaVio.DSS.Common.Utils.Extensions;
using Microsoft.AspNet.Identity;

namespace NortaVio.DSS.Identity.Extensions
{
    public static class UserManagerExtensions
    {
        private const string GroupClaimType = "http://dss.nortavio.ru/identity/claims/group";
        private const string IssuerClaimType = "http://dss.nortavio.ru/identity/claims/issuer";
        /// <summary>
        /// Any claim type starting with this prefix is an action claim; action claims are taken
        /// only from the local identity and dropped from the external one.
        /// </summary>
        private const string ActionClaimTypePrefix = "http://dss.nortavio.ru/identity/claims/action/";
        /// <summary>
        /// Assigned when the external identity carries no group claim, so such a user keeps a group
        /// only if the local identity also has a Default group claim (compared ignoring case).
        /// </summary>
        private const string DefaultGroupName = "Default";
        /// <summary>
        /// Both role names appear only in the error text; the role check compares claims and never
        /// these names.
        /// </summary>
        private const string AdminRole = "Admins";
        private const string UserRole = "Users";

        public static async Task<ClaimsIdentity> CreateIdentityAsync<TUser, TKey>(
            this UserManager<TUser, TKey> userManager, TUser user, ClaimsIdentity externalIdentity,
            string authenticationType)
            where TUser : class, IUser<TKey>
            where TKey : IEquatable<TKey>
        {
            if (userManager == null) throw new ArgumentNullException(nameof(userManager));
            if (externalIdentity == null) throw new ArgumentNullException(nameof(externalIdentity));

            // The local identity, built from the stored user, is the reference for groups, roles
            // and actions; the external identity is changed in place further down.
            var localIdentity = await userManager.CreateIdentityAsync(user, authenticationType);

            // add default group claim
            if (!externalIdentity.HasClaim(c => c.Type == GroupClaimType))
            {
                // This adds the claim to the caller's external identity object itself, not to a
                // copy made here.
                externalIdentity.AddClaim(new Claim(GroupClaimType, DefaultGroupName));
            }

            // Group membership query for current user will be applied based on external user claims
            var id = IntersectGroupClaims(localIdentity, externalIdentity).ToList();
            // Remember the original issuer of the external identity
            var originalIssuer = externalIdentity.FindFirstValue(IssuerClaimType);

            // In fact external identity is a db user and we should forbid preset of Nameidentifier claim
            var forbiddenClaims = externalIdentity.FindAll(ClaimTypes.NameIdentifier).ToList();
            if (forbiddenClaims.Any())
            {
                foreach (var fc in forbiddenClaims)
                {
                    // Removed before the claim filters below are evaluated, so any NameIdentifier
                    // in the result comes from the local identity; the removal has already
                    // happened even if a later check throws.
                    externalIdentity.RemoveClaim(fc);
                }
            }

            // Example: external groups {Default, Sales} against local {sales} yield one group, the
            // local 'sales' claim.
            if (!id.Any())
            {
                throw new InvalidOperationException(@"Пользователь не состоит ни в одной группе, либо из внешнего ЦИ передан неверный набор утверждений");
            }

            var ir = IntersectRoleClaims(localIdentity, externalIdentity).ToList();
            if (!ir.Any())
            {
                throw new InvalidOperationException(@"Пользователь не состоит ни в одной роли, либо из внешнего ЦИ передан неверный набор утверждений");
            }
            // Exactly one role must be shared; if the local identity has Admins and Users and the
            // external side sends both, the count is two and this throws.
            if (ir.Count != 1)
            {
                throw new InvalidOperationException($"Пользователь должен состоять только в одной роли {AdminRole} или {UserRole}");
            }

            var requiredActions =
                localIdentity.Claims.Where(c => c.Type.StartsWith(ActionClaimTypePrefix)).ToList();

            // Дополняем внешние утверждения внутренним набором группы и роли
            var extId = externalIdentity.Claims.Where(claim =>
                claim.Type != GroupClaimType
                && claim.Type != ClaimTypes.Role
                && claim.Type != ClaimTypes.X500DistinguishedName
                && !claim.Type.StartsWith(ActionClaimTypePrefix));
            // Local claims fill in only types the external side lacks, except
            // X500DistinguishedName, which always comes from the local identity because the
            // external one is filtered out above. If both sides have a Name claim, only the
            // external Name is kept.
            var intId =
                (from c in localIdentity.Claims.Select(claim => new {claim, type = claim.Type})
                    where c.type != GroupClaimType
                          && c.type != ClaimTypes.Role
                          && !c.type.StartsWith(ActionClaimTypePrefix)
                          && (c.type == ClaimTypes.X500DistinguishedName || !externalIdentity.HasClaim(ec => ec.Type == c.type))
                    select c.claim);

            // Order: external claims, local fill-ins, shared groups, the single role, then local
            // action claims; the filters keep group, role and action types out of the first two
            // parts.
            var mergedClaims = new List<Claim>();
            mergedClaims.AddRange(extId.ToList());
            mergedClaims.AddRange(intId.ToList());
            mergedClaims.AddRange(id);
            mergedClaims.Add(ir.First());
            mergedClaims.AddRange(requiredActions);

            // get internal and external identities, apply transformations
            var resultIdentity = new ClaimsIdentity(mergedClaims, authenticationType)
            {
                BootstrapContext = externalIdentity.BootstrapContext
            };
            // The issuer value was read before any claims were removed, so an issuer sent by the
            // external side wins when present.
            AdjustIssuerClaim(resultIdentity, originalIssuer);

            return resultIdentity;
        }

        public static ClaimsIdentity CreateIdentity<TUser, TKey>(this UserManager<TUser, TKey> userManager, TUser user,
            ClaimsIdentity externalIdentity, string authenticationType)
            where TUser : class, IUser<TKey>
            where TKey : IEquatable<TKey>
        {
            if (userManager == null) throw new ArgumentNullException("userManager");
            // Blocks the calling thread on the asynchronous version through AsyncHelper; the
            // externalIdentity check happens inside that call.
            return AsyncHelper.RunSync(() => CreateIdentityAsync(userManager, user, externalIdentity, authenticationType));
        }

        private static IEnumerable<Claim> IntersectRoleClaims(ClaimsIdentity localIdentity, ClaimsIdentity externalIdentity)
        {
            // Intersect yields distinct items of the first sequence, so the returned claims are
            // the local ones; claims of any other type never match because the comparer requires
            // its own type.
            return localIdentity.Claims.Intersect(externalIdentity.Claims,
                    new DssClaimComparer(ClaimTypes.Role)
                );
        }
        private static IEnumerable<Claim> IntersectGroupClaims(ClaimsIdentity localIdentity, ClaimsIdentity externalIdentity)
        {
            return localIdentity.Claims.Intersect(externalIdentity.Claims,
                    new DssClaimComparer(GroupClaimType)
                );
        }

        /// <summary>
        /// Changes the issuer claim based on original issuer of specified identity.
        /// </summary>
        /// <param name="identity">The identity to process</param>
        /// <param name="originalIssuer">The original issuer</param>
        private static void AdjustIssuerClaim(ClaimsIdentity identity, string originalIssuer = null )
        {
            // Null here means the external identity had no issuer claim.
            if (originalIssuer != null)
            {
                // replace issuer with the original one
                var issuerClaim = identity.FindFirst(IssuerClaimType);
                if (issuerClaim != null)
                {
                    // Only the first issuer claim found is removed before the replacement is
                    // added.
                    identity.RemoveClaim(issuerClaim);
                }
                identity.AddClaim(new Claim(IssuerClaimType, originalIssuer));
            }
            else
            {
                // local user claims has only name claim type so get it and check the original or plain issuer
                var nameClaim = identity.FindFirst(identity.NameClaimType);
                // Claim always has a non-null Issuer, so this holds whenever a name claim exists;
                // with no name claim nothing changes.
                if (!string.IsNullOrEmpty(nameClaim?.OriginalIssuer) || !string.IsNullOrEmpty(nameClaim?.Issuer))
                {
                    // add own issuer
                    var issuerClaim = identity.FindFirst(IssuerClaimType);
                    if (issuerClaim != null)
                    {
                        identity.RemoveClaim(issuerClaim);
                    }
                    // OriginalIssuer is used unless it is null, in which case Issuer is used.
                    identity.AddClaim(new Claim(IssuerClaimType, nameClaim.OriginalIssuer ?? nameClaim.Issuer));
                }
            }
        }

        /// <summary>
        /// Two claims are equal only if both have the comparer's type (ordinal match) and values
        /// equal ignoring case, so group 'Sales' matches 'SALES'.
        /// </summary>
        private class DssClaimComparer : IEqualityComparer<Claim>
        {
            public DssClaimComparer(string claimType)
            {
                if( claimType == null )
                    throw new ArgumentNullException(nameof(claimType));
                ClaimType = claimType;
            }

            private string ClaimType { get; set; }
            public bool Equals(Claim x, Claim y)
            {
                // A null on either side never matches, including when both are null.
                if (x == null || y == null) return false;
                return x.Type.Equals(ClaimType) && x.Type.Equals(y.Type) &&
                       x.Value.Equals(y.Value, StringComparison.OrdinalIgnoreCase);
            }

            public int GetHashCode(Claim obj)
            {
                // Hashing by type alone keeps equal claims in one bucket even when their values
                // differ only in case.
                return obj.Type.GetHashCode();
            }
        }
    }
}
