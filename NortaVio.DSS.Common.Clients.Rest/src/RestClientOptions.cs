/*
 * Settings read by RestClientBase: some are copied in its constructor, while the providers and
 * request context are consulted on first use or on each request.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using NortaVio.DSS.Common.Utils.Middleware;

namespace NortaVio.DSS.Common.Clients.Rest
{
    public class RestClientOptions
    {
        public string BaseAddress { get; set; }

        /// <summary>
        /// Called once during initialization; a null result falls back to a default client.
        /// </summary>
        public Func<HttpClient> HttpClientProvider { get; set; }

        /// <summary>
        /// Invoked per request only when the request has no Authorization header and no explicit
        /// authentication value.
        /// </summary>
        public Func<AuthenticationHeaderValue> AuthenticationProvider { get; set; }

        public RequestContextAccessor RequestContext { get; set; }

        public string DefaultAuthenticationScheme { get; set; }

        public string LogFile { get; set; }

        public int[] LogStatuses { get; }

        public bool LogDate { get; set; }

        public int? ConnectionTimeout { get; set; }
    }
}
