/*
 * Builds the shared field set for service-level event messages from the initiating user's claims
 * identity. Destinations come from the identity, and the login, realm, user and delegate IDs,
 * phone, email and role are stored by name through Set, with fallbacks for missing claims.
 */
using System.Security.Claims;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Utils.Extensions;

namespace NortaVio.DSS.Common.Notification.Notify.Messages
{
	/// <summary>
	///     Базовый класс для создания сообщений о событиях уровня работы сервиса.
	/// </summary>
	public abstract class ServiceMessageBase : DSSMessage
	{
		/// <summary>
		///     Конструктор сообщения события, принадлежащего работе сервиса.
		/// </summary>
		/// <param name="eventType">Тип события.</param>
		/// <param name="identity">Удостоверение пользователя, инициировавшего событие.</param>
		protected ServiceMessageBase( EventTypeEnum eventType, ClaimsIdentity identity ) :
			base( eventType )
		{
			Destinations = DestinationDictionary.FromIdentity( identity );
			// The identity must not be null. Login is stored as identity.Name with no fallback,
			// unlike the claim-based fields below.
			Set( "Login", identity.Name );
			// Missing realm, user and delegate claims are stored as empty strings rather than
			// null.
			Set( "Realm", identity.GetClaimValue( "http://dss.nortavio.ru/identity/claims/issuer" ) ?? string.Empty );
			Set( "UserID", identity.GetClaimValue( "http://dss.nortavio.ru/identity/claims/userid" ) ?? string.Empty );
			Set( "DelegatedUserID", identity.GetClaimValue( "http://dss.nortavio.ru/identity/claims/delegateuserid" ) ?? string.Empty );
			Set( "DelegateUserLogin", identity.GetClaimValue( "http://dss.nortavio.ru/identity/claims/delegateusername" ) ?? string.Empty );
			// A missing or empty claim stores the placeholder text "Не задано" instead. For
			// example, with no MobilePhone claim, Phone gets that text.
			string phone = identity.GetClaimValue( ClaimTypes.MobilePhone );
			Set( "Phone", !string.IsNullOrEmpty( phone ) ? phone : "Не задано" );
			string email = identity.GetClaimValue( ClaimTypes.Email );
			Set( "Email", !string.IsNullOrEmpty( email ) ? email : "Не задано" );
			// A missing or empty role claim defaults to "Users".
			string role = identity.GetClaimValue( ClaimTypes.Role );
			Set( "Role", !string.IsNullOrEmpty( role ) ? role : "Users" );
		}
    }
}
