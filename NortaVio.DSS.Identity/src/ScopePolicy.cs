/*
 * Groups user policies by numeric scope id, and ScopePolicies wraps a list of such groups.
 */
namespace NortaVio.DSS.Identity
{
    using System.Collections.Generic;

    public class ScopePolicies
    {
        public IList<ScopePolicy> Value { get; set; }
    }

    public class ScopePolicy
    {
        public int ScopeId { get; set; }
        
        public IList<IdentityUserPolicy> Policies { get; set; }
    }
}
