using System.Web;

namespace NortaVio.DSS.Common.Web.Applications
{
    /// <summary>
    /// Веб-приложение DSS: при старте запускает построитель конфигурации MVC приложения.
    /// </summary>
    public abstract class DssWebApplication : HttpApplication
    {
        /// <summary>
        /// Создает построитель конфигурации приложения.
        /// </summary>
        protected abstract IMvcServiceHostBuilder CreateServiceHostBuilder();

        /// <summary>
        /// Вызывается ASP.NET при запуске приложения.
        /// </summary>
        protected virtual void Application_Start()
        {
            this.CreateServiceHostBuilder().Start();
        }
    }
}
