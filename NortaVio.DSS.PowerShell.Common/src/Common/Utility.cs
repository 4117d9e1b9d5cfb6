/*
 * Static helpers for the cmdlets: normalizing and format-checking certificate thumbprints,
 * validating absolute URLs with an optional required scheme, classifying exceptions as fatal, and
 * checking a service certificate. That check normalizes the thumbprint, finds the certificate in
 * the LocalMachine My store and tests its private key and EKUs. It then reads the HTTPS bindings
 * of an IIS site through ServerManager and uses GetAlgorithSuite to require that at least one
 * binding certificate has the same kind of public key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Reflection;
using Microsoft.Web.Administration;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Configuration;
using System.Net.Security;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography;
using System.Collections.Concurrent;
using System.Threading;

namespace NortaVio.DSS.PowerShell.Common
{
    public static class Utility
    {
        /// <summary>
        /// Trims the input and removes inner spaces, rejects anything longer than 40 characters
        /// (the hex length of a SHA-1 thumbprint), then returns hex upper-cased or Base64
        /// unchanged. Hex is tested first, so " ab cd " becomes "ABCD". An all-space input passes
        /// the first check and is returned as an empty string.
        /// </summary>
        public static string NormalizeThumbprint(string thumbprint)
        {
            if (string.IsNullOrEmpty(thumbprint))
            {
                throw new ArgumentNullException(nameof(thumbprint));
            }

            thumbprint = thumbprint.Trim().Replace(" ", string.Empty);
            if (thumbprint.Length > 40)
            {
                throw new ArgumentException("Некорректная длина отпечатка сертификата: " + thumbprint);
            }
            
            if (IsHexString(thumbprint))
            {
                return thumbprint.ToUpper();
            }

            if (IsBase64String(thumbprint))
            {
                return thumbprint;
            }

            throw new ArgumentException("Отпечаток содержит недопустимые символы: " + thumbprint);
        }

        public static bool IsHexString(this string s)
        {
            // Accepts ASCII hex digits of either case only. An empty string passes because All
            // over no characters is true, and a null string throws.
            return s.ToCharArray().All(c => (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F'));
        }

        public static bool IsBase64String(this string s)
        {
            // The length must be a multiple of 4, and the string must use only the Base64 alphabet
            // with at most three trailing '=' signs. For example, "QUJD" passes and "QUJ" fails on
            // length. An empty string passes.
            return s.Length % 4 == 0 && Regex.IsMatch(s, @"^[a-zA-Z0-9\+/]*={0,3}$", RegexOptions.None);
        }

        public static string ProcessUrl(string uriString)
        {
            return ProcessUrl(uriString, null);
        }

        public static string ProcessUrl(string uriString, string scheme)
        {
            if (string.IsNullOrEmpty(uriString))
            {
                throw new ArgumentNullException(nameof(uriString));
            }

            Uri uri;
            if (!Uri.TryCreate(uriString, UriKind.Absolute, out uri))
            {
                throw new InvalidOperationException($"URL адрес {uriString} имеет неверный формат.");
            }

            if (scheme != null && !String.Equals(uri.Scheme, scheme, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException($"Для данного {uriString} адреса указана неверная схема {uri.Scheme}. Требуется {scheme}.");
            }

            return uri.ToString();
        }

        public static void ValidateServiceCertificate(string siteIdstr, string thumbprint, List<string> requiredEKUs = null)
        {
            if (requiredEKUs == null)
            {
                requiredEKUs = new List<string>();
            }

            // The thumbprint is checked before the site ID, so a bad thumbprint is reported first.
            string normalizedThumbprint = NormalizeThumbprint(thumbprint);

            int siteId;
            if (!int.TryParse(siteIdstr, out siteId))
            {
                throw new ArgumentException("Не удалось разобрать ID Веб-сайта: " + siteIdstr);
            }
            using (X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine))
            {
                store.Open(OpenFlags.ReadOnly);
                // validOnly is false, so expired or untrusted certificates are found too. Only the
                // first match is used.
                var certs = store.Certificates.Find(X509FindType.FindByThumbprint, normalizedThumbprint, false);

                if (certs.Count == 0)
                {
                    throw new InvalidOperationException($"Сервисный сертификат с отпечатком [{normalizedThumbprint}] не найден в хранилище Личное Локального компьютера.");
                }
                var cert = certs[0];

                if (!cert.HasPrivateKey)
                {
                    throw new InvalidOperationException($"Сервисный сертификат с отпечатком [{normalizedThumbprint}] не имеет привязки к закрытому ключу.");
                }
                var ekus = cert.Extensions.OfType<X509EnhancedKeyUsageExtension>().ToList();

                if (ekus.Count == 0 && requiredEKUs.Count > 0)
                {
                    throw new ArgumentException($"Сертификат с отпечатком[{normalizedThumbprint}] не содержит требуемых EKU: {string.Join(",", requiredEKUs)}");
                }


                if (requiredEKUs.Count > 0)
                {
                    List<string> allOids = new List<string>();
                    foreach (var eku in ekus)
                    {
                        OidCollection ekusOidCollection = eku.EnhancedKeyUsages;
                        OidEnumerator enumerator = ekusOidCollection.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            Oid oid = enumerator.Current;
                            allOids.Add(oid.Value);
                        }
                    }

                    // All EKU OIDs from every EKU extension are pooled. The distinct overlap must
                    // equal the number of required entries, so required [A, B] against a
                    // certificate with [A, C] gives 1 ≠ 2 and throws. For the same reason a
                    // repeated required entry can never be satisfied.
                    var intersect = allOids.Distinct().Intersect(requiredEKUs).Count();

                    if (intersect != requiredEKUs.Count)
                    {
                        throw new ArgumentException($"Сертификат с отпечатком [{normalizedThumbprint}] не содержит требуемых EKU: {string.Join(",", requiredEKUs)}");
                    }
                }

                ServerManager manager = new ServerManager();
                var site = manager.Sites.FirstOrDefault(x => x.Id == siteId);

                if (site == null)
                {
                    throw new ArgumentException($"Не найден Веб-сайт с идентификатором {siteId}");
                }
                // A site with no HTTPS bindings ends the check successfully, without any algorithm
                // comparison.
                var bindings = site.Bindings.Where(x => x.Protocol.Equals(Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase)).ToList();
                if (bindings == null || bindings.Count == 0)
                {
                    return;
                }

                foreach (var b in bindings)
                {
                    // Bindings without a certificate hash are skipped. The hash bytes become an
                    // upper-case hex string without dashes so they can be searched as a
                    // thumbprint.
                    if (b.CertificateHash != null)
                    {
                        var hash = BitConverter.ToString(b.CertificateHash).Replace("-", string.Empty);

                        certs = store.Certificates.Find(X509FindType.FindByThumbprint, hash, false);

                        using (X509Store webHostingStore = new X509Store("WebHosting", StoreLocation.LocalMachine))
                        {
                            webHostingStore.Open(OpenFlags.ReadOnly);
                            // The My store is searched first and WebHosting is used only as a
                            // fallback. If a binding's certificate is in neither, the method
                            // throws at once, even if a later binding would have matched.
                            if (certs.Count == 0)
                            {
                                certs = webHostingStore.Certificates.Find(X509FindType.FindByThumbprint, hash, false);
                                if (certs.Count == 0)
                                {
                                    throw new InvalidDataException($"Сертификат IIS с отпечатком [{hash}] не найден в хранилище Личное Локального компьютера и Размещение Веб-служб (Web Hosting).");
                                }
                            }
                            var webCert = certs[0];
                            // The first binding whose certificate falls in the same algorithm
                            // suite as the service certificate ends the check successfully.
                            if (GetAlgorithSuite(cert) == GetAlgorithSuite(webCert))
                            {
                                return;
                            }
                        }
                    }
                }

                // Reached when no HTTPS binding matched, including when every HTTPS binding lacked
                // a certificate hash.
                throw new InvalidDataException($"Алгоритм открытого ключа [{cert.PublicKey.Oid.FriendlyName}] сервисного сертификата не соответствует ни одному из алгоритмов открытого ключа серверных сертификатов IIS.");
            }
        }

        enum AlgorithSuite
        {
            Gost2001,
            Gost2012,
            RSA
        }

        /// <summary>
        /// The three listed OIDs map to the GOST suites named in the cases. Every other key
        /// algorithm falls to RSA, so any two non-GOST certificates compare as equal whatever their
        /// actual algorithm.
        /// </summary>
        private static AlgorithSuite GetAlgorithSuite(X509Certificate2 cert)
        {
            string oidValue = cert.PublicKey.Oid.Value;
            switch (oidValue)
            {
                case "1.2.643.2.2.19":
                    return AlgorithSuite.Gost2001;
                case "1.2.643.7.1.1.1.1":
                    return AlgorithSuite.Gost2012;
                case "1.2.643.7.1.1.1.2":
                    return AlgorithSuite.Gost2012;
                default:
                    return AlgorithSuite.RSA;
            }
        }

        /// <summary>
        /// Unwraps only TypeInitializationException and TargetInvocationException, stopping at the
        /// first other exception. A TargetInvocationException around an AccessViolationException is
        /// therefore fatal, but an AggregateException around OutOfMemoryException is not.
        /// InsufficientMemoryException derives from OutOfMemoryException and is excluded on
        /// purpose. A null input returns false.
        /// </summary>
        public static bool IsFatal(Exception exception)
        {
            // http://msdn.microsoft.com/en-us/library/ms182363.aspx
            Exception ex = exception;
            do
            {
                if (ex is OutOfMemoryException && !(ex is InsufficientMemoryException) ||
                    ex is ThreadAbortException || ex is AccessViolationException ||
                    ex is SEHException || ex is CustomFatalException)
                {
                    return true;
                }

                if (ex is TypeInitializationException || ex is TargetInvocationException)
                {
                    ex = ex.InnerException;
                }
                else
                {
                    break;
                }
            } while (ex != null);
            return false;
        }
    }
}
