/*
 * Base for multi-document operations on a DocumentPackage, adding the list of document contents.
 */
using System.Collections.Generic;
using NortaVio.DSS.SignatureServer.Models;

namespace NortaVio.DSS.SignatureServer.Validation
{
    public class ValidatedDocumentsOperationalRequest : ValidatedEndpointRequest<DocumentPackage>
    {
        public IList<DocumentContent> Documents { get; set; }
    }
}
