/*
 * Transaction QR code that wraps a QRCodeTransactionPayload under the Transaction type.
 */
namespace NortaVio.DSS.Common.UserManagementService.QRCode
{
    /// <summary>
    /// QR-код операции (Transaction.json)
    /// </summary>
    public class QRCodeTransaction : IQRCode<QRCodeTransactionPayload>
    {
        public QRCodeTransaction(QRCodeTransactionPayload data)
        {
            // The data argument is stored as given, null included.
            this.type = MyDssQrCodeTypes.Transaction.ToString();
            this.data = data;
        }
    }
}
