/*
 * Pins one object in memory for as long as an instance lives and exposes its address; Dispose, or
 * failing that the finalizer, releases the pin.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace NortaVio.DSS.VerificationService.Service.Cryptography
{
    /// <summary>
    /// Закрепляет и освобождает указанный объект при создании и уничтожении экземпляра. 
    /// </summary>
    internal sealed class GCPinnedSafeHandle : IDisposable
    {
        /// <summary>
        /// This is a mutable field, not readonly, so Free clears the stored handle itself and a
        /// second release sees IsAllocated as false.
        /// </summary>
        private GCHandle hGC;

        private IntPtr pinnedObjAddr = IntPtr.Zero;

        internal GCPinnedSafeHandle(Object obj)
        {
            // Pinned allocation throws for objects that are not blittable, such as arrays of
            // references.
            this.hGC = GCHandle.Alloc(obj, GCHandleType.Pinned);
            this.pinnedObjAddr = this.hGC.AddrOfPinnedObject();
        }

        internal IntPtr Handle
        {
            get { return this.pinnedObjAddr; }
        }

        public void Dispose()
        {
            DisposeInternal();
            GC.SuppressFinalize(this);
        }

        private void DisposeInternal()
        {
            if (this.hGC.IsAllocated)
            {
                this.hGC.Free();
            }
        }

        ~GCPinnedSafeHandle()
        {
            DisposeInternal();
        }
    }
}
