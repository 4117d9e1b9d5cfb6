/*
 * New-device QR code that wraps a QRCodeNewDevicePayload under the NewDev type.
 */
namespace NortaVio.DSS.Common.UserManagementService.QRCode
{
    /// <summary>
    /// QR-код нового устройства (NewDev.json)
    /// </summary>
    public class QRCodeNewDevice : IQRCode<QRCodeNewDevicePayload>
    {
        public QRCodeNewDevice(QRCodeNewDevicePayload data)
        {
            // Stored as the enum member's name, not its number.
            this.type = MyDssQrCodeTypes.NewDev.ToString();
            this.data = data;
        }
    }
}
