/*
 * Empty request type with only a parameterless constructor.
 */
namespace NortaVio.DSS.Common.UserManagementService
{
    public class OAthAppTokenRequest
    {
        public OAthAppTokenRequest()
        {
        }
    }
}
