/*
 * Plain holder of a callback's type, integer version and string-keyed parameters, which start
 * null.
 */
using System.Collections.Generic;

namespace NortaVio.DSS.Common.Service
{
    public class DssCallback
    {
        public string Type { get; set; }

        public int Version { get; set; }

        public Dictionary<string, string> Parameters { get; set; }
    }
}
