/*
 * Hash settings for a document, given as string values keyed by the SignatureParams enum.
 */
using System.Collections.Generic;
using NortaVio.DSS.Common.Service;

namespace NortaVio.DSS.SignatureServer.Models
{
    public class DocumentHash
    {
        public Dictionary<SignatureParams, string> Parameters { get; set; }
    }
}
