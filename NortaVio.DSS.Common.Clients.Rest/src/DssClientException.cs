/*
 * Base of every exception the REST client raises for a failed response; catching it covers the
 * not-found, bad-request and service-unavailable types, and it is thrown itself for any other
 * failure status.
 */
using System;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Clients.Rest
{
    [Serializable]
    public class DssClientException : Exception
    {
        public DssClientException()
        {
        }

        public DssClientException(string message)
            : base(message)
        {
        }

        public DssClientException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected DssClientException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
