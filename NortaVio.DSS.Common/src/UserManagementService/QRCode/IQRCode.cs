/*
 * Declares the type and version that a QR code object exposes, and the known QR code kinds.
 */
namespace NortaVio.DSS.Common.UserManagementService.QRCode
{
    public interface IQRCode
    {
        string type { get; set; }
        int version { get; set; }
    }

    public enum MyDssQrCodeTypes
    {
        Kinit,
        Verification,
        NewDev,
        Transaction,
    }
}
