/*
 * Static helpers used alongside RestClientBase: a thumbprint lookup in the personal certificate
 * store, HttpClient extensions for PATCH and default Authorization headers, a text formatter that
 * RestClientBase uses for its log file, and a synchronous status check raising the same DssClient
 * exception types. None of the helpers keep state between calls.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace NortaVio.DSS.Common.Clients.Rest
{
    public static class RestUtils
    {
        /// <summary>
        /// Searches the My store at the given location by exact thumbprint with validOnly false, so
        /// expired or untrusted certificates are returned too; the first match is returned and no
        /// match throws InvalidOperationException.
        /// </summary>
        public static X509Certificate2 GetCertificateFromStore(
            string thumbprint, StoreLocation location = StoreLocation.CurrentUser)
        {
            var store = new X509Store(StoreName.My, location);
            store.Open(OpenFlags.ReadOnly);

            var stores =
                store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false);
            store.Close();

            if (stores.Count == 0)
            {
                throw new InvalidOperationException("Сертификат с отпечатком [" + thumbprint + "] не найден в хранилище сертификатов.");
            }

            return stores[0];
        }

        /// <summary>
        /// Blocks on reading the content, then inserts line breaks by plain text replacement rather
        /// than JSON parsing, so characters inside string values are split too. Example:
        /// {"a":1,"b":2} becomes "{\n\"a\": 1,\n\"b\": 2\n}".
        /// </summary>
        public static string ToFriendlyString(this HttpContent content)
        {
            string jsonString = content.ReadAsStringAsync().GetAwaiter().GetResult();
            return jsonString.Replace("{", "{\n").Replace("}", "\n}").Replace(",", ",\n").Replace(":", ": ");
        }

        /// <summary>
        /// Sends the PATCH through the client without checking the status.
        /// </summary>
        public async static Task<HttpResponseMessage> PatchAsync(
            this HttpClient client, string requestUri, HttpContent content)
        {
            HttpRequestMessage request = new HttpRequestMessage(new HttpMethod("PATCH"), requestUri) { Content = content };
            return await client.SendAsync(request);
        }

        /// <summary>
        /// Sets the header on DefaultRequestHeaders, so it applies to every later request of that
        /// client; null id or secret counts as empty, e.g. "u" and "p" give "Basic dTpw".
        /// </summary>
        public static void SetBasicAuthentication(this HttpClient client, string clientId, string clientSecret)
        {
            client.DefaultRequestHeaders.Authorization = new BasicAuthenticationHeaderValue(clientId, clientSecret);
        }

        public static void SetToken(this HttpClient client, string scheme, string token)
        {
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(scheme, token);
        }

        public static void SetBearerToken(this HttpClient client, string token)
        {
            client.SetToken("Bearer", token);
        }

        /// <summary>
        /// Synchronous variant of RestClientBase.EnsureSuccessStatusCodeAsync that also looks for
        /// the capitalized names "Error" and "ErrorDescription". 500, 502 and 503 are not mapped
        /// separately and fall into the plain DssClientException case.
        /// </summary>
        public static void EnsureSuccessStatusCodeDebug(this HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
            {
                return;
            }
            string message;
            try
            {
                string errorContent = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (string.IsNullOrEmpty(errorContent))
                {
                    message = response.ReasonPhrase;
                }
                else
                {

                    JObject errorObject = JObject.Parse(errorContent);
                    string[] errorProperties = new string[]
                    {"error", "Error", "error_description", "ErrorDescription", "Message", "MessageDetail", "ExceptionMessage", "ExceptionType", "StackTrace"};

                    List<string> messagesList = new List<string>();
                    foreach (string errorProperty in errorProperties)
                    {
                        if (errorObject.ContainsKey(errorProperty))
                        {
                            messagesList.Add(errorProperty + ": " + errorObject[errorProperty].Value<string>());
                        }
                    }

                    message = string.Join("\n\n", messagesList);
                }
            }
            catch
            {
                // When the body cannot be read or parsed, the framework's own check throws
                // HttpRequestException instead of a DssClient exception.
                response.EnsureSuccessStatusCode();
                return;
            }
            switch (response.StatusCode)
            {
                case HttpStatusCode.NotFound:
                    throw !string.IsNullOrEmpty(message)
                        ? new DssClientNotFoundException(message)
                        : new DssClientNotFoundException();
                case HttpStatusCode.BadRequest:
                    throw !string.IsNullOrEmpty(message)
                        ? new DssClientBadRequestException(message)
                        : new DssClientBadRequestException();
                default:
                    throw !string.IsNullOrEmpty(message)
                        ? new DssClientException(message)
                        : new DssClientException();
            }
        }

        private class BasicAuthenticationHeaderValue : AuthenticationHeaderValue
        {
            public BasicAuthenticationHeaderValue(string userName, string password)
                : base("Basic", EncodeCredential(userName, password))
            {
            }

            /// <summary>
            /// Encodes "user:password" as UTF-8 and then Base64, the form the Basic scheme expects.
            /// </summary>
            private static string EncodeCredential(string userName, string password)
            {
                return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes((userName ?? string.Empty) + ":" + (password ?? string.Empty)));
            }
        }
    }
}
