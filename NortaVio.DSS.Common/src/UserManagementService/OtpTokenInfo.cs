namespace NortaVio.DSS.Common.UserManagementService
{
    /// <summary>
    /// Serial plus two consecutive OTPs, one time step apart, as the property docs state.
    /// </summary>
    public class OtpTokenInfo
    {
        /// <summary>
        /// Серийный номер токена.
        /// </summary>
        public string Serial { get; set; }

        /// <summary>
        /// ОТР с временным шагом T.
        /// </summary>
        public string FirstOtp { get; set; }

        /// <summary>
        /// ОТР с временным шагом T + 1 min.
        /// </summary>
        public string SecondOtp { get; set; }
    }
}
