/*
 * Pairs a policy type with its string value.
 */
namespace NortaVio.DSS.Identity
{
    public class IdentityUserPolicy
    {
        public PolicyType Type { get; set; }

        public string Value { get; set; }
    }
}
