/*
 * Key-initiation QR code that wraps a QRCodeKInitPayload under the Kinit type.
 */
namespace NortaVio.DSS.Common.UserManagementService.QRCode
{
    /// <summary>
    /// QR-код инициации ключа (KInit.json)
    /// </summary>
    public class QRCodeKInit : IQRCode<QRCodeKInitPayload>
    {
        public QRCodeKInit(QRCodeKInitPayload data)
        {
            // The enum name is stored as text, so renaming the member changes this value.
            this.type = MyDssQrCodeTypes.Kinit.ToString();
            this.data = data;
        }
    }
    
}
