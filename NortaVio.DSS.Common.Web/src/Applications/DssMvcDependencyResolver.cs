using LightInject;
using System;
using System.Collections.Generic;
using System.Web.Mvc;

namespace NortaVio.DSS.Common.Web.Applications
{
    /// <summary>
    /// Разрешает зависимости MVC и создает страницы представлений через контейнер LightInject.
    /// </summary>
    public class DssMvcDependencyResolver : IDependencyResolver, IViewPageActivator
    {
        private readonly IServiceContainer serviceContainer;

        public DssMvcDependencyResolver(IServiceContainer serviceContainer)
        {
            this.serviceContainer = serviceContainer;
        }

        /// <summary>
        /// Returns null for an unregistered type, so MVC falls back to its own default.
        /// </summary>
        public object GetService(Type serviceType)
        {
            return this.serviceContainer.TryGetInstance(serviceType);
        }

        public IEnumerable<object> GetServices(Type serviceType)
        {
            return this.serviceContainer.GetAllInstances(serviceType);
        }

        /// <summary>
        /// An unregistered page type is created directly and gets its properties from the container.
        /// </summary>
        public object Create(ControllerContext controllerContext, Type type)
        {
            return this.serviceContainer.TryGetInstance(type)
                ?? this.serviceContainer.InjectProperties(Activator.CreateInstance(type));
        }
    }
}
