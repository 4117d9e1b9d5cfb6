/*
 * Turns one managed X509Extension into a native CERT_EXTENSION. It copies the OID string and a
 * 1-or-0 criticality flag, and copies the raw encoded value into an unmanaged buffer obtained from
 * the base class Alloc.
 */
using NortaVio.DSS.Common.Utils.Native;
using System.Security.Cryptography.X509Certificates;

namespace NortaVio.DSS.Common.Cryptography.Native
{
    public sealed class CertExtensionWrapper : NativeStructureWrapper<CERT_EXTENSION>
    {
        public CertExtensionWrapper(X509Extension extension)
        {
            this.Extension = extension;
        }

        public X509Extension Extension { get; set; }

        protected override CERT_EXTENSION InnerStructure { get; set; }

        protected override CERT_EXTENSION InitilizeInternal()
        {
            var structure = new CERT_EXTENSION();
            structure.pszObjId = this.Extension.Oid.Value;
            // A critical extension gives 1 and a non-critical one gives 0.
            structure.fCritical = this.Extension.Critical ? 1 : 0;
            structure.Value.cbData = (uint)this.Extension.RawData.Length;

            // The buffer is exactly as long as RawData; a 5-byte value gives cbData 5 and a 5-byte
            // buffer.
            var dataPtr = Alloc(this.Extension.RawData.Length).DangerousGetHandle();
            System.Runtime.InteropServices.Marshal.Copy(this.Extension.RawData, 0, dataPtr, this.Extension.RawData.Length);
            structure.Value.pbData = dataPtr;

            return structure;
        }
    }
}
