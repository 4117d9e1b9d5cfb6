/*
 * Marshals a list of X509Extension objects into a native CERT_EXTENSIONS whose rgExtension points
 * to one contiguous array of CERT_EXTENSION entries. It creates a CertExtensionWrapper per
 * extension, writes each marshaled structure into its slot of the array, and keeps the child
 * wrappers so their value buffers live as long as this wrapper. Dispose releases the base
 * resources and then each child.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

using NortaVio.DSS.Common.Utils.Native;

namespace NortaVio.DSS.Common.Cryptography.Native
{
    public sealed class CertExtensionsWrapper : NativeStructureWrapper<CERT_EXTENSIONS>
    {
        public CertExtensionsWrapper(IList<X509Extension> extensions)
        {
            Extensions = extensions;
        }

        public IList<X509Extension> Extensions { get; set; }

        protected override CERT_EXTENSIONS InnerStructure { get; set; }

        private IList<CertExtensionWrapper> CertExtensions { get; set; }

        protected override CERT_EXTENSIONS InitilizeInternal()
        {
            var structure = new CERT_EXTENSIONS();
            structure.cExtension = (uint)this.Extensions.Count;
            // The children are kept because each entry's pbData points into memory owned by a
            // child wrapper.
            this.CertExtensions = new List<CertExtensionWrapper>(this.Extensions.Count);

            // One block holds every entry; for 3 extensions with an entry size S, the block is 3S
            // bytes and entries start at offsets 0, S and 2S.
            var extensionsHandle = Alloc(this.Extensions.Count * System.Runtime.InteropServices.Marshal.SizeOf<CERT_EXTENSION>());
            var extensionPtr = extensionsHandle.DangerousGetHandle();

            foreach (var ext in this.Extensions)
            {
                var wrapper = new CertExtensionWrapper(ext);
                this.CertExtensions.Add(wrapper);
                var structExt = wrapper.MarshalStructure();

                System.Runtime.InteropServices.Marshal.StructureToPtr(structExt, extensionPtr, false);
                // Advances the write pointer by exactly one entry, so entries are packed in list
                // order with no gaps.
                extensionPtr += System.Runtime.InteropServices.Marshal.SizeOf(structExt);
            }

            structure.rgExtension = extensionsHandle.DangerousGetHandle();

            return structure;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // CertExtensions stays null until InitilizeInternal runs, so a wrapper that was never
            // marshaled has no children to dispose.
            if (this.CertExtensions == null)
                return;

            foreach (var ext in this.CertExtensions)
            {
                ext.Dispose();
            }
        }
    }
}
