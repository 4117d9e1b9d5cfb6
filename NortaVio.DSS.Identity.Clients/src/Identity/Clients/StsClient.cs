using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using NortaVio.DSS.Common.Clients.Rest;
using Newtonsoft.Json.Linq;

namespace NortaVio.DSS.Identity.Clients
{
    /// <summary>
    /// Клиент OAuth 2.0 сервера STS: получение маркера доступа к ресурсу.
    /// </summary>
    public class StsClient : RestClientBase
    {
        public StsClient(RestClientOptions options)
            : base(options, "Bearer")
        {
        }

        protected override string BaseAddressSuffix => "oauth";

        /// <summary>
        /// Получает маркер доступа пользователя к ресурсу по его логину и паролю (grant_type=password).
        /// </summary>
        /// <param name="clientId">идентификатор клиента OAuth</param>
        /// <param name="clientSecret">секрет клиента OAuth</param>
        /// <param name="resource">идентификатор ресурса (AppliesTo)</param>
        /// <param name="userName">имя пользователя</param>
        /// <param name="password">пароль пользователя</param>
        /// <returns>маркер доступа</returns>
        public async Task<string> GetAccessTokenForResouceAsync(
            string clientId, string clientSecret, string resource, string userName, string password)
        {
            var request = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "grant_type", "password" },
                { "client_id", clientId },
                { "client_secret", clientSecret },
                { "resource", resource },
                { "username", userName },
                { "password", password }
            });

            var response = await ApiPostAsync<JObject>("token", request);
            return response.Value<string>("access_token");
        }
    }
}
