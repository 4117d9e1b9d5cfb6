using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

namespace NortaVio.DSS.Common.Cryptography.Native
{
    /// <summary>
    /// Time values of Private Key Usage Period extension
    /// </summary>
    public class PrivateKeyUsagePeriod
    {
        /// <param name="NativePeriod">Time values of Private Key Usage Period extension</param>
        public PrivateKeyUsagePeriod(CERT_PRIVATEKEY_USAGE_PERIOD NativePeriod)
        {
            // Each bound is optional in the extension, so a missing one stays null.
            NotBefore = ConvertToDateTime(NativePeriod.NotBefore);
            NotAfter = ConvertToDateTime(NativePeriod.NotAfter);
        }

        /// <summary>
        /// Extract time values from Private Key Usage Period extension of certificate
        /// </summary>
        /// <param name="base64Cert">X509 Certificate, Base64</param>
        /// <returns>Time values of Private Key Usage Period extension</returns>
        public static PrivateKeyUsagePeriod ExtractFromCertificate(string base64Cert)
        {
            // The input must be the Base64 of DER certificate bytes; a format error from decoding
            // propagates to the caller.
            X509Certificate2 x = new X509Certificate2(Convert.FromBase64String(base64Cert));

            var found = from X509Extension Ext in x.Extensions
                        where (Ext.Oid.Value == "2.5.29.16")
                        select Ext;

            // When the certificate has no such extension the result is null rather than an empty
            // period.
            if (found.Count() != 0)
            {
                var extension = found.First();
                return NativeMethods.DecodePrivateKeyUsagePeriodValidity(extension.RawData, (uint)extension.RawData.Length);
            }

            return null;
        }


        public bool HasNotBefore { get { return (NotBefore != null); } }
        public bool HasNotAfter { get { return (NotAfter != null); } }

        public DateTime? NotBefore { get; private set; }
        public DateTime? NotAfter { get; private set; }

        /// <summary>
        /// A null pointer or a FILETIME of 0 both mean the bound is absent.
        /// </summary>
        private DateTime? ConvertToDateTime(IntPtr ftPtr)
        {
            if (ftPtr == IntPtr.Zero)
            {
                return null;
            }
            else
            {
                Int64 ft = Marshal.ReadInt64(ftPtr);
                if (ft == 0)
                {
                    return null;
                }
                else
                {
                    // FromFileTime converts to local time, so the result depends on the machine's
                    // time zone.
                    return DateTime.FromFileTime(ft);
                }
            }
        }
    }

}
