/*
 * Data contract for a signature verification result, exposed as public fields rather than
 * properties. Its two converting constructors copy the shared fields from VerificationResultEx or
 * VerificationResultRest and throw ArgumentNullException on null input.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using NortaVio.DSS.Common.WebService;

namespace NortaVio.DSS.Common.Service
{
    [DataContract]
    public class VerificationResult
    {
        [DataMember]
        public byte[] SignerCertificate;

        [DataMember]
        public string Message;

        [DataMember]
        public bool Result;

        [DataMember]
        public Dictionary<CertificateInfoParams, string> SignerCertificateInfo;

        public VerificationResult()
        {
        }

        /// <summary>
        /// The extended result's SignatureInfo has no counterpart here and is dropped. The byte
        /// array and the dictionary are shared by reference, not copied.
        /// </summary>
        public VerificationResult(VerificationResultEx result)
        {
            if (result == null)
            {
                throw new System.ArgumentNullException("result");
            }
            Message = result.Message;
            Result = result.Result;
            SignerCertificate = result.SignerCertificate;
            SignerCertificateInfo = result.SignerCertificateInfo;
        }

        public VerificationResult(VerificationResultRest result)
        {
            if (result == null)
            {
                throw new System.ArgumentNullException("result");
            }
            Message = result.Message;
            Result = result.Result;
            SignerCertificate = result.SignerCertificate;
            SignerCertificateInfo = result.SignerCertificateInfo;
        }

    }
}
