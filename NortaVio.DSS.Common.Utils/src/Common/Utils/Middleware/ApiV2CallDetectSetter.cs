using System;
using System.Reflection;

namespace NortaVio.DSS.Common.Utils.Middleware
{
    /// <summary>
    /// Сеттер для информации о типе запроса (вызов api v2).
    /// </summary>
    public class ApiV2CallDetectSetter
    {
        /// <summary>
        /// Action методом для записи информации о типе запроса (вызов api v2).
        /// </summary>
        private readonly Action<bool> setRequestContext;

        /// <summary>
        /// .ctor.
        /// </summary>
        /// <param name="getRequestContext">Action метод для записи информации о типе запроса (вызов api v2).</param>
        public ApiV2CallDetectSetter(Action<bool> getRequestContext)
        {
            // The delegate is invoked on every call to SetApiV2CallType.
            this.setRequestContext = getRequestContext;
        }

        /// <summary>
        /// Метод записи информации о типе запроса (вызов api v2).
        /// </summary>
        public void SetApiV2CallType(bool value) => setRequestContext.Invoke(value);

        /// <summary>
        /// Метод записи информации о типе запроса (вызов api v2), реализующий паттерн "сервис локатор".
        /// </summary>
        public static void SetApiV2CallTypeWrapper(bool value)
        {
            // Unlike the matching accessor, nothing here is caught: a missing type or method
            // surfaces as an exception to the caller.
            Type serviceLocator = Type.GetType("NortaVio.DSS.SignatureServer.Web.Middleware.ApiV2CallDetectMiddleware,NortaVio.DSS.SignatureServer.Web");
            MethodInfo propertyDescriptor = serviceLocator.GetMethod("SetApiCallType", BindingFlags.Static | BindingFlags.Public);
            propertyDescriptor.Invoke(null, new object[] {value});
        }
    }
}
