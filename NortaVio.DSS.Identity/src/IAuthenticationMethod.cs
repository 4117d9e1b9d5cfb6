/*
 * Describes an authentication method, classed as internal or external and given an authentication
 * level, together with its display data and enabled flag.
 */
using NortaVio.DSS.Common.UserManagementService;

namespace NortaVio.DSS.Identity
{
    public interface IAuthenticationMethod
    {
        int Id { get; set; }
        string Type { get; set; }

        AuthnType AuthnType { get; set; }
        AuthnLevel AuthnLevel { get; set; }
        string DisplayName { get; set; }
        string Description { get; set; }
        bool Enabled { get; set; }
        string Icon { get; set; }
    }
}
