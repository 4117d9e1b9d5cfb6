/*
 * Wraps a user-management REST service for self-service calls: reading the policy and profile, and
 * registering, initializing, confirming, approving, rejecting and deleting MyDSS devices and keys.
 * Each public method picks a relative path and either an authenticated helper inherited from
 * RestDssClient or one of the anonymous helpers here, then returns the deserialized reply. Two
 * HttpClient instances are built together in the constructor: the inherited HttpClient, which
 * carries a Bearer header when a token is given, and AnonymousHttpClient, which never carries one.
 * Anonymous calls join ApiBaseAddress, a slash and the path, so base "X" and "policy" give
 * "X/policy".
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using NortaVio.DSS.Common.Clients.Rest;
using NortaVio.DSS.Common.Utils.Middleware;
using NortaVio.DSS.Identity.Models.User;
using Newtonsoft.Json;
using NortaVio.DSS.Common.UserManagementService;
using NortaVio.DSS.Common.UserManagementService.AuthDataInfos;

namespace NortaVio.DSS.Identity.Clients
{
    /// <summary>
    /// The token given at construction is the one used by authenticated calls, since
    /// CreateNewHttpClient is only called from the constructor.
    /// </summary>
    public class UserSelfManagementClient : RestDssClient
    {
        /// <summary>
        /// A client with no Authorization header, used by the Anon helpers, so anonymous endpoints
        /// are called without a token even when the instance holds one.
        /// </summary>
        private HttpClient AnonymousHttpClient;

        /// <summary>
        /// contextId may be null, in which case null is passed to the base as the id; a null
        /// accessToken leaves authenticated calls without a Bearer header.
        /// </summary>
        public UserSelfManagementClient(string umsRestApiBaseAddress, RequestContext contextId, string accessToken=null) : base(umsRestApiBaseAddress, contextId?.Id)
        {
            CreateNewHttpClient(accessToken);
        }

        private void CreateNewHttpClient(string accessToken)
        {
            // Any client already set is disposed before it is replaced, so the previous handler is
            // released.
            HttpClient?.Dispose();

            // Создаем экземпляр HttpClient
            this.HttpClient = new HttpClient(new WebRequestHandler{AllowAutoRedirect = false});
            // Redirects are turned off in the handler, so a 3xx response is returned as is rather
            // than followed; Accept is cleared before JSON is added so only one Accept value is
            // sent.
            HttpClient.DefaultRequestHeaders.Accept.Clear();
            HttpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // Only a non-null token sets Authorization; otherwise the header stays unset.
            if (accessToken != null)
            {
                HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            }

            // The anonymous client gets the same handler and Accept setup, but Authorization is
            // never set on it.
            AnonymousHttpClient?.Dispose();

            // Создаем экземпляр еще раз в чистом виде
            this.AnonymousHttpClient = new HttpClient(new WebRequestHandler { AllowAutoRedirect = false });
            AnonymousHttpClient.DefaultRequestHeaders.Accept.Clear();
            AnonymousHttpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        /// <summary>
        /// Logs, sends the GET, and passes the response to the inherited status check before
        /// returning it with its body still unread.
        /// </summary>
        protected async Task<HttpResponseMessage> ApiGetAnonAsync(string localUri)
        {
            LogRequest(HttpMethod.Get, localUri, null);

            // Вызываем REST API
            var response = await AnonymousHttpClient.GetAsync(ApiBaseAddress + "/" + localUri);
            // Проверяем был ли вызов успешным
            EnsureSuccessStatusCode(response, localUri);
            return response;
        }

        /// <summary>
        /// Вызов анонимной команды без аутентификации.
        /// </summary>
        protected async Task<T> ApiGetAnonAsync<T>(string localUri)
        {
            // Awaits the raw variant first, so the status check runs before the body is read and
            // deserialized to T.
            var response = await ApiGetAnonAsync(localUri);
            var json = await response.Content.ReadAsStringAsync();
            var content = JsonConvert.DeserializeObject<T>(json);
            return content;
        }

        protected async Task<HttpResponseMessage> ApiPostAnonAsync(string localUri, object postContent)
        {
            // The content is built once, and that same object is both logged and sent.
            var content = CreateHttpOrStringContent(postContent);
            LogRequest(HttpMethod.Post, localUri, content);

            // Вызываем REST API
            var response = await AnonymousHttpClient.PostAsync(ApiBaseAddress + "/" + localUri, content);
            // Проверяем был ли вызов успешным
            EnsureSuccessStatusCode(response, localUri);
            return response;
        }

        /// <summary>
        /// Вызов анонимной команды без аутентификации.
        /// </summary>
        protected async Task<T> ApiPostAnonAsync<T>(string localUri, object postContent)
        {
            // Same order as the GET variant: status check, then read the JSON body, then
            // deserialize to T.
            var response = await ApiPostAnonAsync(localUri, postContent);
            var json = await response.Content.ReadAsStringAsync();
            var content = JsonConvert.DeserializeObject<T>(json);
            return content;
        }

        #region Policy-related

        public async Task<UmsUserPolicy> GetPolicy()
        {
            // Read anonymously, so the policy can be fetched with no token.
            var res = await ApiGetAnonAsync<UmsUserPolicy>("policy");
            return res;
        }

        #endregion

        #region User profile

        public async Task<UmsUserInfo> GetUserInfo()
        {
            // Goes through the inherited authenticated GET, so it depends on the token passed to
            // the constructor.
            var res = await ApiGetAsync<UmsUserInfo>("info");
            return res;
        }

        #endregion

        #region MyDSS KeyStore

        public async Task<MyDssCreatedKeyInfoEx> SelfRegMyDssUser(MyDssSelfRegRequest request)
        {
            // Sent through the anonymous client, so no token is needed.
            var res= await ApiPostAnonAsync<MyDssCreatedKeyInfoEx>("registermydss", request);
            return res;
        }

        /// <summary>
        /// Инициализация MyDSS устройства.
        /// </summary>
        /// <param name="request"></param>
        public async Task<MyDssCreatedKeyInfoEx> CompleteMyDssDeviceInitialization(MyDssRegDeviceRequest request)
        {
            var res = await ApiPostAsync<MyDssCreatedKeyInfoEx>("mydss/init", request);
            return res;
        }

        /// <summary>
        /// Подтверждение MyDSS устройства.
        /// </summary>
        public async Task<MyDssKeyInfo> ConfirmMyDssDevice()
        {
            // Sends null as the body; how that is encoded is left to the inherited ApiPostAsync.
            var res = await ApiPostAsync<MyDssKeyInfo>("mydss/confirm", null);
            return res;
        }

        /// <summary>
        /// Подтверждение MyDSS Device.
        /// </summary>
        /// <param name="request"></param>
        public async Task<MyDssKeyInfo> VerifyMyDssDevice(MyDssVerifyKeyRequest request)
        {
            var res = await ApiPostAsync<MyDssKeyInfo>("mydss/verify", request);
            return res;
        }

        /// <summary>
        /// Привязка MyDSS Device с корневым сертификатом.
        /// </summary>
        public async Task<MyDssAssignCertifiedKeyResponse> AssignMyDssCertifiedDevice(string crt)
        {
            // Only Crt is set here; the anonymous variant below also sends Kid and uses a
            // different path.
            var res = await ApiPostAsync<MyDssAssignCertifiedKeyResponse>("mydss/assigncertified", new MyDssAssignCertifiedKeyRequest { Crt = crt });
            return res;
        }

        /// <summary>
        /// Привязка MyDSS Device с корневым сертификатом анонимная версия.
        /// <remarks>
        /// Используется для нового устройства, пытающегося получить информацию для
        /// аутентификации.
        /// </remarks>
        /// </summary>
        public async Task<MyDssAssignCertifiedKeyResponse> AssignMyDssCertifiedDeviceAnon(string crt, string kid)
        {
            // Uses "assignmydsscertified" at the top level, not under "mydss/" like the
            // authenticated version.
            var res = await ApiPostAnonAsync<MyDssAssignCertifiedKeyResponse>("assignmydsscertified", new MyDssAssignCertifiedKeyRequest { Crt = crt, Kid = kid });
            return res;
        }

        /// <summary>
        /// Информации о MyDSS Ключе.
        /// </summary>
        public async Task<UserMyDssAuthInfo> GetUserMyDssAuthTokenInfoAnon(string userId)
        {
            // userId becomes the last path segment as given: "abc" gives "mydss/byid/abc".
            var res = await ApiGetAnonAsync<UserMyDssAuthInfo>($"mydss/byid/{userId}");
            return res;
        }

        /// <summary>
        /// Информации о MyDSS токене, сгенерированном для неавторизированного устройства 
        /// (точнее, с сертификатом, не лежащим в хранилище корневых).
        /// <remarks>
        /// Используется клиентом для информирования об успешной/неуспешной аутентификации.
        /// </remarks>
        /// </summary>
        public async Task<UserMyDssAuthInfo> GetUserMyDssAuthTokenInfo()
        {
            // The authenticated counterpart takes no id, so the server side must tell which user
            // from the token.
            var res = await ApiGetAsync<UserMyDssAuthInfo>($"mydss");
            return res;
        }

        /// <summary>
        /// Удаление ключа.
        /// </summary>
        public async Task DeleteMyDssKey(string keyId)
        {
            // Returns nothing; any failure is handled by the inherited POST helper.
            await ApiPostAsync("mydss/delete", new MyDssDeleteKeyRequest { Kid = keyId });
        }

        #endregion

        #region MyDSS KeyStore (Создание через self request по KID устройства)
        /// <summary>
        /// Добавление нового MyDSS устройства для аккаунта пользователя.
        /// </summary>
        /// <param name="request"></param>
        public async Task<MyDssCreatedKeyInfoEx> AddNewMyDssDevice(MyDssRegNewDeviceRequest request)
        {
            // The only anonymous call in this region; status checks, approval and rejection all go
            // through the authenticated helpers.
            var res = await ApiPostAnonAsync<MyDssCreatedKeyInfoEx>("newmydssdevice", request);
            return res;
        }

        /// <summary>
        /// Проверка статуса добавления MyDSS устройства.
        /// </summary>
        public async Task<MyDssKeyInfo> CheckNewMyDssDeviceStatus()
        {
            // Reads the status with the token, so it has to be called on an instance built with an
            // access token.
            var res = await ApiGetAsync<MyDssKeyInfo>("mydss/checknew");
            return res;
        }

        /// <summary>
        /// Одобрение MyDSS устройства.
        /// </summary>
        public async Task ApproveMyDssNewDevice(string keyId)
        {
            // Approve and reject send the same shape of request, with only Kid set, to different
            // paths.
            await ApiPostAsync("mydss/approvenew", new MyDssApproveKeyRequest { Kid = keyId });
        }

        /// <summary>
        /// Отклонение MyDSS устройства.
        /// </summary>
        public async Task RejectMyDssNewDevice(string keyId)
        {
            // Mirrors the approval call; only the path and the request type differ.
            await ApiPostAsync("mydss/rejectnew", new MyDssRejectKeyRequest { Kid = keyId });
        }
        #endregion
    }
}
