/*
 * Serializable password and OTP policy. It covers lengths, complexities, failed-attempt limits,
 * the lockout time span, the password source, type and lifetime, reset behavior and display
 * formats, plus two derived lockout switches.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService
{
    [DataContract]
    public class PasswordAuthSettings
    {
        [DataMember] public int PasswordLength { get; set; }
        [DataMember] public int PasswordComplexity { get; set; }
        [DataMember] public int OtpLength { get; set; }
        [DataMember] public int OtpComplexity { get; set; }

        [DataMember] public int InvalidPasswordAttempts { get; set; }
        [DataMember] public int InvalidOtpAttempts { get; set; }
        [DataMember] public TimeSpan PasswordFailureLockoutTimeSpan { get; set; }

        [DataMember] public PasswordSources PasswordSource { get; set; }

        [DataMember] public PasswordType PasswordType { get; set; }
        [DataMember] public int PasswordLifetime { get; set; }

        [DataMember] public bool ChangePasswordAfterReset { get; set; }
        [DataMember] public List<PasswordDisplayFormatEnum> PasswordDisplayList { get; set; }

        /// <summary>
        /// Zero attempts means lockout is off: 0 gives false, while 5 or even -1 gives true. These
        /// computed properties have no DataMember, so they are recomputed from the attempt counts.
        /// </summary>
        public bool LockoutEnabled => InvalidPasswordAttempts != 0;
        public bool OtpLockoutEnabled => InvalidOtpAttempts != 0;
    }
}
