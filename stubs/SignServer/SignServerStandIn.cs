// Stand-in for the signature server's web services that the REST clients (015, 018, 002) and the Health Monitor's
// checks call: the STS (OAuth 2.0 token endpoint, federation metadata), the signing REST API (api version, policy,
// certificates, document signing), the gateway health check and the HSM (admin SOAP GetSysInfo, log download). Tokens are issued and checked, every user has a
// test key and certificate made at start, and documents are really signed with that key.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Xml.Linq;
using Newtonsoft.Json;
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.SignatureServer.Models;

namespace NortaVio.DSS.Stubs.SignServer
{
    public sealed class SignServerStandIn : IDisposable
    {
        /// <summary>Identifier of the stand-in's own (self-signing) certification authority in the policy.</summary>
        private const int CaId = 1;

        private readonly StandInSettings settings;
        private readonly HttpListener listener = new HttpListener();
        private readonly ConcurrentDictionary<string, IssuedToken> tokens = new ConcurrentDictionary<string, IssuedToken>();
        private readonly List<TestKey> keys = new List<TestKey>();
        private readonly TestKey stsKey;

        public SignServerStandIn(StandInSettings settings)
        {
            this.settings = settings;
            listener.Prefixes.Add(BaseAddress);
            if (settings.GatewayPort != 0)
            {
                listener.Prefixes.Add("http://127.0.0.1:" + settings.GatewayPort + "/");
            }
            if (settings.HsmPort != 0)
            {
                listener.Prefixes.Add("http://127.0.0.1:" + settings.HsmPort + "/");
            }
            stsKey = TestKey.Create(0, null, "CN=" + settings.StsPath + " token signing");
            var id = 1;
            foreach (var user in settings.Users.Keys)
            {
                keys.Add(TestKey.Create(id++, user, "CN=" + user));
            }
        }

        public string BaseAddress => "http://127.0.0.1:" + settings.Port + "/";

        public string StsAddress => BaseAddress + settings.StsPath;

        public string SsAddress => BaseAddress + settings.SsPath;

        public void Start()
        {
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await listener.GetContextAsync(); }
                    catch (Exception) { return; }
                    var _ = Task.Run(() => Handle(context));
                }
            });
        }

        public void Dispose()
        {
            if (listener.IsListening) { listener.Stop(); }
            listener.Close();
        }

        private void Handle(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) { body = reader.ReadToEnd(); }
                var (contentType, content) = Route(context.Request, body);
                Write(response, 200, contentType, content);
            }
            catch (HttpError e)
            {
                Write(response, e.Status, "application/json", JsonConvert.SerializeObject(e.Body));
            }
            catch (Exception e)
            {
                Write(response, 500, "application/json", JsonConvert.SerializeObject(new Dictionary<string, string>
                {
                    { "Message", "An error has occurred." }, { "ExceptionMessage", e.Message }, { "ExceptionType", e.GetType().FullName }
                }));
            }
        }

        private static void Write(HttpListenerResponse response, int status, string contentType, string content)
        {
            var bytes = Encoding.UTF8.GetBytes(content);
            response.StatusCode = status;
            response.ContentType = contentType + "; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        private (string, string) Route(HttpListenerRequest request, string body)
        {
            var path = request.Url.AbsolutePath.Trim('/');
            var get = request.HttpMethod == "GET";
            var post = request.HttpMethod == "POST";

            if (settings.GatewayPort != 0 && request.Url.Port == settings.GatewayPort)
            {
                if (get && path == "healthcheck") { return Json(new { Status = "OK" }); }
                if (get && path == "extended_healthcheck") { return Json(new { Reply = new { Status = settings.Gateway } }); }
                throw NotFound(request);
            }

            if (settings.HsmPort != 0 && request.Url.Port == settings.HsmPort)
            {
                return Hsm(request, path, body);
            }

            var sts = settings.StsPath + "/";
            if (path.StartsWith(sts, StringComparison.OrdinalIgnoreCase))
            {
                var local = path.Substring(sts.Length);
                if (post && local.Equals("oauth/token", StringComparison.OrdinalIgnoreCase)) { return Json(IssueToken(HttpUtility.ParseQueryString(body))); }
                if (get && local.Equals("FederationMetadata/2007-06/FederationMetadata.xml", StringComparison.OrdinalIgnoreCase))
                {
                    return ("application/xml", FederationMetadata());
                }
                throw NotFound(request);
            }

            var api = settings.SsPath + "/rest/api/";
            if (path.StartsWith(api, StringComparison.OrdinalIgnoreCase))
            {
                var local = path.Substring(api.Length).ToLowerInvariant();
                if (get && local == "apiversion") { return Json(settings.ApiVersion); }
                var user = Authorize(request);
                if (get && local == "policy/ex") { return Json(Policy()); }
                if (get && local == "certificates") { return Json(keys.Where(k => k.User == user).Select(Describe).ToList()); }
                if (post && local == "documents") { return Json(Sign(user, JsonConvert.DeserializeObject<Document>(body))); }
            }
            throw NotFound(request);
        }

        private static (string, string) Json(object value) => ("application/json", JsonConvert.SerializeObject(value));

        private static HttpError NotFound(HttpListenerRequest request) =>
            new HttpError(404, new { Message = "No HTTP resource was found that matches the request URI '" + request.Url + "'." });

        /// <summary>The HSM: GetSysInfo over SOAP (soap/admin) and the logs since a time, as "{log}?fromdate=yyyyMMddHHmmss"
        /// (version 1.0) or "{log}_yyyyMMddHHmmss" (version 2.0).</summary>
        private (string, string) Hsm(HttpListenerRequest request, string path, string body)
        {
            var hsm = settings.Hsm;
            if (request.IsSecureConnection && !string.IsNullOrEmpty(hsm.AuditorThumbprint)
                && !string.Equals(request.GetClientCertificate()?.Thumbprint, hsm.AuditorThumbprint, StringComparison.OrdinalIgnoreCase))
            {
                throw new HttpError(403, new { Message = "The auditor certificate is required." });
            }
            if (request.HttpMethod == "POST" && path == "soap/admin")
            {
                if (request.Headers["SOAPAction"] != "urn:admin/GetSysInfo" || !body.Contains("GetSysInfo"))
                {
                    throw new HttpError(400, new { Message = "Unknown SOAP action " + request.Headers["SOAPAction"] + "." });
                }
                XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/", admin = "urn:admin";
                return ("text/xml", new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "SOAP-ENV", soap),
                    new XAttribute(XNamespace.Xmlns + "admin", admin),
                    new XElement(soap + "Body", new XElement(admin + "GetSysInfoResponse",
                        new XElement("AvailableGamma", hsm.AvailableGamma), new XElement("AvailableSpace", hsm.AvailableSpace)))).ToString());
            }
            var split = path.LastIndexOf('_');
            var stamp = request.QueryString["fromdate"];
            var name = stamp != null || split < 0 ? path : path.Substring(0, split);
            stamp = stamp ?? (split < 0 ? null : path.Substring(split + 1));
            if (request.HttpMethod == "GET" && hsm.Logs.TryGetValue(name, out var log))
            {
                if (!DateTime.TryParseExact(stamp, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var from))
                {
                    throw new HttpError(400, new { Message = "fromdate must be yyyyMMddHHmmss." });
                }
                return ("text/plain", string.Concat(log.Where(e => e.Time >= from).OrderBy(e => e.Time)
                    .Select(e => e.Time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + " " + e.Text + "\n")));
            }
            throw NotFound(request);
        }

        private Dictionary<string, object> IssueToken(System.Collections.Specialized.NameValueCollection form)
        {
            if (form["grant_type"] != "password")
            {
                throw new HttpError(400, new { error = "unsupported_grant_type" });
            }
            if (form["client_id"] == null || !settings.Clients.TryGetValue(form["client_id"], out var secret) || secret != form["client_secret"])
            {
                throw new HttpError(401, new { error = "invalid_client", error_description = "Client authentication failed." });
            }
            var userName = form["username"];
            if (userName == null || !settings.Users.TryGetValue(userName, out var password) || password != form["password"])
            {
                throw new HttpError(400, new { error = "invalid_grant", error_description = "The user name or password is incorrect." });
            }
            if (string.IsNullOrEmpty(form["resource"]))
            {
                throw new HttpError(400, new { error = "invalid_request", error_description = "resource is required." });
            }
            if (!string.Equals(form["resource"], settings.SsResource, StringComparison.OrdinalIgnoreCase))
            {
                throw new HttpError(400, new { error = "invalid_target", error_description = "The resource " + form["resource"] + " is not served." });
            }

            var random = new byte[32];
            using (var rng = RandomNumberGenerator.Create()) { rng.GetBytes(random); }
            var token = Convert.ToBase64String(random).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            var lifetime = TimeSpan.FromMinutes(settings.TokenLifetimeMinutes);
            tokens[token] = new IssuedToken { User = userName, Expires = DateTime.UtcNow + lifetime };
            return new Dictionary<string, object>
            {
                { "access_token", token }, { "token_type", "Bearer" }, { "expires_in", (int)lifetime.TotalSeconds }
            };
        }

        /// <summary>Returns the user of a valid bearer token issued for the signing service.</summary>
        private string Authorize(HttpListenerRequest request)
        {
            var header = request.Headers["Authorization"] ?? string.Empty;
            var token = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7).Trim() : null;
            if (token == null || !tokens.TryGetValue(token, out var issued) || issued.Expires < DateTime.UtcNow)
            {
                throw new HttpError(401, new { Message = "Authorization has been denied for this request." });
            }
            return issued.User;
        }

        private DSSRestPolicyEx Policy() => new DSSRestPolicyEx
        {
            CAPolicy = new List<DSSRestCAPolicy> { new DSSRestCAPolicy { ID = CaId, Name = "Self-signed (stand-in)", Active = true } },
            AllowedSignatureTypes = TestKey.SignatureTypes.ToList()
        };

        private static DSSCertificateEx Describe(TestKey key) => new DSSCertificateEx
        {
            ID = key.Id,
            DName = key.Certificate.SubjectDN.ToString(),
            CertificateBase64 = Convert.ToBase64String(key.Certificate.GetEncoded()),
            Status = new CertificateStatus { Value = DSSCertificateStatusEnum.Active },
            IsDefault = true,
            CertificateAuthorityID = CaId,
            HashAlgorithms = new List<string> { "2.16.840.1.101.3.4.2.1" },
            ProviderName = "BouncyCastle RSA (stand-in)",
            PrivateKeyNotBefore = key.Certificate.NotBefore,
            PrivateKeyNotAfter = key.Certificate.NotAfter,
            FriendlyName = key.User
        };

        private byte[] Sign(string user, Document document)
        {
            if (document?.Content == null || document.Signature?.Type == null)
            {
                throw new HttpError(400, new { Message = "The document and the signature type are required." });
            }
            var key = keys.FirstOrDefault(k => k.User == user && k.Id == document.Signature.CertificateId);
            if (key == null)
            {
                throw new HttpError(404, new { Message = "Certificate " + document.Signature.CertificateId + " was not found." });
            }
            var parameters = document.Signature.Parameters ?? new Dictionary<SignatureParams, string>();
            parameters.TryGetValue(SignatureParams.IsDetached, out var detached);
            var signature = key.Sign(document.Content, document.Signature.Type.Value, string.Equals(detached, "true", StringComparison.OrdinalIgnoreCase));
            if (signature == null)
            {
                throw new HttpError(400, new { Message = "Signature type " + document.Signature.Type + " is not supported." });
            }
            return signature;
        }

        private string FederationMetadata()
        {
            XNamespace md = "urn:oasis:names:tc:SAML:2.0:metadata", ds = "http://www.w3.org/2000/09/xmldsig#",
                fed = "http://docs.oasis-open.org/wsfed/federation/200706", xsi = "http://www.w3.org/2001/XMLSchema-instance",
                wsa = "http://www.w3.org/2005/08/addressing";
            var doc = new XElement(md + "EntityDescriptor", new XAttribute("entityID", StsAddress),
                new XAttribute(XNamespace.Xmlns + "fed", fed), new XAttribute(XNamespace.Xmlns + "xsi", xsi),
                new XElement(md + "RoleDescriptor", new XAttribute(xsi + "type", "fed:SecurityTokenServiceType"),
                    new XAttribute("protocolSupportEnumeration", "http://docs.oasis-open.org/wsfed/federation/200706"),
                    new XElement(md + "KeyDescriptor", new XAttribute("use", "signing"),
                        new XElement(ds + "KeyInfo", new XElement(ds + "X509Data",
                            new XElement(ds + "X509Certificate", Convert.ToBase64String(stsKey.Certificate.GetEncoded()))))),
                    new XElement(fed + "SecurityTokenServiceEndpoint",
                        new XElement(wsa + "EndpointReference", new XElement(wsa + "Address", StsAddress + "/oauth/token")))));
            return doc.ToString();
        }

        private class IssuedToken
        {
            public string User;
            public DateTime Expires;
        }

        private class HttpError : Exception
        {
            public HttpError(int status, object body) { Status = status; Body = body; }
            public int Status { get; }
            public object Body { get; }
        }
    }
}
