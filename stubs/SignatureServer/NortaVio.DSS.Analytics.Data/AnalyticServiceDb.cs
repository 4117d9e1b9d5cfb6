// Stand-in for the audit (analytics) service's EF6 database (NortaVio.DSS.Analytics.Data).
namespace NortaVio.DSS.Analytics.Data
{
    /// <summary>БД Сервиса Аудита; криптопровайдеры читает хранилище Сервиса Подписи.</summary>
    public class AnalyticServiceDb : System.Data.Entity.DbContext
    {
        public AnalyticServiceDb(string connectionString) : base(connectionString)
        {
        }
    }
}
