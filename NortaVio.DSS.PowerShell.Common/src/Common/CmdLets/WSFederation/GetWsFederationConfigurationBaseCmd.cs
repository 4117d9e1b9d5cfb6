namespace NortaVio.DSS.PowerShell.Common.CmdLets.WSFederation
{
    using System.Management.Automation;
    using NortaVio.DSS.Common.Utils.Configuration;
    using NortaVio.DSS.Common.Utils.RegistryManagers;

    /// <summary>
    /// Командлет для чтения конфигурации WS-Federation и передачи её в конвейер
    /// </summary>
    public class GetWsFederationConfigurationBaseCmd : WsFederationConfigurationBaseCmd
    {
        /// <summary>
        /// cfgMgr must implement IWsFederationConfigurationProvider, otherwise the as cast yields
        /// null. The whole configuration is written as one pipeline object.
        /// </summary>
        protected override void ProcessRecordOverride()
        {            
            this.WriteObject(
                (this.cfgMgr as IWsFederationConfigurationProvider).FederationConfiguration);
        }
    }
}
