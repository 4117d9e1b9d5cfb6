/*
 * Token profile holding vendor, model and a parameter string, keyed by integer id.
 */
namespace NortaVio.DSS.Identity
{
    public interface ITokenProfile
    {
        int Id { get; set; }
        string Vendor { get; set; }
        string Model { get; set; }
        string Parameters { get; set; }
    }
}
