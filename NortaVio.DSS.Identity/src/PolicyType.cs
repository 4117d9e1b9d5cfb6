/*
 * Kinds of user policy; zero marks an unknown type.
 */
namespace NortaVio.DSS.Identity
{
    public enum PolicyType
    {
        Unknown = 0,
        Tfa = 1,
        Access = 2
    }
}
