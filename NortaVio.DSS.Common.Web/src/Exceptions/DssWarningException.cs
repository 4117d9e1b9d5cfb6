/*
 * Exception type that DssHandleErrorAttribute logs as a warning rather than an error.
 */
using System;

namespace NortaVio.DSS.Common.Web.Exceptions
{
    public class DssWarningException : Exception
    {
        public DssWarningException(string message) : base(message)
        {
        }
    }
}
