// Stand-in for the signature server's registry and configuration managers (NortaVio.DSS.SignatureServer.Managers).
using System;
using System.Collections.Generic;
using System.Linq;
using NortaVio.DSS.Common.Utils.RegistryManagers;
using NortaVio.DSS.Common.Utils.WIF;
using NortaVio.DSS.Stubs.SignatureServer;

namespace NortaVio.DSS.SignatureServer.Managers.Configuration
{
    /// <summary>Экземпляр Сервиса Подписи в реестре: строка подключения к его БД.</summary>
    public class SignServerRegManager : DatabaseRegistryManager
    {
        public SignServerRegManager()
        {
            ApplicationType = DssApplicationType.SigningService;
        }
    }

    /// <summary>Конфигурация Сервиса Подписи из его БД (таблица Configuration).</summary>
    public class SignServerConfigurationManager
    {
        private readonly string connectionString;

        public SignServerConfigurationManager(string connectionString, bool createIfNotExists)
        {
            this.connectionString = connectionString;
        }

        public List<Exception> Errors { get; } = new List<Exception>();

        public string ServiceCertificateThumbprint { get; private set; }

        public List<DssClaimsProviderTrust> TrustedIssuers { get; private set; } = new List<DssClaimsProviderTrust>();

        public bool LoadConfiguration()
        {
            try
            {
                var configuration = StandInDatabase.Open(connectionString)["Configuration"];
                ServiceCertificateThumbprint = (string)configuration?["ServiceCertificateThumbprint"];
                TrustedIssuers = configuration?["TrustedIssuers"]?.ToObject<List<DssClaimsProviderTrust>>() ?? new List<DssClaimsProviderTrust>();
                return true;
            }
            catch (Exception e)
            {
                Errors.Add(e);
                return false;
            }
        }
    }
}

namespace NortaVio.DSS.SignatureServer.Diagnostics
{
    /// <summary>Журналы Сервиса Подписи.</summary>
    public static class SignServerLogManager
    {
        public static System.Diagnostics.TraceSource GetEnrollManagerTraceLog() => new System.Diagnostics.TraceSource("EnrollManager");

        public static System.Diagnostics.TraceSource GetEnrollManagerEventLog() => new System.Diagnostics.TraceSource("EnrollManagerEvents");
    }
}

namespace NortaVio.DSS.SignatureServer.Managers.Cryptography
{
    /// <summary>Менеджер криптопровайдеров Сервиса Подписи.</summary>
    public class SignServerNortaVioviderManager : NortaVio.DSS.Common.Cryptography.Managers.DssNortaVioviderManager
    {
        public SignServerNortaVioviderManager(NortaVio.DSS.Common.Cryptography.Interfaces.IDssNortaVioviderStore store, NortaVio.DSS.Common.Cryptography.Interfaces.INortaVioviderManagerLogger logger)
            : base(store, logger)
        {
        }

        /// <summary>Загружает провайдеры для проверки (последовательно).</summary>
        public bool InitializeNortaVioviders(bool forTest) => InitializeNortaVioviders(initParallel: false);
    }
}

namespace NortaVio.DSS.SignatureServer.Managers.License
{
    /// <summary>
    /// Лицензии Сервиса Подписи: серийные номера из его БД (таблица Licenses, организация - Configuration.CompanyName),
    /// принимаются только проходящие проверку; число пользователей - строки таблицы Users.
    /// </summary>
    public class DSSLicenseManager : IDisposable
    {
        private readonly DatabaseRegistryManager registryManager;

        public DSSLicenseManager(DatabaseRegistryManager registryManager)
        {
            this.registryManager = registryManager;
        }

        public List<NortaVio.DSS.Common.Utils.License.SignatureServer.SignServerLicenseInfo> LicensesInfos { get; } =
            new List<NortaVio.DSS.Common.Utils.License.SignatureServer.SignServerLicenseInfo>();

        public int AssignedUsersNumber { get; private set; }

        public int MaxTotalUsersNumber { get; private set; }

        public void Initialize()
        {
            var database = StandInDatabase.Open(registryManager.ConnectionString);
            var company = (string)database["Configuration"]?["CompanyName"];
            foreach (var serial in StandInDatabase.Table<string>(database, "Licenses"))
            {
                if (NortaVio.DSS.Common.Utils.License.SignatureServer.SignServerLicenseInfo.TryParseAndVerifyLicense(serial, company, out var info))
                {
                    LicensesInfos.Add(info);
                }
            }

            AssignedUsersNumber = StandInDatabase.Table<object>(database, "Users").Count;
            MaxTotalUsersNumber = LicensesInfos.Count == 0 ? 0 : LicensesInfos.Max(l => l.MaxUsersNumber);
        }

        public void Dispose()
        {
        }
    }
}
