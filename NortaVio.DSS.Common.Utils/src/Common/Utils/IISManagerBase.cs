/*
 * Finds one IIS web application by site id and the path "/" plus ApplicationName, reads its
 * application pool name and pool process model once at construction, and later writes a message
 * size limit into that application's web.config. Each operation opens and disposes its own
 * ServerManager, and GetApplication is the shared lookup that throws InstanceManagerException when
 * the site or application is absent.
 */
using System.Linq;
using Microsoft.Web.Administration;
using NortaVio.DSS.Common.Utils.Configuration.Endpoints;

namespace NortaVio.DSS.Common.Utils
{
    /// <summary>
    /// Менеджер веб-приложения экземпляра в IIS: пул приложений, его учётная запись и ограничения запросов.
    /// </summary>
    public class IISManagerBase
    {
        /// <summary>
        /// Создаёт менеджер приложения <paramref name="applicationName"/> сайта <paramref name="siteId"/>.
        /// </summary>
        public IISManagerBase(int siteId, string applicationName)
        {
            SiteId = siteId;
            ApplicationName = applicationName;
            using (var serverManager = new ServerManager())
            {
                // A missing site or application makes the constructor throw, so no manager exists
                // for an unknown application.
                ApplicationPoolName = GetApplication(serverManager).ApplicationPoolName;
                // IdentityType stays null if the pool named by the application is not in
                // ApplicationPools.
                IdentityType = serverManager.ApplicationPools[ApplicationPoolName]?.ProcessModel;
            }
        }

        public int SiteId { get; private set; }

        public string ApplicationName { get; private set; }

        /// <summary>
        /// Имя пула приложений.
        /// </summary>
        public string ApplicationPoolName { get; private set; }

        /// <summary>
        /// Учётная запись пула приложений.
        /// </summary>
        public ApplicationPoolProcessModel IdentityType { get; private set; }

        /// <summary>
        /// Передаёт максимальный размер сообщения в ограничения запросов веб-приложения (web.config).
        /// </summary>
        public void SetEndpointSettings(GlobalBindingConfiguration settings)
        {
            using (var serverManager = new ServerManager())
            {
                // Called only for its check, so a missing application throws before any
                // configuration is touched; the result is discarded.
                GetApplication(serverManager);
                Site site = serverManager.Sites.First(s => s.Id == SiteId);
                var configuration = serverManager.GetWebConfiguration(site.Name, "/" + ApplicationName);
                // IIS reads maxAllowedContentLength as a byte count, so MaxMessageSize is written
                // as a long.
                configuration.GetSection("system.webServer/security/requestFiltering")
                    .GetChildElement("requestLimits")["maxAllowedContentLength"] = (long)settings.MaxMessageSize;
                // Without CommitChanges the edit is lost when the ServerManager is disposed.
                serverManager.CommitChanges();
            }
        }

        private Application GetApplication(ServerManager serverManager)
        {
            Site site = serverManager.Sites.FirstOrDefault(s => s.Id == SiteId);
            // The application key is the path with a leading slash, e.g. "dss" gives "/dss",
            // matching the path passed to GetWebConfiguration.
            Application application = site?.Applications["/" + ApplicationName];
            if (application == null)
            {
                throw new InstanceManagerException(string.Format("Не удалось найти веб-приложение /{0} сайта {1}", ApplicationName, SiteId));
            }

            return application;
        }
    }
}
