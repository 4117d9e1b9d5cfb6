/*
 * Supplies MVC filters declared as attributes on controllers and actions, and fills their
 * properties from the LightInject container before returning them. ConfigureMvc in
 * MvcServiceHostBuilder puts it in place of the stock attribute filter provider, so attribute
 * filters come through here.
 */
using LightInject;
using NortaVio.DSS.Common.Web.Attributes;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace NortaVio.DSS.Common.Web.Applications
{
	public class DssMvcFilterProvider : FilterAttributeFilterProvider
    {
        private readonly IServiceContainer serviceContainer;

        public DssMvcFilterProvider(IServiceContainer serviceContainer)
        {
            this.serviceContainer = serviceContainer;
            // Registering itself lets anything resolving IFilterProvider from the container
            // receive this same instance.
            serviceContainer.RegisterInstance<IFilterProvider>(this);
        }

        public override IEnumerable<Filter> GetFilters(ControllerContext controllerContext, ActionDescriptor actionDescriptor)
        {
            // ToArray reads the base sequence once, so the instances that get property injection
            // are the same ones returned.
            var filters = base.GetFilters(controllerContext, actionDescriptor).ToArray();
            foreach(var filter in filters)
            {
                if(filter.Instance is DssHandleErrorAttribute)
                {
                    throw new System.InvalidOperationException();
                }
                else
                {
                    serviceContainer.InjectProperties(filter.Instance);
                }
            }

            return filters;
        }
    }
}
