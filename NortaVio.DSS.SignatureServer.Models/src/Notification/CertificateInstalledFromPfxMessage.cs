using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.SignatureServer.Models;
using System.Security.Claims;

namespace NortaVio.DSS.SignatureServer.Notification
{
	/// <summary>
	/// Сообщение об установке сертификата с закрытым ключом из PFX
	/// </summary>
	public class CertificateInstalledFromPfxMessage : CertificateMessageBase
	{
		public CertificateInstalledFromPfxMessage(Certificate certificate, ClaimsIdentity identity)
			: base(certificate, EventTypeEnum.CertificateInstalledFromPfx, identity)
		{
		}

		/// <param name="certificate">Устанавливаемый сертификат</param>
		/// <param name="certId">ID добавленного сертификата</param>
		public CertificateInstalledFromPfxMessage(Certificate certificate, int certId, ClaimsIdentity identity)
			: base(certificate, EventTypeEnum.CertificateInstalledFromPfx, identity)
		{
			// Adds the id of the stored certificate, which the shorter constructor does not
			// record.
			Set("CertificateID", certId);
		}
	}
}
