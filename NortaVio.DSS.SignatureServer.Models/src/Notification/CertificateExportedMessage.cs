/*
 * Success counterpart of the export-failure message: the constructor forwards the certificate and
 * identity to CertificateMessageBase with the CertificateExported event type and adds nothing
 * else.
 */
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.SignatureServer.Models;
using System.Security.Claims;

namespace NortaVio.DSS.SignatureServer.Notification
{
	/// <summary>
	/// Сообщение об экспорте ключей сертификата
	/// </summary>
	public class CertificateExportedMessage : CertificateMessageBase
	{
		public CertificateExportedMessage(Certificate certificate, ClaimsIdentity identity)
			: base(certificate, EventTypeEnum.CertificateExported, identity)
		{
		}
	}
}
