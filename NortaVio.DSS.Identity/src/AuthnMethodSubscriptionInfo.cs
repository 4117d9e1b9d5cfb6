namespace NortaVio.DSS.Identity
{
    using System;

    /// <summary>
    /// A user's subscription to an authentication method, with its expiry and blocked flag.
    /// </summary>
    public class AuthnMethodSubscriptionInfo
    {
        public IAuthenticationMethod Method { get; set; }
        public string UserId { get; set; }
        public DateTime? ExpirationTime { get; set; }
        public bool IsBlocked { get; set; }
        public string LicenseSerial { get; set; }

        /// <summary>
        /// The subscription has an expiry and it has passed; no expiry means it never runs out.
        /// </summary>
        public bool IsOutOfDate => ExpirationTime.HasValue && ExpirationTime.Value < DateTime.Now;
    }

    /// <summary>
    /// A method attached to a user, with its level and whether it is the default.
    /// </summary>
    public class UserAuthnMethodInfo
    {
        public IAuthenticationMethod Method { get; set; }
        public int Level { get; set; }
        public bool Default { get; set; }
    }

    public class UserGroupInfo
    {
        public IIdentityGroup Group { get; set; }
    }
}
