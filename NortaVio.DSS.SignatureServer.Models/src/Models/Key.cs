/*
 * Key record holding a container name, the Seed, IV, PublicKeyBlob and BLOB byte arrays, a public
 * key identifier and an optional validity window. It names its owning Group both as GroupID and as
 * a navigation property, and carries HasPin and FailedAttempts as a flag and a counter.
 */
using System;
using NortaVio.DSS.Common.Cryptography.Entities;

namespace NortaVio.DSS.SignatureServer.Models
{
    public class Key
    {
        public int ID { get; set; }

        public string ContainerName { get; set; }

        public byte[] Seed { get; set; }

        public byte[] IV { get; set; }

        public byte[] PublicKeyBlob { get; set; }

        public byte[] BLOB { get; set; }
        public string PublicKeyIdentifier { get; set; }

        public Guid GroupID { get; set; }

        public virtual Group Group { get; set; }

        public DateTime? NotAfter { get; set; }

        public DateTime? NotBefore { get; set; }

        /// <summary>
        /// true for showing dialog with enter pin code
        /// </summary>
        public bool HasPin { get; set; }

        public string Header { get; set; }

        public int FailedAttempts { get; set; }
    }
}
