/*
 * Pairs an endpoint's display name with its real address; ToString returns only the name, so a
 * list showing these items shows names.
 */
namespace NortaVio.DSS.MonitoringTool.Controller.Controls
{
    public class ServiceEndpointViewItem
    {          
        public string Name { get; set; }

        public string RealAddr { get; set; }     

        public ServiceEndpointViewItem(string name, string realAddr)
        {
            Name = name;
            RealAddr = realAddr;
        }


        public ServiceEndpointViewItem(string name)
        {
            Name = name;
            // With no separate address given, the name also serves as the real address.
            RealAddr = name;
        }

        public override string ToString() => Name;
    }
}
