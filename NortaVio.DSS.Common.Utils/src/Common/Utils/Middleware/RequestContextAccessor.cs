using System;

namespace NortaVio.DSS.Common.Utils.Middleware
{
    /// <summary>
    /// Контекст текущего запроса.
    /// </summary>
    public class RequestContext
    {
        /// <summary>
        /// Идентификатор контекста, передаваемый вызываемым сервисам.
        /// </summary>
        public string Id { get; set; }
    }

    /// <summary>
    /// Доступ к контексту текущего запроса.
    /// </summary>
    public class RequestContextAccessor
    {
        /// <summary>
        /// Func метод для получения контекста текущего запроса.
        /// </summary>
        private readonly Func<RequestContext> getRequestContext;

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="getRequestContext">Func метод для получения контекста текущего запроса.</param>
        public RequestContextAccessor(Func<RequestContext> getRequestContext)
        {
            this.getRequestContext = getRequestContext;
        }

        /// <summary>
        /// Контекст текущего запроса.
        /// </summary>
        public RequestContext Current => getRequestContext.Invoke();
    }
}
