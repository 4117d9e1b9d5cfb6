using System.IdentityModel.Protocols.WSTrust;

namespace NortaVio.DSS.Common.WIF.WSTrust
{
    /// <summary>
    /// Представляет структуру запроса безопасности на сервисе DSS.
    /// </summary>
    public class DSSRequestSecurityToken : RequestSecurityToken
    {
        /// <summary>
        /// Интерактивное сообщение для пользователя.
        /// </summary>
        public InteractiveChallengeType Challenge { get; set; }

        /// <summary>
        /// Ответ на интерактивное сообщение.
        /// </summary>
        public InteractiveChallengeResponseType ChallengeResponse { get; set; }
    }
}
