// Stand-in for the myDSS server's registry manager and crypto-provider store (NortaVio.DSS.MyDssServer.Service).
using NortaVio.DSS.Common.Utils.RegistryManagers;
using NortaVio.DSS.PowerShell.MyDssServerInternal.NortaViovidersDb;
using NortaVio.DSS.Stubs.SignatureServer;

namespace NortaVio.DSS.MyDssServer.Service.Managers
{
    /// <summary>Экземпляр сервера myDSS в реестре: строка подключения к его БД.</summary>
    public class ServiceRegistryManager : DatabaseRegistryManager
    {
        public ServiceRegistryManager()
        {
            ApplicationType = DssApplicationType.MyDssServer;
        }
    }
}

namespace NortaVio.DSS.MyDssServer.Service.NortaVioviders
{
    /// <summary>Хранилище криптопровайдеров сервера myDSS.</summary>
    public class MyDssServerNortaViovidersStore : NortaVioviderTablesStore
    {
        public MyDssServerNortaViovidersStore(NortaVioviderDb context) : base(context)
        {
        }
    }
}
