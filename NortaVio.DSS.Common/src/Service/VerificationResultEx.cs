/*
 * Verification result that adds signature details to the signer certificate data; it can be built
 * empty or copied from VerificationResultRest.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using NortaVio.DSS.Common.WebService;

namespace NortaVio.DSS.Common.Service
{
    [DataContract]
    public class VerificationResultEx
    {
        [DataMember]
        public byte[] SignerCertificate;

        [DataMember]
        public string Message;

        [DataMember]
        public bool Result;

        [DataMember]
        public Dictionary<CertificateInfoParams, string> SignerCertificateInfo;

        [DataMember]
        public Dictionary<SignatureInfoParams, string> SignatureInfo;

        public VerificationResultEx()
        {
        }

        /// <summary>
        /// Throws ArgumentNullException for null, then copies all five fields. The certificate
        /// bytes and both dictionaries are assigned by reference, so later changes to them show in
        /// both objects.
        /// </summary>
        public VerificationResultEx(VerificationResultRest result)
        {
            if (result == null)
            {
                throw new System.ArgumentNullException("result");
            }
            Message = result.Message;
            Result = result.Result;
            SignerCertificate = result.SignerCertificate;
            SignerCertificateInfo = result.SignerCertificateInfo;
            SignatureInfo = result.SignatureInfo;
        }
    }
}
