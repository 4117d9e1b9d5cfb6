/*
 * A plain data object for a processing rule: an ID, a format, a list of document formats, and
 * parameter values keyed by SignatureParams.
 */
using System.Collections.Generic;

using NortaVio.DSS.Common.Service;

namespace NortaVio.DSS.PowerShell.Common.Objects
{
    public class ProcessingRule
    {
        public int ID { get; set; }

        public string Format { get; set; }

        public List<string> DocumentsFormats { get; set; }

        public IReadOnlyDictionary<SignatureParams, string> Parameters { get; set; }
    }
}
