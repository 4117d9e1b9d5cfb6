/*
 * License record keyed by serial number, with optional counter and license group.
 */
namespace NortaVio.DSS.Identity
{
    public interface ILicense
    {
        string SerialNumber { get; set; }
        string OrganizationName { get; set; }
        int? Counter { get; set; }
        int? LicenseGroupId { get; set; }
    }
}
