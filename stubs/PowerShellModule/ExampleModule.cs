// Stand-in for a product's PowerShell module: two cmdlets of the Signing Service on the 016 base classes
// (set and read an instance's database connection string in the registry) and the module's manager factory.
using System.Management.Automation;
using LightInject;
using NortaVio.DSS.Common.Utils.RegistryManagers;
using NortaVio.DSS.PowerShell.Common;
using NortaVio.DSS.PowerShell.Common.CmdLets.Properties;

[assembly: ManagerFactory(typeof(NortaVio.DSS.PowerShell.Example.ExampleManagerFactory))]

namespace NortaVio.DSS.PowerShell.Example
{
    public class ExampleManagerFactory : PSManagerFactoryBase
    {
        protected override void RegisterServices(IServiceContainer container)
        {
            container.Register(f => new DatabaseRegistryManager { ApplicationType = DssApplicationType.SigningService });
            container.Register<DssRegistryManager>(f => f.GetInstance<DatabaseRegistryManager>());
        }

        protected override void RegisterInstanceServices(IServiceContainer container, DssRegistryManager registryManager)
        {
        }
    }

    [Cmdlet("Set", "DssRegistryProperties")]
    public class SetDssRegistryPropertiesCmd : SetRegistryPropertiesBaseCmd
    {
    }

    [Cmdlet("Get", "DssRegistryProperties")]
    public class GetDssRegistryPropertiesCmd : GetRegistryPropertiesBaseCmd
    {
    }
}
