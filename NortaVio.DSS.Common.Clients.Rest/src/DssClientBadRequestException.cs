/*
 * Thrown by RestClientBase.EnsureSuccessStatusCodeAsync and RestUtils.EnsureSuccessStatusCodeDebug
 * for a 400 response, carrying the error text taken from the body when any could be built.
 */
using System;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Clients.Rest
{
    [Serializable]
    public class DssClientBadRequestException : DssClientException
    {
        public DssClientBadRequestException()
        {
        }

        public DssClientBadRequestException(string message)
            : base(message)
        {
        }

        public DssClientBadRequestException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization constructor, so the exception can be rebuilt from SerializationInfo like
        /// other [Serializable] exceptions.
        /// </summary>
        protected DssClientBadRequestException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
