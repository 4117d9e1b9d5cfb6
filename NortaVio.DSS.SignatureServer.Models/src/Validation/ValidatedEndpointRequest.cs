using NortaVio.DSS.Common.Utils.Extensions;
using NortaVio.DSS.Common.Service;
using System.Security.Claims;

namespace NortaVio.DSS.SignatureServer.Validation
{
    /// <summary>
    /// Common fields of every validated endpoint request.
    /// </summary>
    public class ValidatedEndpointRequest<TRequest>
    {
        /// <summary>
        /// Сырой запрос, содержащийся в теле http-запроса
        /// </summary>
        public TRequest Raw { get; set; }

        /// <summary>
        /// Принципал, от имени которого был отправлен запрос
        /// </summary>
        public ClaimsPrincipal Subject { get; set; }

        /// <summary>
        /// Идентификатор пользователя, от имени которого выполняется запрос
        /// </summary>
        public string UserId => Subject?.GetDssEffectiveUserId();

        /// <summary>
        /// Токен, подтверждающий или начинающий транзакцию
        /// </summary>
        public DssToken TransactionToken { get; set; }

        /// <summary>
        /// Идентификатор действия
        /// </summary>
        public DSSActions Operation { get; set; }
    }
}
