using System.Net.Http;
using System.Threading.Tasks;

using Newtonsoft.Json.Linq;

namespace NortaVio.DSS.MonitoringTool.Tester
{
    /// <summary>
    /// Клиент REST для проверок: запрос GET и разбор ответа JSON.
    /// </summary>
    public class RestClient
    {
        /// <summary>
        /// Выполняет GET по адресу и возвращает тело ответа как JSON; ответ с кодом ошибки вызывает исключение.
        /// </summary>
        public async Task<JToken> GetJObjectAsync(string uri)
        {
            using (var client = new HttpClient())
            using (var response = await client.GetAsync(uri).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                return JToken.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
            }
        }
    }
}
