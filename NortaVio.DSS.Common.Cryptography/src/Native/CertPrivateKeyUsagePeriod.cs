/*
 * Reads the private key usage period from a base64-encoded certificate. It passes the extension's
 * raw bytes to a native decoder and turns the FILETIME pointers that come back into local DateTime
 * values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace NortaVio.DSS.Common.Cryptography.Native
{
    public class CertPrivateKeyUsagePeriod
    {
        public DateTime NotBefore { get; private set; }
        public DateTime NotAfter { get; private set; }
        private CertPrivateKeyUsagePeriod(CERT_PRIVATEKEY_USAGE_PERIOD NativePeriod)
        {
            // A null pointer means that bound is absent, so the property keeps its default
            // DateTime.MinValue.
            if (NativePeriod.NotBefore != IntPtr.Zero)
                NotBefore = DateTime.FromFileTime(System.Runtime.InteropServices.Marshal.ReadInt64(NativePeriod.NotBefore));
            if (NativePeriod.NotAfter != IntPtr.Zero)
                NotAfter = DateTime.FromFileTime(System.Runtime.InteropServices.Marshal.ReadInt64(NativePeriod.NotAfter));
        }
        public static CertPrivateKeyUsagePeriod ExtractFromCertificate(string base64Cert)
        {
            X509Certificate2 cert = new X509Certificate2(Convert.FromBase64String(base64Cert));

            // The OID selects the private key usage period extension.
            IEnumerable<X509Extension> filtered = cert.Extensions.Cast<X509Extension>().Where(Ext => Ext.Oid.Value == "2.5.29.16");
            // A certificate without the extension yields null rather than an object.
            if (filtered.Count() != 0)
            {
                X509Extension Ext = filtered.First();

                // When several extensions match, only the first is decoded.
                return new CertPrivateKeyUsagePeriod(NativeMethods.DecodePrivateKeyUsagePeriodValidity(Ext.RawData, (UInt32)Ext.RawData.Length));
            }
            else
                return null;
        }
    }
}
