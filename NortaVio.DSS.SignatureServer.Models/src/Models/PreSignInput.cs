/*
 * Input for the pre-sign step: the document bytes, a signature type, a certificate id and
 * signature parameters keyed by SignatureParams.
 */
using System.Collections.Generic;
using NortaVio.DSS.Common.Service;

namespace NortaVio.DSS.SignatureServer.Models
{
    public class PreSignInput
    {
        public byte[] Document { get; set; }
        public SignatureType SignatureType { get; set; }
        public int CertificateId { get; set; }
        public Dictionary<SignatureParams, string> SignatureParams { get; set; }
    }
}
