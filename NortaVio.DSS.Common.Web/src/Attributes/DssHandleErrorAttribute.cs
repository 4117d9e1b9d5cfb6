/*
 * Error filter that logs an action exception before the standard HandleErrorAttribute processing
 * runs. LoggerFactory is filled by property injection; when it is null nothing is logged, but base
 * handling still happens.
 */
using NortaVio.DSS.Common.Utils.Logging;
using NortaVio.DSS.Common.Web.Exceptions;
using System;
using System.Web.Mvc;

namespace NortaVio.DSS.Common.Web.Attributes
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    public class DssHandleErrorAttribute : HandleErrorAttribute
    {
        public ILoggerFactory LoggerFactory
        {
            get;
            set;
        }

        public override void OnException(ExceptionContext filterContext)
        {
            // A new logger is created for each handled exception and named after this type.
            var logger = this.LoggerFactory?.CreateLogger(nameof(DssHandleErrorAttribute));
            if(logger!=null)
            {
                // DssWarningException is logged at warning level; any other exception type is
                // logged at error level.
                if(filterContext.Exception is DssWarningException)
                {
                    logger.WriteWarning(filterContext.Exception.Message, filterContext.Exception);
                }
                else
                {
                    logger.WriteError(filterContext.Exception.Message, filterContext.Exception);
                }
            }

            base.OnException(filterContext);
        }
    }
}
