/*
 * A plain data object pairing a template ID and description with a list of integer processing rule
 * IDs.
 */
using System.Collections.Generic;

namespace NortaVio.DSS.PowerShell.Common.Objects
{
    public class ProcessingTemplate
    {
        public int ID { get; set; }

        public string Description { get; set; }

        public List<int> ProcessingRulesIds { get; set; }
    }
}
