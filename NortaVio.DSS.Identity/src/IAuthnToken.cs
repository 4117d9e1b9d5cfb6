/*
 * Authentication token record identified by a numeric id and a serial string, with its type,
 * secret, parameter strings and license serial.
 */
using System.Security.Cryptography.X509Certificates;

namespace NortaVio.DSS.Identity
{
    public interface IAuthnToken
    {
        long Id { get; set; }
        string Serial { get; set; }
        string TokenType { get; set; }
        string Secret { get; set; }
        string Parameters { get; set; }
        string DynamicParameters { get; set; }
        string LicenseSerialNumber { get; set; }
    }
}
