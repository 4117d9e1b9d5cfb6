using NortaVio.DSS.Common.MyDss;

namespace NortaVio.DSS.Common.UserManagementService.QRCode
{
    /// <summary>
    /// Полезные данные QR-кода для операции (Transaction.json)
    /// </summary>
    public class QRCodeTransactionPayload
    {
        /// <summary>
        /// The operation details are carried as MyDssOperationInfo alongside the uid.
        /// </summary>
        public string uid { get; set; }
        public MyDssOperationInfo operation { get; set; }
    }
}
