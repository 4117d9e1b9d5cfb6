/*
 * Checks that the managed wrappers lay out CryptoAPI structures correctly in unmanaged memory, by
 * marshalling them and reading the pointers back with Marshal.PtrToStructure and a byte-reading
 * helper. The first test covers a certificate request info with its subject, public key and
 * attributes, plus a separate extensions array. The second covers the single-block attribute
 * layout built by PkcsUtils, and the third round-trips a certificate id through its native form.
 * Every pointer is read inside the using block of the wrapper or block that produced it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using NortaVio.DSS.Common.Cryptography.Native;
using Xunit;

namespace NortaVio.DSS.Common.Cryptography.Tests
{
    public class NativeStructureWrapperTests
    {
        /// <summary>
        /// Turns a blob's pointer and length back into a managed array, so marshalled data can be
        /// compared with the expected bytes.
        /// </summary>
        private static byte[] Read(IntPtr pb, uint cb) => NativeMethods.PtrToArray(pb, cb);

        [Fact]
        public void CertRequestInfoWrapper_MarshalsSubjectKeyAndAttributesForCryptEncodeObject()
        {
            var subject = new X500DistinguishedName("CN=Test");
            // The parameters and key bytes are small distinct arrays, so each marshalled blob can
            // be told apart and compared byte for byte.
            var key = new PublicKey(new Oid("1.2.840.113549.1.1.1"), new AsnEncodedData(new byte[] { 5, 0 }), new AsnEncodedData(new byte[] { 1, 2, 3 }));
            var extension = new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature, true);
            var attributes = new List<CryptAttributeWrapper>
            {
                new CryptAttributeWrapper("1.3.6.1.4.1.311.13.2.1", new List<CryptoApiBlobWrapper> { new CryptoApiBlobWrapper(new byte[] { 7 }), new CryptoApiBlobWrapper(new byte[] { 8, 9 }) })
            };

            // The extensions wrapper is not passed to the request info wrapper; it is marshalled
            // on its own, and only its array is checked below.
            using (var extensions = new CertExtensionsWrapper(new List<X509Extension> { extension }))
            using (var wrapper = new CertRequestInfoWrapper(0, subject, key, attributes))
            {
                var info = wrapper.MarshalStructure();
                Assert.Equal(subject.RawData, Read(info.Subject.pbData, info.Subject.cbData));
                Assert.Equal("1.2.840.113549.1.1.1", info.SubjectPublicKeyInfo.Algorithm.pszObjId);
                Assert.Equal(new byte[] { 5, 0 }, Read(info.SubjectPublicKeyInfo.Algorithm.Parameters.pbData, info.SubjectPublicKeyInfo.Algorithm.Parameters.cbData));
                Assert.Equal(new byte[] { 1, 2, 3 }, Read(info.SubjectPublicKeyInfo.PublicKey.pbData, info.SubjectPublicKeyInfo.PublicKey.cbData));

                // One attribute was given, so cAttribute is 1 and rgAttribute points at that
                // single CRYPT_ATTRIBUTE.
                Assert.Equal(1u, info.cAttribute);
                var attribute = Marshal.PtrToStructure<CRYPT_ATTRIBUTE>(info.rgAttribute);
                Assert.Equal("1.3.6.1.4.1.311.13.2.1", attribute.pszObjId);
                Assert.Equal(2u, attribute.cValue);
                // Here the value blobs sit in a plain contiguous array, so the second one is one
                // unaligned CRYPTOAPI_BLOB size past rgValue; with the values {7} and {8, 9}, it
                // must read back as 8, 9.
                var second = Marshal.PtrToStructure<CRYPTOAPI_BLOB>(attribute.rgValue + Marshal.SizeOf<CRYPTOAPI_BLOB>());
                Assert.Equal(new byte[] { 8, 9 }, Read(second.pbData, second.cbData));

                var ext = extensions.MarshalStructure();
                var certExtension = Marshal.PtrToStructure<CERT_EXTENSION>(ext.rgExtension);
                Assert.Equal(1u, ext.cExtension);
                Assert.Equal("2.5.29.15", certExtension.pszObjId);
                Assert.Equal(1, certExtension.fCritical);
                Assert.Equal(extension.RawData, Read(certExtension.Value.pbData, certExtension.Value.cbData));
            }
        }

        [Fact]
        public void PkcsUtils_CreateCryptAttributes_LaysOutAttributesInOneBlock()
        {
            // One attribute has one value and the other has two, so the test can check both the
            // stride between attributes and the stride between values inside the block.
            var attributes = new CryptographicAttributeObjectCollection();
            var signingTime = new CryptographicAttributeObject(new Oid("1.2.840.113549.1.9.5"));
            signingTime.Values.Add(new AsnEncodedData(new byte[] { 0x17, 1, 0x30 }));
            attributes.Add(signingTime);
            var twoValues = new CryptographicAttributeObject(new Oid("1.2.3.4"));
            twoValues.Values.Add(new AsnEncodedData(new byte[] { 4, 1, 7 }));
            twoValues.Values.Add(new AsnEncodedData(new byte[] { 4, 2, 8, 9 }));
            attributes.Add(twoValues);

            // The block comes back through the out parameter, and the using statement releases it
            // after the reads.
            Pkcs.PkcsUtils.CreateCryptAttributes(attributes, out var block);
            using (block)
            {
                // Attributes in the block are spaced by the aligned size of I_CRYPT_ATTRIBUTE, not
                // its raw size, so the second attribute is read at the block start plus that
                // stride.
                var stride = (int)Pkcs.PkcsUtils.AlignedLength((uint)Marshal.SizeOf<I_CRYPT_ATTRIBUTE>());
                var first = Marshal.PtrToStructure<CRYPT_ATTRIBUTE>(block.DangerousGetHandle());
                var second = Marshal.PtrToStructure<CRYPT_ATTRIBUTE>(block.DangerousGetHandle() + stride);
                Assert.Equal("1.2.840.113549.1.9.5", first.pszObjId);
                Assert.Equal(1u, first.cValue);
                Assert.Equal("1.2.3.4", second.pszObjId);
                Assert.Equal(2u, second.cValue);
                // Values are also spaced by their aligned size: one aligned CRYPTOAPI_BLOB step
                // from rgValue reaches the second value of the second attribute, 4, 2, 8, 9.
                var value = Marshal.PtrToStructure<CRYPTOAPI_BLOB>(second.rgValue + (int)Pkcs.PkcsUtils.AlignedLength((uint)Marshal.SizeOf<CRYPTOAPI_BLOB>()));
                Assert.Equal(new byte[] { 4, 2, 8, 9 }, Read(value.pbData, value.cbData));
            }
        }

        [Fact]
        public void CertIdWrapper_RoundTripsIssuerAndSerialNumber()
        {
            // The first array is the issuer and the second the serial number, as the round-trip
            // assertions confirm.
            using (var wrapper = new CertIdWrapper(new CertIssuerSeialNumberWrapper(new byte[] { 1, 2 }, new byte[] { 3 })))
            {
                var certId = wrapper.MarshalStructure();
                Assert.Equal((uint)NativeConstants.CertId.CERT_ID_ISSUER_SERIAL_NUMBER, certId.dwIdChoice);

                // Building a wrapper from the native CERT_ID reads the issuer and serial number
                // back into managed arrays.
                using (var copy = new CertIdWrapper(certId))
                {
                    Assert.Equal(new byte[] { 1, 2 }, copy.IssuerSerialNumber.Issuer);
                    Assert.Equal(new byte[] { 3 }, copy.IssuerSerialNumber.SerialNumber);
                }
            }
            // A dwIdChoice other than issuer-and-serial-number, 2 here, makes the constructor
            // throw InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => new CertIdWrapper(new CERT_ID { dwIdChoice = 2 }));
        }
    }
}
