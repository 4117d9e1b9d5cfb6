using System;
using System.Reflection;

namespace NortaVio.DSS.Common.Utils.Middleware
{
    /// <summary>
    /// Доступ к информации о версии API.
    /// </summary>
    public class ApiV2CallDetectAccessor
    {
        /// <summary>
        /// Func метод для получения информации о типе запроса (вызов api v2).
        /// </summary>
        private readonly Func<bool> getRequestContext;

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="getRequestContext">Func метод для получения информации о типе запроса (вызов api v2).</param>
        public ApiV2CallDetectAccessor(Func<bool> getRequestContext)
        {
            // The delegate is invoked on every read of Current, so the value reflects the request
            // in progress at that moment.
            this.getRequestContext = getRequestContext;
        }

        /// <summary>
        /// Информацией о версии API.
        /// </summary>
        public bool Current => getRequestContext.Invoke();

        /// <summary>
        /// Метод вызова информации о версии API, реализующий паттерн "сервис локатор".
        /// </summary>
        /// <returns>Информация о версии API.</returns>
        public static bool GetApiV2CallTypeWrapper()
        {
            // The middleware type lives in the web assembly, which this library does not
            // reference, so it is reached by name through reflection.
            try
            {
                Type serviceLocator = Type.GetType("NortaVio.DSS.SignatureServer.Web.Middleware.ApiV2CallDetectMiddleware,NortaVio.DSS.SignatureServer.Web");
                // "get_IsApiV2Call" is the getter of a public static property named IsApiV2Call on
                // that middleware.
                MethodInfo propertyDescriptor = serviceLocator.GetMethod("get_IsApiV2Call", BindingFlags.Static | BindingFlags.Public);
                return (bool) propertyDescriptor.Invoke(null, null);
            }
            catch (Exception)
            {
                // Any failure, such as the web assembly not being loaded, is reported as "not an
                // API v2 call" rather than thrown.
                return false;
            }
        }
    }
}
