/*
 * Input that identifies the target of the delete operation by certificate id alone.
 */
using NortaVio.DSS.Common.Service;

namespace NortaVio.DSS.SignatureServer.Models.Dtos
{
    public class DeleteCertificateKeyArchivedOperationInput : CreateSignServerOperationInput
    {
        public int CertificateId { get; set; }
    }
}
