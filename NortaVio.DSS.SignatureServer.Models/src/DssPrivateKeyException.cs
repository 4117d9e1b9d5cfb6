/*
 * Exception for private-key failures that carries a numeric ErrorCode and an ErrorDescription
 * beside the message. Both constructors set these two, and only the second also chains an inner
 * exception. AdditionaData stays zero unless something sets it.
 */
using System;

namespace NortaVio.DSS.SignatureServer
{
    public class DssPrivateKeyException : Exception
    {
        public DssPrivateKeyException(string message, int errorCode, string errorDescription) : base(message)
        {
            ErrorDescription = errorDescription;
            ErrorCode = errorCode;
        }

        public DssPrivateKeyException(string message, int errorCode, string errorDescription, Exception inner) : base(message, inner)
        {
            ErrorDescription = errorDescription;
            ErrorCode = errorCode;
        }

        public string ErrorDescription { get; set; }

        public int ErrorCode { get; set; }

        public int AdditionaData { get; set; }
    }
}
