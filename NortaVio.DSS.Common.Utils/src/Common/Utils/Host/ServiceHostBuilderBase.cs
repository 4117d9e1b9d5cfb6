namespace NortaVio.DSS.Common.Utils.Host
{
    using System;
    using System.IdentityModel.Configuration;
    using System.IdentityModel.Selectors;
    using System.IdentityModel.Services;
    using System.IdentityModel.Services.Configuration;
    using System.ServiceModel;
    using System.ServiceModel.Configuration;
    using System.ServiceModel.Description;
    using global::LightInject;

    /// <summary>
    /// Базовый класс для конструктора серверов
    /// </summary>
    public abstract class ServiceHostBuilderBase : IServiceHostBuilder
    {
        /// <summary>
        /// Доступные сервисы.
        /// </summary>
        public IServiceContainer AvaibleServices { get; private set; }

        /// <summary>
        /// Имя приложение для трассировки.
        /// </summary>
        public string ApplicationName { get; private set; }

        /// <summary>
        /// Идентификатор сайта для привязки к ip
        /// </summary>
        public string SiteId { get; private set; }

        /// <summary>
        /// Инициализация коструктора сервера.
        /// </summary>
        public void Initialize(IServiceContainer compositionRoot, string applicationName, string siteId)
        {
            // Only the container is checked. applicationName and siteId may be null and are stored
            // as given.
            if (compositionRoot == null)
                throw new ArgumentNullException(nameof(compositionRoot));

            // A repeated call replaces all three values.
            AvaibleServices = compositionRoot;
            ApplicationName = applicationName;
            SiteId = siteId;
        }

        /// <summary>
        /// Событие - сервер создан. Можно подключить обработчики.
        /// </summary>
        public event EventHandler<ServiceHostBuilderOpenedEventArgs> Opened;

        /// <summary>
        /// Событие - сервер закрыт. Можно отключить обработчики.
        /// </summary>
        public event EventHandler<ServiceHostBuilderClosedEventArgs> Closed;

        /// <summary>
        /// Вызывает событие <see cref="E:Opened"/> - сервер создан. Можно подключить обработчики.
        /// </summary>
        protected virtual void OnOpened()
        {
            // Arguments are evaluated only when there are subscribers, so with no handlers nothing
            // is cast or cloned. With handlers, AvaibleServices must be a concrete
            // ServiceContainer or the cast throws, and handlers receive a clone instead of the
            // builder's container.
            Opened?.Invoke(this, new ServiceHostBuilderOpenedEventArgs(((ServiceContainer)AvaibleServices).Clone()));
        }

        /// <summary>
        /// Вызывает событие <see cref="E:Closed"/> - сервер закрыт. Можно отключить обработчики.
        /// </summary>
        protected virtual void OnClosed()
        {
            // Same rules as Opened: a cast to ServiceContainer and a clone, evaluated only when
            // there are subscribers.
            Closed?.Invoke(this, new ServiceHostBuilderClosedEventArgs(((ServiceContainer)AvaibleServices).Clone()));
        }
    }
}
