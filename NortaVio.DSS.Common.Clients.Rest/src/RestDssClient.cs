/*
 * Base class for REST API clients that turns a base address plus a local path into absolute URLs,
 * sends GET, POST, PATCH and DELETE requests through one shared HttpClient, and deserializes JSON
 * response bodies with Newtonsoft.Json. Each request method first calls LogRequest, which formats
 * the request into a pending text field. The response then goes through EnsureSuccessStatusCode,
 * which writes that pending text and the response to LogFile before RestUtils checks the status.
 * Synchronous wrappers run the async methods through AsyncHelper.RunSync, and logging stays off
 * while LogFile is null or empty.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

using NortaVio.DSS.Common.Utils.Extensions;
using Newtonsoft.Json;

namespace NortaVio.DSS.Common.Clients.Rest
{
    public class RestDssClient : IDisposable
    {
        protected string ApiBaseAddress { get; set; }

        protected HttpClient HttpClient { get; set; }

        public string LogFile { get; set; }

        /// <summary>
        /// When null or empty, every response is logged; otherwise only responses whose numeric
        /// status is listed, so { 404, 500 } logs just those two.
        /// </summary>
        public int[] LogStatuses { get; set; }

        public bool LogDate { get; set; }

        public string ContextId { get; set; }

        public RestDssClient(string apiBaseAddress, string contextId)
        {
            if (String.IsNullOrEmpty(apiBaseAddress))
            {
                throw new ArgumentException("apiBaseAddress");
            }

            ApiBaseAddress = apiBaseAddress.TrimEnd('/');

            HttpClient = new HttpClient();

            // The header goes on DefaultRequestHeaders, so it is sent with every request made by
            // this instance.
            if (!String.IsNullOrEmpty(contextId))
            {
                HttpClient.DefaultRequestHeaders.Add("CPDSS-CONTEXTID", contextId);
            }
        }

        /// <summary>
        /// Same setup as the other constructor, but no context header is ever added.
        /// </summary>
        public RestDssClient(string apiBaseAddress)
        {
            if (String.IsNullOrEmpty(apiBaseAddress))
            {
                throw new ArgumentException("apiBaseAddress");
            }

            ApiBaseAddress = apiBaseAddress.TrimEnd('/');

            HttpClient = new HttpClient();
        }

        protected virtual HttpContent CreateHttpOrStringContent(object data)
        {
            HttpContent content;
            // An HttpContent is passed through unchanged, so callers can send bodies that are not
            // JSON; any other object, including null, is serialized.
            if ((content = (data as HttpContent)) != null)
            {
                return content;
            }
            
            string mediaType = "application/json";

            // Null-valued properties are left out of the JSON rather than sent as null.
            var json = JsonConvert.SerializeObject(data,
                new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
            var result = new StringContent(json, Encoding.UTF8, mediaType);
            return result;
        }

        protected virtual void EnsureSuccessStatusCode(HttpResponseMessage response, string localUri)
        {
            // Logging runs before the status check, so a failing response is still written to the
            // log.
            LogResponse(response);

            RestUtils.EnsureSuccessStatusCodeDebug(response);
        }

        protected virtual async Task<HttpResponseMessage> ApiGetAsync(string localUri)
        {
            LogRequest(HttpMethod.Get, localUri);

            var response = await HttpClient.GetAsync(ApiBaseAddress + "/" + localUri);

            EnsureSuccessStatusCode(response, localUri);

            return response;
        }
        
        protected virtual async Task<Stream> ApiGetStreamAsync(string localUri)
        {
            LogRequest(HttpMethod.Get, localUri);

            // ResponseHeadersRead lets the call return once headers arrive, so the body is
            // streamed instead of buffered; the response is not disposed here, and the caller owns
            // the returned stream.
            HttpResponseMessage response = await HttpClient.GetAsync(ApiBaseAddress + "/" + localUri, HttpCompletionOption.ResponseHeadersRead);

            EnsureSuccessStatusCode(response, localUri);

            return await response.Content.ReadAsStreamAsync();
        }

        protected async Task<T> ApiGetAsync<T>(string localUri)
        {
            // The body is read fully as a string and then deserialized into T; the POST and PATCH
            // generic versions below follow the same two steps.
            var response = await ApiGetAsync(localUri);

            var json = await response.Content.ReadAsStringAsync();

            T content = JsonConvert.DeserializeObject<T>(json);
            
            return content;
        }

        protected virtual async Task<HttpResponseMessage> ApiPostAsync(string localUri, object postContent)
        {
            var content = CreateHttpOrStringContent(postContent);

            LogRequest(HttpMethod.Post, localUri, content);

            var response = await HttpClient.PostAsync(ApiBaseAddress + "/" + localUri, content);

            EnsureSuccessStatusCode(response, localUri);

            return response;
        }

        protected async Task<T> ApiPostAsync<T>(string localUri, object postContent)
        {
            var response = await ApiPostAsync(localUri, postContent);

            var json = await response.Content.ReadAsStringAsync();

            T content = JsonConvert.DeserializeObject<T>(json);

            return content;
        }

        protected virtual async Task<HttpResponseMessage> ApiPatchAsync(string localUri, object patchContent)
        {
            var content = CreateHttpOrStringContent(patchContent);
            
            LogRequest(new HttpMethod("PATCH"), localUri, content);

            // PATCH goes through RestUtils.PatchAsync instead of an HttpClient method, but is
            // logged and checked like the other verbs.
            var response = await RestUtils.PatchAsync(HttpClient, ApiBaseAddress + "/" + localUri, content);

            EnsureSuccessStatusCode(response, localUri);

            return response;
        }

        protected async Task<T> ApiPatchAsync<T>(string localUri, object patchContent)
        {
            var response = await ApiPatchAsync(localUri, patchContent);

            var json = await response.Content.ReadAsStringAsync();

            T content = JsonConvert.DeserializeObject<T>(json);

            return content;
        }

        protected virtual async Task<HttpResponseMessage> ApiDeleteAsync(string localUri)
        {
            LogRequest(HttpMethod.Delete, localUri);

            var response = await HttpClient.DeleteAsync(ApiBaseAddress + "/" + localUri);

            EnsureSuccessStatusCode(response, localUri);

            return response;
        }

        /// <summary>
        /// These synchronous wrappers block the calling thread until the matching async method
        /// completes, and pass on its result.
        /// </summary>
        protected T ApiGet<T>(string localUri)
        {
            return AsyncHelper.RunSync(() => ApiGetAsync<T>(localUri));
        }
        
        protected Stream ApiGetStream(string localUri)
        {
            return AsyncHelper.RunSync(() => ApiGetStreamAsync(localUri));
        }
        
        protected HttpResponseMessage ApiPost(string localUri, object postContent)
        {
            return AsyncHelper.RunSync(() => ApiPostAsync(localUri, postContent));
        }

        protected T ApiPost<T>(string localUri, object postContent)
        {
            return AsyncHelper.RunSync(() => ApiPostAsync<T>(localUri, postContent));
        }

        protected HttpResponseMessage ApiPatch(string localUri, object patchContent)
        {
            return AsyncHelper.RunSync(() => ApiPatchAsync(localUri, patchContent));
        }

        protected T ApiPatch<T>(string localUri, object patchContent)
        {
            return AsyncHelper.RunSync(() => ApiPatchAsync<T>(localUri, patchContent));
        }

        protected HttpResponseMessage ApiDelete(string localUri)
        {
            return AsyncHelper.RunSync(() => ApiDeleteAsync(localUri));
        }

        /// <summary>
        /// Holds the formatted text of the latest LogRequest call until LogResponse writes it; only
        /// one request's text is kept at a time.
        /// </summary>
        private string LoggedRequest;

        protected virtual void LogRequest(HttpMethod method, string localUri, HttpContent content = null)
        {
            if (String.IsNullOrEmpty(LogFile))
            {
                return;
            }

            // Only the scheme of the Authorization header is logged; the credential itself is
            // replaced by "***".
            var authHeader = HttpClient.DefaultRequestHeaders.Authorization;

            // Absent parts become empty strings, which the Where filter below drops; the Date line
            // uses the RFC 1123 "R" format.
            string[] headers = new string[]
            {
                $"{method.Method.ToUpper()} {ApiBaseAddress + "/" + localUri} HTTP/1.1",
                authHeader != null ? $"Authorization: {authHeader.Scheme} ***" : "",
                content != null ? $"Content-Type: {content.Headers.ContentType}" : "" ,
                content != null ? $"Content-Length: {content.Headers.ContentLength}" : "",
                LogDate ? $"Date: {DateTime.UtcNow.ToString("R")}" : ""
            };

                  // Three newlines separate the header block from the body or from the response
                  // that follows.
                  LoggedRequest =
                string.Join(Environment.NewLine, headers.Where(l => !String.IsNullOrEmpty(l))) + Environment.NewLine + Environment.NewLine + Environment.NewLine;

            if (content != null)
            {
                LoggedRequest += RestUtils.ToFriendlyString(content) + Environment.NewLine + Environment.NewLine + Environment.NewLine;
            }
        }
        
        protected virtual void LogResponse(HttpResponseMessage response)
        {
            if (String.IsNullOrEmpty(LogFile))
            {
                return;
            }

            if (LogStatuses != null && LogStatuses.Length > 0)
            {
                // A response outside the filter returns before anything is written, so its request
                // text is simply replaced by the next LogRequest call.
                if (!LogStatuses.Contains((int)response.StatusCode))
                {
                    return;
                }
            }
                        
            // The request is written only now, so request and response appear together in the
            // file.
            WriteLog(LoggedRequest);

            // Both content lines below depend on this value, so a response without a content type
            // logs neither Content-Type nor Content-Length.
            var contentType = response.Content?.Headers.ContentType?.ToString();

            string[] headers = new string[]
            {
                $"HTTP/{response.Version} {(int) response.StatusCode} {response.StatusCode}",
                !String.IsNullOrEmpty(contentType) ? $"Content-Type: {contentType}" : "" ,
                !String.IsNullOrEmpty(contentType) ? $"Content-Length: {response.Content.Headers.ContentLength}" : "",
                LogDate ? $"Date: {response.Headers.Date:R}" : ""
            };
            
            WriteLog(string.Join(Environment.NewLine, headers.Where(l => !String.IsNullOrEmpty(l))) + Environment.NewLine);

            // The body is rendered through RestUtils.ToFriendlyString, the same formatter used for
            // request bodies.
            if (response.Content != null)
            {
                WriteLog(Environment.NewLine + RestUtils.ToFriendlyString(response.Content) + Environment.NewLine);
            }
                        
            // A line of 100 '=' characters marks the end of each logged request and response.
            WriteLog(new string('=', 100) + Environment.NewLine + Environment.NewLine);
        }
        
        /// <summary>
        /// Creates the log directory on first use; a null argument, for example when no request
        /// text was stored, appends a single "\n".
        /// </summary>
        private void WriteLog(object data = null)
        {
            if (String.IsNullOrEmpty(LogFile))
            {
                return;
            }

            string directory = Path.GetDirectoryName(LogFile);

            if (!String.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            File.AppendAllText(LogFile, data?.ToString() ?? "\n");
        }
        
        /// <summary>
        /// Virtual so subclasses can release more resources; Dispose only forwards here, and the
        /// null check allows a missing client.
        /// </summary>
        public virtual void CloseClient()
        {
            HttpClient?.Dispose();
        }

        public void Dispose()
        {
            CloseClient();
        }        
    }
}
