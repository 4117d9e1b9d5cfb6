/*
 * Notification that a private key access operation ran, with the request's certificate recorded on
 * both the error path and the result path.
 */
using System;
using System.Security.Claims;
using NortaVio.DSS.SignatureServer.Validation;
using NortaVio.DSS.SignatureServer.Models.Dtos;

namespace NortaVio.DSS.SignatureServer.Notification.V2
{
    public class PrivateKeyAccessOperationExecutedMessage : OperationExecutedMessageBase<byte[], ValidatedPrivateKeyAccessRequest, PrivateKeyAccessOperationInput>
    {
        public PrivateKeyAccessOperationExecutedMessage(ValidatedPrivateKeyAccessRequest validatedRequest, ClaimsIdentity identity, Exception error = null)
            : base(validatedRequest, identity, null, error)
        {
            AddCertificateParameters(validatedRequest.CertificateInfo);
        }

        /// <summary>
        /// The byte array result is handed to the base but never recorded, so only certificate and
        /// operation details end up in the message.
        /// </summary>
        public PrivateKeyAccessOperationExecutedMessage(ValidatedPrivateKeyAccessRequest validatedRequest, byte[] output, ClaimsIdentity identity) 
            : base(validatedRequest, output, identity)
        {
            AddCertificateParameters(validatedRequest.CertificateInfo);
        }
    }
}
