/*
 * Identity group tied to one identity provider by its id, and able to hold identity policies.
 */
using NortaVio.DSS.Identity.IdentityPolicies;

namespace NortaVio.DSS.Identity
{
    public interface IIdentityGroup : IIdentityPolicyHolder
    {
        int Id { get; set; }

        int IdentityProviderId { get; set; }

        string Name { get; set; }

        string DisplayName { get; set; }

        string Description { get; set; }
    }
}
