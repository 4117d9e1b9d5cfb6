/*
 * Scope kinds, identity or resource; no member has the value zero.
 */
namespace NortaVio.DSS.Identity
{
    public enum ScopeType
    {
        Identity = 1,
        Resource = 2
    }
}
