/*
 * Marks a user that is an anonymous device and exposes its authentication token.
 */
using Microsoft.AspNet.Identity;

namespace NortaVio.DSS.Identity
{
    public interface IAnonymousDevice : IDssUser, IUser<string>
    {
        IAuthnToken Device { get; }
    }
}
