/*
 * Provides the shared request pipeline for DSS REST clients: every public
 * ApiGet/ApiPost/ApiPatch/ApiDelete overload builds an HttpRequestMessage and hands it to
 * ExecuteAsync. ExecuteAsync sets up the client lazily, resolves relative URIs against
 * BaseAddressUri, fills the Authorization header, sends, logs, and turns failure statuses into
 * DssClient exceptions. Overloads without a scheme fall back to DefaultAuthenticationScheme, and
 * typed overloads deserialize the response body with Json.NET. Settings come from
 * RestClientOptions in the constructor, while HttpClient and BaseAddressUri are created once in
 * EnsureInitialized, after the Initialize hook lets a subclass adjust them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace NortaVio.DSS.Common.Clients.Rest
{
    public abstract class RestClientBase : IDisposable
    {
        /// <summary>
        /// Top-level JSON properties looked up, in this order, in a failed response body; each one
        /// present becomes a "name: value" entry of the exception message. The lookup is
        /// case-sensitive, so a property spelled "Error" is not found here.
        /// </summary>
        private static readonly string[] ErrorProperties = {
            "error", "error_description", // Для OAuth2 сервера
            "Message", "MessageDetail", "ExceptionMessage", "ExceptionType", "StackTrace" // Доп. инф. DSS данные
        };

        /// <summary>
        /// Used only when serializing request bodies, so properties holding null are left out of
        /// the JSON instead of being sent as null; responses are deserialized with Json.NET
        /// defaults.
        /// </summary>
        private static readonly JsonSerializerSettings JsonSerializationSettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
        /// <summary>
        /// Guards the one-time setup in EnsureInitialized; initialized turns true only after setup
        /// finishes, so a setup that throws is tried again on the next request.
        /// </summary>
        private readonly object syncRoot = new object();
        private bool initialized;
        
        protected RestClientBase(RestClientOptions options)
            : this(options, null)
        {
        }

        /// <summary>
        /// The scheme from options takes precedence over the argument. BaseAddress, LogFile and
        /// LogStatuses are copied only when set, and BaseAddress is turned into BaseAddressUri
        /// later, on the first request, not here.
        /// </summary>
        protected RestClientBase(RestClientOptions options, string defaultAuthenticationScheme)
        {
            Options = options ?? throw new ArgumentNullException(nameof(options));
            DefaultAuthenticationScheme = Options.DefaultAuthenticationScheme ?? defaultAuthenticationScheme;

            if (options.BaseAddress != null)
            {
                BaseAddress = options.BaseAddress;
            }
            if (Options.LogFile != null)
            {
                LogFile = Options.LogFile;
            }
            if (Options.LogStatuses != null)
            {
                LogStatuses = Options.LogStatuses;
            }
            LogDate = Options.LogDate;
        }

        /// <summary>
        /// Absolute form of BaseAddress, always ending with '/', built on the first request; it
        /// stays null when no BaseAddress was set, and request URIs are then passed to HttpClient
        /// as given.
        /// </summary>
        public Uri BaseAddressUri { get; private set; }

        public RestClientOptions Options { get; }

        /// <summary>
        /// Path of the text file that exchanges are appended to; null or empty turns logging off,
        /// and each write reads the current value, so it can be changed at any time.
        /// </summary>
        public string LogFile { get; set; }

        /// <summary>
        /// HTTP status codes whose exchanges are logged; null or empty means every response is
        /// logged.
        /// </summary>
        public int[] LogStatuses { get; }

        /// <summary>
        /// Adds a Date line to logged requests (current UTC time) and to logged responses (their
        /// Date header).
        /// </summary>
        public bool LogDate { get; set; }

        protected string DefaultAuthenticationScheme { get; }

        /// <summary>
        /// Raw base address; a subclass may change it until the first request, after which it no
        /// longer affects BaseAddressUri.
        /// </summary>
        protected string BaseAddress { get; set; }

        /// <summary>
        /// Created in EnsureInitialized unless a subclass sets it first, for example in Initialize;
        /// released by Dispose.
        /// </summary>
        protected HttpClient HttpClient { get; set; }

        /// <summary>
        /// Path segment added to BaseAddress when forming BaseAddressUri; empty means none.
        /// </summary>
        protected virtual string BaseAddressSuffix => string.Empty;

        /// <summary>
        /// When authenticationValue is null the scheme is ignored and ExecuteAsync asks
        /// Options.AuthenticationProvider for the header instead.
        /// </summary>
        public async Task<HttpResponseMessage> ApiGetAsync(string localUri, string authenticationValue = null)
        {
            return await ApiGetAsync(localUri, DefaultAuthenticationScheme, authenticationValue);
        }

        public virtual async Task<HttpResponseMessage> ApiGetAsync(
            string localUri, string authenticationScheme, string authenticationValue)
        {
            // The request is disposed when the call returns, while the response is handed back
            // undisposed and belongs to the caller.
            using (var request = new HttpRequestMessage(HttpMethod.Get, localUri))
            {
                return await ExecuteAsync(request, authenticationScheme, authenticationValue);
            }
        }

        public virtual async Task<Stream> ApiGetStreamAsync(
            string localUri, string authenticationScheme, string authenticationValue)
        {
            // Neither request nor response is disposed here, so the returned body stream stays
            // readable; the caller owns it.
            var request = new HttpRequestMessage(HttpMethod.Get, localUri);
            var response = await ExecuteAsync(request, authenticationScheme, authenticationValue);
            return await response.Content.ReadAsStreamAsync();
        }

        public async Task<Stream> ApiGetStreamAsync(string localUri, string authenticationValue = null)
        {
            return await ApiGetStreamAsync(localUri, DefaultAuthenticationScheme, authenticationValue);
        }

        /// <summary>
        /// A failure status has already thrown inside ExecuteAsync, so only successful bodies are
        /// deserialized, with default Json.NET settings.
        /// </summary>
        public virtual async Task<T> ApiGetAsync<T>(string localUri, string authenticationScheme, string authenticationValue)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, localUri);
            var response = await ExecuteAsync(request, authenticationScheme, authenticationValue);
            return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
        }

        public async Task<T> ApiGetAsync<T>(string localUri, string authenticationValue = null)
        {
            return await this.ApiGetAsync<T>(localUri, DefaultAuthenticationScheme, authenticationValue);
        }

        /// <summary>
        /// Content that is already HttpContent is sent unchanged; anything else, null included, is
        /// serialized to JSON by CreateHttpOrStringContent.
        /// </summary>
        public virtual async Task<HttpResponseMessage> ApiPostAsync(
            string localUri, object postContent, string authenticationScheme, string authenticationValue)
        {
            var content = CreateHttpOrStringContent(postContent);
            var request = new HttpRequestMessage(HttpMethod.Post, localUri) { Content = content };
            return await ExecuteAsync(request, authenticationScheme, authenticationValue);
        }

        public async Task<HttpResponseMessage> ApiPostAsync(
            string localUri, object postContent, string authenticationValue = null)
        {
            return await ApiPostAsync(localUri, postContent, DefaultAuthenticationScheme, authenticationValue);
        }

        public async Task<HttpResponseMessage> ApiPostAsync(string localUri)
        {
            // Binds to the overload taking object content, so the request carries the JSON body
            // "null" with type application/json rather than no body.
            return await ApiPostAsync(localUri, null);
        }

        /// <summary>
        /// Custom headers are added without validation; TryAddWithoutValidation returns false for a
        /// name it cannot place among request headers, and that header is then silently not sent.
        /// </summary>
        public virtual async Task<T> ApiPostAsync<T>(
            string localUri, object postContent, string authenticationScheme, string authenticationValue,
            Dictionary<string, string> customHeaders)
        {
            var content = CreateHttpOrStringContent(postContent);
            var request = new HttpRequestMessage(HttpMethod.Post, localUri) { Content = content };
            if (customHeaders != null)
            {
                foreach (var customHeader in customHeaders)
                {
                    request.Headers.TryAddWithoutValidation(customHeader.Key, customHeader.Value);
                }
            }

            var response = await ExecuteAsync(request, authenticationScheme, authenticationValue);
            return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
        }

        public async Task<T> ApiPostAsync<T>(
            string localUri, object postContent, string authenticationValue = null, Dictionary<string, string> customHeaders = null)
        {
            return await this.ApiPostAsync<T>(localUri, postContent, DefaultAuthenticationScheme, authenticationValue, customHeaders);
        }

        /// <summary>
        /// Like the untyped form, posts the JSON body "null" and then deserializes the reply into
        /// T.
        /// </summary>
        public async Task<T> ApiPostAsync<T>(string localUri)
        {
            return await this.ApiPostAsync<T>(localUri, null);
        }


        public virtual async Task<HttpResponseMessage> ApiPatchAsync(
            string localUri, object patchContent, string authenticationScheme, string authenticationValue)
        {
            var content = CreateHttpOrStringContent(patchContent);
            // PATCH is built from its method name string.
            var request = new HttpRequestMessage(new HttpMethod("PATCH"), localUri) { Content = content };
            return await ExecuteAsync(request, authenticationScheme, authenticationValue);
        }

        public async Task<HttpResponseMessage> ApiPatchAsync(
            string localUri, object patchContent, string authenticationValue = null)
        {
            return await ApiPatchAsync(localUri, patchContent, DefaultAuthenticationScheme, authenticationValue);
        }

        public async Task<T> ApiPatchAsync<T>(
            string localUri, object patchContent, string authenticationScheme, string authenticationValue)
        {
            var content = CreateHttpOrStringContent(patchContent);
            var request = new HttpRequestMessage(new HttpMethod("PATCH"), localUri) { Content = content };
            var response = await ExecuteAsync(request, authenticationScheme, authenticationValue);
            return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
        }

        public async Task<T> ApiPatchAsync<T>(string localUri, object patchContent, string authenticationValue = null)
        {
            return await this.ApiPatchAsync<T>(localUri, patchContent, DefaultAuthenticationScheme, authenticationValue);
        }

        public virtual async Task<HttpResponseMessage> ApiDeleteAsync(
            string localUri, string authenticationScheme, string authenticationValue)
        {
            var request = new HttpRequestMessage(HttpMethod.Delete, localUri);
            return await ExecuteAsync(request, authenticationScheme, authenticationValue);
        }

        public async Task<HttpResponseMessage> ApiDeleteAsync(
            string localUri, string authenticationValue = null)
        {
            return await ApiDeleteAsync(localUri, DefaultAuthenticationScheme, authenticationValue);
        }

        /// <summary>
        /// Also disposes an HttpClient supplied by Options.HttpClientProvider or set by a subclass.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        
        /// <summary>
        /// Order matters: initialization comes first because it creates HttpClient and
        /// BaseAddressUri, and logging runs before the status check so failed exchanges are logged
        /// too. The default completion option buffers the whole body before returning.
        /// </summary>
        protected virtual async Task<HttpResponseMessage> ExecuteAsync(
            HttpRequestMessage request, string authenticationScheme, string authenticationValue,
            HttpCompletionOption completionOptions = HttpCompletionOption.ResponseContentRead)
        {
            this.EnsureInitialized();

            if (BaseAddressUri != null && !request.RequestUri.IsAbsoluteUri)
            {
                request.RequestUri = new Uri(BaseAddressUri, request.RequestUri);
            }

            // A header already on the request wins; otherwise an explicit value is used with the
            // given scheme, and without one the provider's header is used; with no provider, or
            // one that returns null, no Authorization is sent.
            if (request.Headers.Authorization == null)
            {
                request.Headers.Authorization = authenticationValue != null
                    ? new AuthenticationHeaderValue(authenticationScheme, authenticationValue)
                    : Options.AuthenticationProvider?.Invoke();
            }

            OnRequestExecuting(request);
            // Because of ConfigureAwait(false), the hooks, logging and status check after this
            // line may run on a thread-pool thread rather than the caller's context.
            var response = await HttpClient.SendAsync(request, completionOptions).ConfigureAwait(false);
            OnRequestExecuted(request, response);
            Log(request, response);
            await EnsureSuccessStatusCodeAsync(response).ConfigureAwait(false);

            return response;
        }

        /// <summary>
        /// Adds the current request context Id as a CPDSS-CONTEXTID header, only when both the
        /// accessor and its Current value exist.
        /// </summary>
        protected virtual void OnRequestExecuting(HttpRequestMessage request)
        {
            if (Options.RequestContext != null && Options.RequestContext.Current != null)
            {
                request.Headers.Add("CPDSS-CONTEXTID", Options.RequestContext.Current.Id);
            }
        }

        /// <summary>
        /// Empty hook called right after the response arrives, before logging and the status check.
        /// </summary>
        protected virtual void OnRequestExecuted(HttpRequestMessage request, HttpResponseMessage response)
        {
        }

        /// <summary>
        /// Success statuses return at once. Otherwise the message comes from the body: an empty
        /// body gives the reason phrase, and a JSON object gives the ErrorProperties found, e.g.
        /// {"error":"invalid_grant","error_description":"expired"} gives "error:
        /// invalid_grant\n\nerror_description: expired".
        /// </summary>
        protected virtual async Task EnsureSuccessStatusCodeAsync(HttpResponseMessage response)
        {
            if (response == null) { throw new ArgumentNullException(nameof(response)); }
            if (response.IsSuccessStatusCode) { return; }

            var message = string.Empty;
            // Any failure while reading or parsing, such as a non-JSON or array body, is swallowed
            // and leaves message empty, so the status-based exception is still thrown; a JSON
            // object with none of the properties also leaves it empty.
            try
            {
                var errorContent = await response.Content.ReadAsStringAsync();
                if (string.IsNullOrEmpty(errorContent))
                {
                    message = response.ReasonPhrase;
                }
                else
                {
                    var errorObject = JObject.Parse(errorContent);
                    var messagesList = new List<string>();
                    foreach (var errorProperty in ErrorProperties)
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
                // ignored
            }

            // 404 and 400 get their own types, 500, 502 and 503 share the service-unavailable
            // type, and anything else, e.g. 401 or 403, becomes a plain DssClientException. Only
            // that default case has fallback text, e.g. "HTTP Status: Forbidden" for 403, since
            // StatusCode formats as its enum name.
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

                case HttpStatusCode.InternalServerError:
                case HttpStatusCode.BadGateway:
                case HttpStatusCode.ServiceUnavailable:
                    throw !string.IsNullOrEmpty(message)
                        ? new DssClientServiceUnavailableBaseException(message)
                        : new DssClientServiceUnavailableBaseException();

                default:
                    throw !string.IsNullOrEmpty(message)
                        ? new DssClientException(message)
                        : new DssClientException($"HTTP Status: {response.StatusCode}");
            }
        }

        /// <summary>
        /// HttpContent passes through untouched so callers can send forms, streams or other bodies;
        /// everything else becomes UTF-8 JSON with media type application/json and null properties
        /// left out.
        /// </summary>
        protected virtual HttpContent CreateHttpOrStringContent(object data)
        {
            if (data is HttpContent httpContent)
            {
                return httpContent;
            }

            const string MediaType = "application/json";
            return new StringContent(
                JsonConvert.SerializeObject(data, JsonSerializationSettings), Encoding.UTF8, MediaType);
        }

        /// <summary>
        /// Called once, under the lock, before BaseAddressUri and HttpClient are set up, so a
        /// subclass can set BaseAddress or HttpClient here and have them used.
        /// </summary>
        protected virtual void Initialize()
        {
        }

        private bool disposedValue;

        /// <summary>
        /// disposedValue makes repeated calls do nothing, and the HttpClient is released only when
        /// called through Dispose().
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    HttpClient?.Dispose();
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Returns null when logging is off. Builds an HTTP-like text block, prefixing the request
        /// line with HttpClient.BaseAddress when the client has one, and masks the Authorization
        /// value so only its scheme reaches the file. Blank entries are dropped, and a
        /// StringContent body is appended in ToFriendlyString form.
        /// </summary>
        protected virtual string LogRequest(HttpRequestMessage request)
        {
            if (string.IsNullOrEmpty(LogFile))
            {
                return null;
            }

            var authentication = request.Headers.Authorization;
            var forLog = new[]
            {
                request.Method.Method.ToUpper(CultureInfo.InvariantCulture) + " " +
                HttpClient.BaseAddress?.AbsoluteUri + request.RequestUri + " HTTP/1.1",
                authentication != null ? "Authorization: " + authentication.Scheme + " ***" : string.Empty,
                request.Content != null ? $"Content-Type: {request.Content.Headers.ContentType}" : string.Empty,
                request.Content != null ? $"Content-Length: {request.Content.Headers.ContentLength}" : string.Empty,
                LogDate ? $"Date: {DateTime.UtcNow:R}" : string.Empty
            };

            var content = string.Join(Environment.NewLine, forLog.Where(l => !string.IsNullOrEmpty(l))) + 
                Environment.NewLine + Environment.NewLine + Environment.NewLine;

            if (request.Content is StringContent stringContent)
            {
                content += stringContent.ToFriendlyString() + Environment.NewLine + Environment.NewLine + Environment.NewLine;
            }
            return content;
        }

        /// <summary>
        /// The status line holds version, number and enum name, e.g. "HTTP/1.1 404 NotFound".
        /// Content-Length is written only when a Content-Type exists, and a line of 100 '='
        /// characters ends each request/response pair in the file.
        /// </summary>
        protected virtual string LogResponse(HttpResponseMessage response)
        {
            var content = response.Content?.Headers.ContentType?.ToString();
            string[] forLog = {
                $"HTTP/{response.Version} {(int)response.StatusCode} {response.StatusCode}",
                !string.IsNullOrEmpty(content) ? "Content-Type: " + content : string.Empty,
                !string.IsNullOrEmpty(content) ? $"Content-Length: {response.Content.Headers.ContentLength}" : string.Empty,
                LogDate ? $"Date: {response.Headers.Date:R}" : string.Empty
            };

            var logContent = string.Join(Environment.NewLine, forLog.Where(l => !string.IsNullOrEmpty(l))) + Environment.NewLine;

            if (response.Content is StringContent stringContent)
            {
                logContent += Environment.NewLine + (stringContent).ToFriendlyString() + Environment.NewLine;
            }

            logContent += new string('=', 100) + Environment.NewLine + Environment.NewLine;
            return logContent;
        }

        /// <summary>
        /// With LogStatuses {500, 503}, a 404 exchange is skipped while a 503 writes both the
        /// request block and the response block.
        /// </summary>
        protected virtual void Log(HttpRequestMessage request, HttpResponseMessage response)
        {
            if (string.IsNullOrEmpty(LogFile))
            {
                return;
            }

            if (LogStatuses != null && LogStatuses.Length > 0 && !LogStatuses.Contains((int)response.StatusCode))
            {
                return;
            }

            WriteLog(LogRequest(request));
            WriteLog(LogResponse(response));
        }

        /// <summary>
        /// Appends to LogFile, creating its directory and the file when missing; null data writes a
        /// single newline.
        /// </summary>
        protected void WriteLog(object data = null)
        {
            if (string.IsNullOrEmpty(LogFile))
            {
                return;
            }

            string directoryLog = System.IO.Path.GetDirectoryName(LogFile);
            if (!string.IsNullOrEmpty(directoryLog) && !Directory.Exists(directoryLog))
            {
                Directory.CreateDirectory(directoryLog);
            }

            File.AppendAllText(LogFile, data?.ToString() ?? "\n");
        }
        
        private static Uri FormatBaseAddress(string baseAddress, string baseAddressSuffix)
        {
            if (baseAddress == null)
            {
                throw new ArgumentNullException(nameof(baseAddress));
            }

            var baseAddressWithoutSlashes = baseAddress.TrimEnd('/');
            if (!string.IsNullOrEmpty(baseAddressSuffix) && baseAddressSuffix != "/")
            {
                var suffix = baseAddressSuffix.Trim('/');
                if (!baseAddressWithoutSlashes.EndsWith(suffix))
                {
                    baseAddressWithoutSlashes = baseAddressWithoutSlashes + "/" + suffix;
                }
            }

            return new Uri(baseAddressWithoutSlashes + "/", UriKind.Absolute);
        }

        /// <summary>
        /// Double-checked lock: the unlocked check keeps later requests cheap, and the second check
        /// inside the lock stops two first requests from both running setup. Order is Initialize,
        /// then BaseAddressUri, then HttpClient, which keeps a client a subclass already set; a
        /// provider returning null falls back to the default client.
        /// </summary>
        protected void EnsureInitialized()
        {
            if (!this.initialized)
            {
                lock (this.syncRoot)
                {
                    if (!this.initialized)
                    {
                        this.Initialize();

                        if (BaseAddress != null)
                        {
                            BaseAddressUri = FormatBaseAddress(BaseAddress, BaseAddressSuffix);
                        }

                        if (HttpClient == null)
                        {
                            if (Options.HttpClientProvider != null)
                            {
                                HttpClient = Options.HttpClientProvider() ?? GetDefaultHttpClient();
                            }
                            else
                            {
                                HttpClient = GetDefaultHttpClient();
                            }  
                        }

                        this.initialized = true;
                    }
                }
            }
        }

        /// <summary>
        /// Default client built on WebRequestHandler with cookies turned off, so the handler keeps
        /// no cookie container between requests.
        /// </summary>
        private HttpClient GetDefaultHttpClient() => new HttpClient(new WebRequestHandler { UseCookies = false });
    }
}
