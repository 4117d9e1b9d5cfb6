// Stand-in for the signature server's key storage and signing engine: an RSA test key with a self-signed
// certificate per user (no CSP or HSM here), signing CMS (attached or detached), raw and XMLDSig signatures;
// a PDF or MSOffice document gets a detached CMS signature over it.
using System;
using System.Collections.Generic;
using System.Security.Cryptography.Xml;
using System.Xml;
using NortaVio.DSS.Common.Service;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.X509;

namespace NortaVio.DSS.Stubs.SignServer
{
    internal sealed class TestKey
    {
        public static readonly SignatureType[] SignatureTypes = { SignatureType.CAdES, SignatureType.CMS, SignatureType.GOST3410, SignatureType.XMLDSig, SignatureType.PDF, SignatureType.MSOffice };

        private static readonly SecureRandom Random = new SecureRandom();

        private AsymmetricKeyParameter privateKey;

        public int Id { get; private set; }

        public string User { get; private set; }

        public X509Certificate Certificate { get; private set; }

        public static TestKey Create(int id, string user, string subject)
        {
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(Random, 2048));
            var pair = generator.GenerateKeyPair();
            var name = new X509Name(subject);
            var builder = new X509V3CertificateGenerator();
            builder.SetSerialNumber(new BigInteger(64, Random).Add(BigInteger.One));
            builder.SetIssuerDN(name);
            builder.SetSubjectDN(name);
            builder.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            builder.SetNotAfter(DateTime.UtcNow.AddYears(1));
            builder.SetPublicKey(pair.Public);
            var certificate = builder.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pair.Private, Random));
            return new TestKey { Id = id, User = user, Certificate = certificate, privateKey = pair.Private };
        }

        /// <summary>Signs the document; null for a type this stand-in cannot make.</summary>
        public byte[] Sign(byte[] document, SignatureType type, bool detached)
        {
            switch (type)
            {
                // CAdES gets the same plain CMS as the CMS type, so no signing-certificate
                // attribute is added, while the CAdES standard requires one.
                case SignatureType.CAdES:
                case SignatureType.CMS:
                    var generator = new CmsSignedDataGenerator();
                    generator.AddSigner(privateKey, Certificate, CmsSignedGenerator.DigestSha256);
                    generator.AddCertificates(CollectionUtilities.CreateStore(new List<X509Certificate> { Certificate }));
                    return generator.Generate(new CmsProcessableByteArray(document), !detached).GetEncoded();

                case SignatureType.PDF:
                case SignatureType.MSOffice:
                    return Sign(document, SignatureType.CMS, true);

                // The GOST3410 type yields a raw SHA256withRSA signature from the RSA test key,
                // not a GOST R 34.10 signature.
                case SignatureType.GOST3410:
                    var signer = SignerUtilities.GetSigner("SHA256WITHRSA");
                    signer.Init(true, privateKey);
                    signer.BlockUpdate(document, 0, document.Length);
                    return signer.GenerateSignature();

                case SignatureType.XMLDSig:
                    var xml = new XmlDocument { PreserveWhitespace = true };
                    xml.Load(new System.IO.MemoryStream(document));
                    var signedXml = new SignedXml(xml) { SigningKey = DotNetUtilities.ToRSA((RsaPrivateCrtKeyParameters)privateKey) };
                    var reference = new Reference(string.Empty);
                    reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                    signedXml.AddReference(reference);
                    signedXml.KeyInfo = new KeyInfo();
                    signedXml.KeyInfo.AddClause(new KeyInfoX509Data(Certificate.GetEncoded()));
                    signedXml.ComputeSignature();
                    xml.DocumentElement.AppendChild(xml.ImportNode(signedXml.GetXml(), true));
                    var output = new System.IO.MemoryStream();
                    xml.Save(output);
                    return output.ToArray();

                default:
                    return null;
            }
        }
    }
}
