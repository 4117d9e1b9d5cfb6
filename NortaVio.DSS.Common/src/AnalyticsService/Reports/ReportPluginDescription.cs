/*
 * Data contract describing a report plugin by its type string, its display name and the list of
 * parameters it takes.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.AnalyticsService.Reports
{
    [DataContract]
    public class ReportPluginDescription
    {
        [DataMember]
        public string ReportType { get; set; }

        [DataMember]
        public string ReportName { get; set; }

        [DataMember]
        public List<ReportParameter> Parameters { get; set; }
    }
}
