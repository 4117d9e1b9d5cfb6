/*
 * Verification QR code that wraps a QRCodeVerificatonPayload under the Verification type.
 */
namespace NortaVio.DSS.Common.UserManagementService.QRCode
{
    /// <summary>
    /// QR-код верификации (Verification.json)
    /// </summary>
    public class QRCodeVerificaton : IQRCode<QRCodeVerificatonPayload>
    {
        public QRCodeVerificaton(QRCodeVerificatonPayload data)
        {
            // The type is set here from the enum name, and the payload is not checked.
            this.type = MyDssQrCodeTypes.Verification.ToString();
            this.data = data;
        }
    }
}
