/*
 * Failure notification for exporting a certificate's keys: the constructor only passes the
 * certificate and caller identity to CertificateMessageBase with the CertificateExportedFail event
 * type.
 */
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.SignatureServer.Models;
using System.Security.Claims;

namespace NortaVio.DSS.SignatureServer.Notification
{
	/// <summary>
	/// Сообщение об ошибке экспорта ключей сертификата
	/// </summary>
	public class CertificateExportedFailMessage : CertificateMessageBase
	{
		public CertificateExportedFailMessage(Certificate certificate, ClaimsIdentity identity)
			: base(certificate, EventTypeEnum.CertificateExportedFail, identity)
		{
		}
	}
}
