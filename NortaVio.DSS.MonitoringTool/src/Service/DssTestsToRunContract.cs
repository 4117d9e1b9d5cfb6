/*
 * Data contract carrying a DSS name and an array of test names, serialized with the name first.
 */
namespace NortaVio.DSS.MonitoringTool.Service
{
    using System.Runtime.Serialization;

    [DataContract]
    public class DssTestsToRunContract
    {
        [DataMember(Order = 0)]
        public string DssName { get; set; }

        [DataMember(Order = 1)]
        public string[] TestNames { get; set; }
    }
}
