/*
 * Declares a synchronous WCF contract of credential, authentication-method and personal-data
 * operations that take no user id. Their Task-returning counterparts in IUserManagementService all
 * take a userId. Each operation declares DssFault as its fault type.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using NortaVio.DSS.Common.Service;

namespace NortaVio.DSS.Common.UserManagementService
{
    [ServiceContract(SessionMode = SessionMode.Allowed, Namespace = "http://dss.signing.example/services/2015/12/16")]
    public interface ISelfManagementService
    {

        #region Policy
        [OperationContract]
        [FaultContract(typeof(DssFault))]
        UmsPolicy GetPolicy();
        #endregion
        #region Credentials\csp settings

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        void SetPassword(string oldPassword, string password);

        /// <summary>
        /// SetPhone takes the confirmationCode together with the number, and
        /// RequestConfirmationCode takes the same phone number argument.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DssFault))]
        void SetPhone(string phoneNumber, string confirmationCode);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        void RequestConfirmationCode(string phoneNumber);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        void SetOtpToken(string serial, string firstOtp, string secondOtp);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        void AssignAuthenticationMethod(string methodUri, int level);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        void RemoveAuthenticationMethod(string methodUri);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        IList<AuthenticationInfo> GetAuthenticationScheme();

        #endregion

        #region User's data

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        IList<OperationPolicy> GetOperationPolicy();

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        void SetOperationPolicy(IList<Service.DSSActions> operations);

        /// <summary>
        /// Takes a list of SubjectNameComponent values, whereas
        /// IUserManagementService.SetUserDistinguishName takes an int-keyed dictionary.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DssFault))]
        void SetDistinguishName(IList<Service.SubjectNameComponent> components);

        [OperationContract]
        [FaultContract(typeof(DssFault))]
        void SetDisplayName(string displayName);
        #endregion
    }

    /// <summary>
    /// Members start at 1, so default(AuthnLevel), which is 0, is not a named member.
    /// AssignAuthenticationMethod takes its level as a plain int rather than as this enum.
    /// </summary>
    [DataContract]
    public enum AuthnLevel
    {
        [EnumMember]
        Primary = 1,
        [EnumMember]
        Secondary = 2,
    }

}
