namespace NortaVio.DSS.Common.Utils.Host
{
    using System;
    using global::LightInject;

    /// <summary>
    /// Конструктор сервера: контейнер сервисов и события открытия/закрытия сервера.
    /// </summary>
    public interface IServiceHostBuilder
    {
        IServiceContainer AvaibleServices { get; }

        string ApplicationName { get; }

        string SiteId { get; }

        event EventHandler<ServiceHostBuilderOpenedEventArgs> Opened;

        event EventHandler<ServiceHostBuilderClosedEventArgs> Closed;
    }

    /// <summary>
    /// Параметры события "сервер создан"
    /// </summary>
    public class ServiceHostBuilderOpenedEventArgs
    {
        public ServiceHostBuilderOpenedEventArgs(IServiceContainer serviceContainer)
        {
            if (serviceContainer == null)
                throw new ArgumentNullException(nameof(serviceContainer));

            this.CompositionRoot = serviceContainer;
        }

        /// <summary>
        /// Доступные для конструктора сервисы.
        /// </summary>
        public IServiceContainer CompositionRoot { get; }
    }
}
