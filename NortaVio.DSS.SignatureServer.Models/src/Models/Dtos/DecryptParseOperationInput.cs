/*
 * Input for parsing encrypted content: the raw bytes and the EncryptionType that applies to them.
 */
using NortaVio.DSS.Common.Service;
using System;

namespace NortaVio.DSS.SignatureServer.Models.Dtos
{
    public class DecryptParseOperationInput : CreateSignServerOperationInput
    {
        public byte[] Content { get; set; }
        public EncryptionType Type { get; set; }
    }
}
