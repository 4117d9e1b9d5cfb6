/*
 * Runs the XPath transform over an indented document loaded with PreserveWhitespace, then
 * canonicalizes the result with the standard C14N transform. The test checks that the whitespace
 * text nodes between elements survive the XPath step.
 */
using System.IO;
using System.Security.Cryptography.Xml;
using System.Xml;
using NortaVio.DSS.Common.Cryptography.Xml;
using Xunit;

namespace NortaVio.DSS.Common.Cryptography.Tests
{
    public class XmlDsigTransformTests
    {
        [Fact]
        public void XPathTransform_KeepsWhitespaceOfIndentedDocument()
        {
            const string xml = "<a>\n  <b>1</b>\n</a>";
            var doc = new XmlDocument { PreserveWhitespace = true };
            doc.LoadXml(xml);
            var transformElement = doc.CreateElement("Transform", SignedXml.XmlDsigNamespaceUrl);
            // The expression true() selects every node, so the canonical output must equal the
            // input text exactly, newlines and indentation included.
            transformElement.AppendChild(doc.CreateElement("XPath", SignedXml.XmlDsigNamespaceUrl)).InnerText = "true()";

            var transform = new XmlDsigXPathTransformWithNamespaces();
            transform.LoadInnerXml(transformElement.ChildNodes);
            transform.LoadInput(doc);
            var c14n = new XmlDsigC14NTransform();
            c14n.LoadInput(transform.GetOutput());

            using (var reader = new StreamReader((Stream)c14n.GetOutput()))
            {
                Assert.Equal(xml, reader.ReadToEnd());
            }
        }
    }
}
