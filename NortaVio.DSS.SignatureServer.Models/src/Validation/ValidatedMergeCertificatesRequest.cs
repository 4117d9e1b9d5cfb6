/*
 * Validated form of a merge request, holding the old and new owner IDs alongside the
 * RequestMergeCertificates it is typed on.
 */
using NortaVio.DSS.SignatureServer.Models;
using NortaVio.DSS.SignatureServer.Requests;

namespace NortaVio.DSS.SignatureServer.Validation
{
    /// <summary>
    /// Результат валидации запроса слияния сертификатов
    /// </summary>
    public class ValidatedMergeCertificatesRequest : ValidatedEndpointRequest<RequestMergeCertificates>
	{
		public string OldOwnerId { get; set; }

		public string NewOwnerId { get; set; }
  }
}
