/*
 * User contract extending the ASP.NET Identity user with a string key. It adds display and lowered
 * names, a certificate thumbprint, lockout and approval flags, password recovery data, activity
 * timestamps, failed-attempt counters with their window starts, and a DN hash.
 */
using Microsoft.AspNet.Identity;
using System;

namespace NortaVio.DSS.Identity
{
    public interface IDssUser : IUser<string>
    {
        string DisplayName { get; set; }
        string LoweredUserName { get; set; }
        string Thumbprint { get; set; }

        // Lockout
        bool IsLockedOut { get; set; }

        // PasswordRecovery
        string PasswordQuestion { get; set; }
        string PasswordAnswer { get; set; }

        // Etc
        bool IsAnonymous { get; set; }
        bool IsApproved { get; set; }

        DateTime CreateDate { get; set; }
        DateTime LastActivityDate { get; set; }
        DateTime LastLoginDate { get; set; }
        DateTime LastPasswordChangedDate { get; set; }
        DateTime LastLockoutDate { get; set; }

        int FailedPasswordAttemptCount { get; set; }
        DateTime FailedPasswordAttemptWindowStart { get; set; }
        int FailedPasswordAnswerAttemptCount { get; set; }
        DateTime FailedPasswordAnswerAttemptWindowStart { get; set; }
        string Comment { get; set; }

        string DnHash { get; set; }
    }
}
