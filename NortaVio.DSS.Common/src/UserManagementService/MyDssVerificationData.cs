/*
 * Serializable bundle of a QR code string, its data string and the structured QRCodeVerificaton
 * object.
 */
namespace NortaVio.DSS.Common.UserManagementService
{
    using NortaVio.DSS.Common.UserManagementService.QRCode;
    using System.Runtime.Serialization;

    [DataContract]
    public class MyDssVerificationData
    {
        [DataMember]
        public string QrCode { get; set; }
        [DataMember]
        public string QrCodeData { get; set; }
        [DataMember]
        public QRCodeVerificaton Data { get; set; }
    }
}
