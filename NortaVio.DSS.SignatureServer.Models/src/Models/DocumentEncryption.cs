/*
 * Encryption settings made of a required encryption type, free-form string parameters and a list
 * of certificates as raw byte arrays.
 */
using System.Collections.Generic;
using NortaVio.DSS.Common.Service;

namespace NortaVio.DSS.SignatureServer.Models
{
    public class DocumentEncryption
    {
        public EncryptionType Type { get; set; }

        public Dictionary<string, string> Parameters { get; set; }

        public List<byte[]> Certificates { get; set; }
    }
}
