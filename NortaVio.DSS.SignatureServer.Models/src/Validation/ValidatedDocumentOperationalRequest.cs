/*
 * Base for single-document operations that adds the content bytes. Hash and DisplayDocument are
 * virtual so subclasses can replace them.
 */
using NortaVio.DSS.SignatureServer.Models;

namespace NortaVio.DSS.SignatureServer.Validation
{
    public class ValidatedDocumentOperationalRequest : ValidatedEndpointRequest<Document>
    {
        public byte[] Content { get; set; }

        public virtual byte[] Hash { get; set; }

        public virtual string DisplayDocument { get; set; }
    }
}
