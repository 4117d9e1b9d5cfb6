/*
 * Thrown by RestClientBase.EnsureSuccessStatusCodeAsync for 500, 502 and 503 responses;
 * RestUtils.EnsureSuccessStatusCodeDebug does not use it and raises a plain DssClientException for
 * those statuses.
 */
using System;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Clients.Rest
{
    [Serializable]
    public class DssClientServiceUnavailableBaseException : DssClientException
    {
        public DssClientServiceUnavailableBaseException()
        {
        }

        public DssClientServiceUnavailableBaseException(string message)
            : base(message)
        {
        }

        public DssClientServiceUnavailableBaseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected DssClientServiceUnavailableBaseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
