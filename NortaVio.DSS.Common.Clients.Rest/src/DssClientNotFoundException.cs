/*
 * Thrown by RestClientBase.EnsureSuccessStatusCodeAsync and RestUtils.EnsureSuccessStatusCodeDebug
 * for a 404 response, with the error text from the body as its message when any was found.
 */
using System;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Clients.Rest
{
    [Serializable]
    public class DssClientNotFoundException : DssClientException
    {
        public DssClientNotFoundException()
        {
        }

        public DssClientNotFoundException(string message)
            : base(message)
        {
        }

        public DssClientNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected DssClientNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
