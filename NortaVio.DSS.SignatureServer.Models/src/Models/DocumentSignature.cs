/*
 * Signing settings made of an optional signature type, parameters keyed by SignatureParams, an
 * optional certificate ID and a PIN code. SignDocumentMessageBase copies the parameters shorter
 * than 64 characters into notifications.
 */
using System.Collections.Generic;
using NortaVio.DSS.Common.Service;

namespace NortaVio.DSS.SignatureServer.Models
{
    public class DocumentSignature
    {
        public SignatureType? Type { get; set; }

        public Dictionary<SignatureParams, string> Parameters { get; set; }

        public int? CertificateId { get; set; }

        public string PinCode { get; set; }
    }
}
