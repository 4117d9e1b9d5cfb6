namespace NortaVio.DSS.Common.Utils.Host
{
    using System;
    using System.ServiceModel;
    using global::LightInject;

    /// <summary>
    /// Параметры события "закрыт сервер"
    /// </summary>
    public class ServiceHostBuilderClosedEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceHostBuilderClosedEventArgs"/> class.
        /// </summary>
        /// <param name="serviceContainer">The service container.</param>
        public ServiceHostBuilderClosedEventArgs(IServiceContainer serviceContainer)
        {
            // Rejecting null here means CompositionRoot is never null.
            if (serviceContainer == null)
                throw new ArgumentNullException(nameof(serviceContainer));

            // Stored as passed. The builder passes a clone of its own container.
            this.CompositionRoot = serviceContainer;
        }

        /// <summary>
        /// Доступные для конструктора сервисы. Клон.
        /// </summary>
        public IServiceContainer CompositionRoot { get; }
    }
}
