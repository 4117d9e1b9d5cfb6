using System;
using System.Security.Cryptography.X509Certificates;
using NortaVio.DSS.Common.Clients.Rest;

namespace NortaVio.DSS.Identity.Clients
{
    /// <summary>
    /// Параметры подключения к сервису управления пользователями: сертификат оператора для TLS.
    /// </summary>
    public class UserManagementRestClientOptions : RestClientOptions
    {
        public Func<X509Certificate2> OperatorCertificateProvider { get; set; }

        public string OperatorCertificateThumbprint { get; set; }

        public StoreLocation OperatorCertificateStoreLocation { get; set; }
    }
}
