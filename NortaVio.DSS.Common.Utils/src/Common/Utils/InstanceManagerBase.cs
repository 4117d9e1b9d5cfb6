using System;
using System.Linq;
using Microsoft.Web.Administration;
using NortaVio.DSS.Common.Utils.RegistryManagers;

namespace NortaVio.DSS.Common.Utils
{
    /// <summary>
    /// Базовый менеджер экземпляра веб-приложения DSS (сайт IIS и приложение): регистрирует экземпляр в реестре
    /// под ключом "&lt;идентификатор сайта&gt;/&lt;приложение&gt;" типа <see cref="ApplicationType"/>.
    /// Наследники добавляют работу со своими компонентами (база данных и т.п.).
    /// </summary>
    public class InstanceManagerBase
    {
        /// <summary>
        /// Менеджер существующего экземпляра.
        /// </summary>
        protected InstanceManagerBase(int siteID, string appName)
        {
            SiteId = siteID;
            ApplicationName = appName;
        }

        /// <summary>
        /// Менеджер нового экземпляра: идентификатор сайта находится по имени в конфигурации IIS.
        /// </summary>
        protected InstanceManagerBase(string siteName, string appName, string displayName)
        {
            SiteName = siteName;
            ApplicationName = appName;
            DisplayName = displayName;
            using (var serverManager = new ServerManager())
            {
                Site site = serverManager.Sites.FirstOrDefault(s => string.Equals(s.Name, siteName, StringComparison.OrdinalIgnoreCase));
                if (site == null)
                {
                    throw new InstanceManagerException(string.Format("Не удалось найти веб-сайт {0}", siteName));
                }

                SiteId = (int)site.Id;
            }
        }

        public int SiteId { get; private set; }

        public string SiteName { get; private set; }

        public string ApplicationName { get; private set; }

        public string DisplayName { get; private set; }

        /// <summary>
        /// Устанавливаемый продукт, к которому относится экземпляр.
        /// </summary>
        public virtual MsiManager.ProductType ProductType
        {
            get { throw new InstanceManagerException("Не задан тип продукта."); }
        }

        /// <summary>
        /// Ошибка удаления связанных компонентов, не прервавшая операцию (выводится предупреждением).
        /// </summary>
        public string IntegratedRemoveError { get; protected set; }

        /// <summary>
        /// Тип приложения, под которым экземпляр хранится в реестре.
        /// </summary>
        protected virtual DssApplicationType ApplicationType
        {
            get { return DssApplicationType.NOT_DEFINED; }
        }

        /// <summary>
        /// Идентификатор экземпляра в реестре.
        /// </summary>
        protected string InstanceUniqueId
        {
            get { return SiteId + "/" + ApplicationName; }
        }

        /// <summary>
        /// Создаёт экземпляр (регистрирует его в реестре и делает экземпляром по умолчанию).
        /// </summary>
        public virtual void AddInstance()
        {
            PlainRegistryManager.AddInstance(InstanceUniqueId, DisplayName, ApplicationType);
        }

        /// <summary>
        /// Обновляет компоненты экземпляра; регистрация в реестре при этом не меняется.
        /// </summary>
        public virtual void UpdateInstance()
        {
        }

        /// <summary>
        /// Удаляет регистрацию экземпляра из реестра.
        /// </summary>
        public virtual void RemoveInstance()
        {
            DssRegistryManager.RemoveInstance(InstanceUniqueId, ApplicationType);
        }
    }

    /// <summary>
    /// Ошибка управления экземпляром.
    /// </summary>
    public class InstanceManagerException : Exception
    {
        public InstanceManagerException(string message) : base(message)
        {
        }

        public InstanceManagerException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
