/*
 * Member names, through ToString, become keys in the DictionaryExtensions string maps.
 */
namespace NortaVio.DSS.Common.UserManagementService
{
    public enum MyDssTokenDynamicParameters
    {
        KInitKid,
        ActivationCode,
        NotBefore,
        NotAfter,
        VerificationNonce
    }
}
