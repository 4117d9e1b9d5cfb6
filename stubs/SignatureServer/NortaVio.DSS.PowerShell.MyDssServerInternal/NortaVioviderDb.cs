// Stand-in for the myDSS server's EF6 crypto-provider database (NortaVio.DSS.PowerShell.MyDssServerInternal).
namespace NortaVio.DSS.PowerShell.MyDssServerInternal.NortaViovidersDb
{
    /// <summary>БД криптопровайдеров сервера myDSS.</summary>
    public class NortaVioviderDb : System.Data.Entity.DbContext
    {
        public NortaVioviderDb(string connectionString) : base(connectionString)
        {
        }
    }
}
