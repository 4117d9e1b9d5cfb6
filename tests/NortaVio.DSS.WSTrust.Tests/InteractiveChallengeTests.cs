/*
 * Tests the internal helper that reads and writes the WS-Trust 1.4 interactive challenge XML,
 * calling its static methods by name through reflection. Helper looks up the type and method and
 * passes on the real exception from inside the call. ReadChild wraps the XML under test in an RSTR
 * element followed by a Next sibling, so each read test can check both the parsed value and where
 * the reader stopped. One test writes an OTP challenge response and reads it back; the other reads
 * a challenge with a title and two text challenges.
 */
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using NortaVio.DSS.Common.WIF.WSTrust;
using NortaVio.DSS.Common.WIF.WSTrust.InteractiveChallenge;
using Xunit;

namespace NortaVio.DSS.WSTrust.Tests
{
    /// <summary>
    /// Mono has no WSTrust13Request/ResponseSerializer, RequestSecurityToken or WSTrustChannelFactory, so the DSS
    /// serializers and 014's channel cannot load here. These tests run the XML part those serializers hand to
    /// WSTrustInteractiveChallengeSerializationHelper (internal, called as the serializers call it).
    /// </summary>
    public class InteractiveChallengeTests
    {
        /// <summary>
        /// The WS-Trust 1.4 namespace, used to find the written elements and to build the challenge
        /// XML.
        /// </summary>
        private const string Wst14 = WST14InteractiveChallengeConstants.WST14Namespace;

        /// <summary>
        /// The helper type is internal, so it is found by its full name in the assembly that holds
        /// WSTrustHelper, and its methods are called as static methods with no instance.
        /// </summary>
        private static object Helper(string method, params object[] args)
        {
            var type = typeof(WSTrustHelper).Assembly.GetType(
                "NortaVio.DSS.Common.WIF.WSTrust.InteractiveChallenge.WSTrustInteractiveChallengeSerializationHelper");
            // The reflection wrapper is removed, so the test sees the exception the helper itself
            // raised.
            try { return type.GetMethod(method).Invoke(null, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        /// <summary>Reads the first child of a wrapper element, as the serializers' element loop does.</summary>
        private static (T value, string next) ReadChild<T>(string method, string childXml)
        {
            // The Next element after the child shows whether the helper read past the child's end
            // tag and stopped at its sibling.
            using (var reader = XmlReader.Create(new StringReader("<RSTR>" + childXml + "<Next/></RSTR>")))
            {
                // Moves the reader onto the first child, where the serializers' loop would hand it
                // to the helper.
                reader.ReadStartElement("RSTR");
                var value = (T)Helper(method, reader);
                return (value, reader.LocalName);
            }
        }

        [Fact]
        public void ChallengeResponseFromOtpRoundTripsAsWsTrust14Xml()
        {
            // Builds a challenge response for one OTP reference ID and value.
            var rstr = WSTrustHelper.CreateChallengeResponse("urn:dss:otp", "123456");
            var xml = new StringWriter();
            // No XML declaration, so the output can be placed inside the RSTR wrapper later; the
            // writer is disposed before the text is read, which flushes it.
            using (var writer = XmlWriter.Create(xml, new XmlWriterSettings { OmitXmlDeclaration = true }))
                Helper("WriteResponseElement", rstr.ChallengeResponse, writer);

            // The root must be InteractiveChallengeResponse with a TextChallengeResponse child in
            // the 1.4 namespace, holding RefId as an attribute and the code as text.
            var text = XElement.Parse(xml.ToString()).Element(XName.Get("TextChallengeResponse", Wst14));
            Assert.Equal("InteractiveChallengeResponse", XElement.Parse(xml.ToString()).Name.LocalName);
            Assert.Equal("urn:dss:otp", (string)text.Attribute("RefId"));
            Assert.Equal("123456", text.Value);

            // Reads the written XML back, so it has to round-trip through the same helper.
            var read = ReadChild<InteractiveChallengeResponseType>("ReadResponseElement", xml.ToString());
            Assert.Equal("urn:dss:otp", read.value.TextChallengeResponse[0].RefId);
            Assert.Equal("123456", read.value.TextChallengeResponse[0].Value);
            // "Next" shows that reading consumed the whole response element.
            Assert.Equal("Next", read.next);
        }

        [Fact]
        public void ChallengeFromIssuerIsReadWithTitleAndTextChallenges()
        {
            // A Title and two TextChallenge elements, each with RefId and Label attributes.
            var read = ReadChild<InteractiveChallengeType>("ReadChallengeElement",
                "<wst14:InteractiveChallenge xmlns:wst14='" + Wst14 + "'><wst14:Title>Подтверждение</wst14:Title>" +
                "<wst14:TextChallenge RefId='urn:a' Label='Код из SMS'/><wst14:TextChallenge RefId='urn:b' Label='PIN'/>" +
                "</wst14:InteractiveChallenge>");

            Assert.Equal("Подтверждение", read.value.Title.Value);
            // Both challenges are read in document order.
            Assert.Equal(new[] { "urn:a", "urn:b" }, System.Array.ConvertAll(read.value.TextChallenge, c => c.RefID));
            Assert.Equal("Код из SMS", read.value.TextChallenge[0].Label);
            Assert.Equal("Next", read.next);
        }
    }
}
