/*
 * Provides an XPath signature transform that resolves the namespace prefixes in scope on the XPath
 * element. LoadInnerXml must run first; it stores the expression and builds a namespace manager.
 * LoadInput then canonicalizes the input into a private XmlDocument. GetOutput evaluates the
 * expression against every node and attribute of that document and returns the matches, plus all
 * namespace nodes, in a list-backed CanonicalXmlNodeList. The three calls share the expression,
 * namespace manager and document fields, so GetOutput needs LoadInput to have run before it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.XPath;

namespace NortaVio.DSS.Common.Cryptography.Xml
{
    /// <summary>
    /// Minimal XmlNodeList backed by a List, keeping nodes in the order they were added. It is used
    /// as the transform's output.
    /// </summary>
    internal sealed class CanonicalXmlNodeList : XmlNodeList
    {
        private List<XmlNode> m_list = new List<XmlNode>();
        public CanonicalXmlNodeList ()
        {
        }
		public override int Count
		{
			get { return m_list.Count; }
		}

		public void Add (XmlNode node)
        {
            m_list.Add(node);
        }

        public override IEnumerator GetEnumerator ()
        {
            return m_list.GetEnumerator ();
        }

        public override XmlNode Item (int index)
        {
            return m_list[index];
        }
    }

    [System.Security.Permissions.HostProtection (System.Security.Permissions.SecurityAction.LinkDemand, MayLeakOnAbort = true)]
    public class XmlDsigXPathTransformWithNamespaces : XmlDsigXPathTransform
    {
        XmlNamespaceManager nsm;
        string xpathexpr;
        XmlDocument document;

        public XmlDsigXPathTransformWithNamespaces ()
        {
            this.Algorithm = SignedXml.XmlDsigXPathTransformUrl;
        }

        public override void LoadInnerXml (XmlNodeList nodeList)
        {
            if (nodeList == null)
                throw new CryptographicException("Unknown transform has been encountered.");

            foreach (XmlNode node in nodeList)
            {
                string _prefix = null;
                string _nsuri = null;
                XmlElement e = node as XmlElement;
                if (e != null && e.LocalName == "XPath")
                {
                    // Only the first element named XPath is used, since the loop breaks after it.
                    // Its trimmed inner XML becomes the expression.
                    xpathexpr = e.InnerXml.Trim();

                    // The name table comes from a reader over the element, so the namespace
                    // manager shares that element's name atoms.
                    XmlNameTable nt = new XmlNodeReader(e).NameTable;
                    nsm = new XmlNamespaceManager(nt);

                    foreach (XmlAttribute attrib in e.Attributes)
                    {
                        // Attributes with the xmlns prefix, such as xmlns:ds, register their local
                        // name as the prefix and their value as the URI. A default xmlns attribute
                        // has no prefix, so it is skipped.
                        if (attrib.Prefix == "xmlns")
                        {
                            _prefix = attrib.LocalName;
                            _nsuri = attrib.Value;
                            if (_prefix == null)
                            {
                                _prefix = e.Prefix;
                                _nsuri = e.NamespaceURI;
                            }

                            nsm.AddNamespace(_prefix, _nsuri);
                        }
                    }

                    var ns = e.CreateNavigator().GetNamespacesInScope(XmlNamespaceScope.All);
                    if (ns == null)
                    {
                        break;
                    }

                    foreach (var prefix in ns.Keys)
                    {
                        // Namespaces inherited from ancestors are added as well. The empty default
                        // prefix, the reserved xml and xmlns prefixes, and any prefix already
                        // declared on the element are skipped, so declarations on the element
                        // itself take precedence.
                        if (!string.IsNullOrEmpty(prefix) && !prefix.Equals("xmlns") && !prefix.Equals("xml") && !nsm.HasNamespace(prefix))
                        {
                            nsm.AddNamespace(prefix, ns[prefix]);
                        }
                    }

                    break;
                }
            }
            // With no XPath child there is no expression, and this is rejected with the same
            // exception as a null node list.
            if (xpathexpr == null)
                throw new CryptographicException("Unknown transform has been encountered.");
        }

        public override void LoadInput (Object obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");
            // Canonicalization that includes comments normalizes the input into a stream. The
            // stream is reloaded with whitespace preserved, so the text nodes keep their canonical
            // form.
            XmlDsigC14NTransform transform = new XmlDsigC14NTransform(true);
            transform.LoadInput(obj);
            Stream s = transform.GetOutput(typeof(Stream)) as Stream;
            XmlDocument doc = new XmlDocument();
            doc.PreserveWhitespace = true;
            doc.Load(s);
            document = doc;
        }
		
        public override Object GetOutput ()
        {
            CanonicalXmlNodeList resultNodeList = new CanonicalXmlNodeList();

            // With an empty expression no evaluation takes place, and an empty list is returned.
            if (!string.IsNullOrEmpty(xpathexpr))
            {
                XPathNavigator navigator = document.CreateNavigator();
                // "//." selects every node except attributes and namespace nodes, and "//@*" adds
                // the attributes. Each node in turn becomes the context node for the expression.
                XPathNodeIterator iterator = navigator.Select(@"//. | //@*");
                // Wrapping the expression in boolean() converts any result, whether a node-set,
                // number or string, to true or false, so Evaluate returns a bool for the cast
                // below.
                XPathExpression expression = navigator.Compile(@"boolean(" + xpathexpr + @")");
                expression.SetContext(nsm);
                while (iterator.MoveNext())
                {
                    XmlNode node = ((IHasXmlNode)iterator.Current).GetNode();
                    if ((bool)iterator.Current.Evaluate(expression))
                    {
                        resultNodeList.Add(node);
                    }
                }

                // Every namespace node is added after filtering, whether or not the expression
                // matched it.
                iterator = navigator.Select("//namespace::*");
                while (iterator.MoveNext())
                {
                    XmlNode node = ((IHasXmlNode)iterator.Current).GetNode();
                    resultNodeList.Add(node);
                }
            }

            return resultNodeList;
        }
    }
}
