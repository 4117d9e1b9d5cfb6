namespace NortaVio.DSS.Common.Utils.Native {
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    ///     A convenience class which wraps GCHandle. Declare with 'using' to simplify pinning and
    /// unpinning.
    /// </summary>
    public sealed class GCPinnedSafeHandle : IDisposable {
        /// <summary>
        /// This must not be readonly. GCHandle is a struct, and Free on a readonly copy would leave
        /// IsAllocated true here and allow a second Free.
        /// </summary>
        private GCHandle hGC;
        private readonly IntPtr pinnedObjAddr = IntPtr.Zero;

        /// <summary>
        ///     Pins the managed memory object supplied as a parameter.
        /// </summary>
        /// <param name="obj">The managed object to be pinned.</param>
        public GCPinnedSafeHandle(object
            obj) {
            // The object stays pinned until Dispose or the finalizer runs.
            hGC = GCHandle.Alloc(obj, GCHandleType.Pinned);
            // The address is valid only until Dispose, yet Handle keeps returning it afterwards.
            pinnedObjAddr = hGC.AddrOfPinnedObject();
        }

        /// <summary>
        ///     Адрес закреплённого объекта в памяти.
        /// </summary>
        public IntPtr Handle {
            get { return pinnedObjAddr; }
        }

        public void Dispose() {
            DisposeInternal();
            GC.SuppressFinalize(this);
        }

        private void DisposeInternal() {
            if (hGC.IsAllocated) {
                hGC.Free();
            }
        }

        ~GCPinnedSafeHandle() {
            DisposeInternal();
        }
    }
}
