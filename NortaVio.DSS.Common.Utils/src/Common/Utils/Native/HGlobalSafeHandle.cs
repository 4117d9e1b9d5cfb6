namespace NortaVio.DSS.Common.Utils.Native {
    using System;
    using System.Runtime.ConstrainedExecution;
    using System.Runtime.InteropServices;
    using System.Security;
    using Microsoft.Win32.SafeHandles;

    /// <summary>
    ///     A class representing a handle on memory allocated on the unmanged heap.
    /// </summary>
    public sealed class HGlobalSafeHandle : SafeHandleZeroOrMinusOneIsInvalid {
        /// <summary>
        /// Creates an instance using the supplied IntPtr.
        /// Releases the supplied pointer upon disposal.
        /// </summary>
        /// <param name="ptr">Pointer to be wrapped.</param>
        public HGlobalSafeHandle(IntPtr ptr) : base(true) {
            // The handle is owned, so disposal or finalization frees it with FreeHGlobal.
            handle = ptr;
        }

        /// <summary>
        /// Creates an instance of this class without initializing a pointer.
        /// </summary>
        public HGlobalSafeHandle() : base(false) {
            // Not owned, so ReleaseHandle is never called for this instance.
            handle = IntPtr.Zero;
        }

        /// <summary>
        /// Creates an instance and allocates a block of the specified size.
        /// </summary>
        /// <param name="size">The number of bytes to be allocated</param>
        public HGlobalSafeHandle(int size)
            : this(Marshal.AllocHGlobal(size)) {
        }

        /// <summary>
        /// Implicitly converts an IntPtr to an instance of this type.
        /// </summary>
        /// <param name="ptr">The IntPtr value to be wrapped</param>
        public static implicit operator HGlobalSafeHandle(IntPtr ptr) {
            // The new wrapper owns the pointer. Converting the same IntPtr twice gives two owners,
            // and each frees it.
            return new HGlobalSafeHandle(ptr);
        }

        /// <summary>
        /// Implicitly converts this instance to an IntPtr.
        /// </summary>
        /// <param name="h">the HGlobalSafeHandle instance being referenced.</param>
        public static implicit operator IntPtr(HGlobalSafeHandle h) {
            // No closed check is made, so the pointer may already be freed. A null h throws
            // NullReferenceException.
            return h.handle;
        }

        /// <summary>
        /// The invalid handle.
        /// </summary>
        public static HGlobalSafeHandle InvalidHandle {
            // A new owning instance is returned on each call. Release is skipped for it because
            // IsInvalid is true.
            get { return new HGlobalSafeHandle(IntPtr.Zero); }
        }

        /// <summary>
        /// Protected method to release the pointer.
        /// </summary>
        protected override bool ReleaseHandle() {
            Marshal.FreeHGlobal(handle);
            return true;
        }

        /// <summary>
        /// Returns whether or not the handle value is invalid.
        /// </summary>
        public override bool IsInvalid {
            // This overrides the base rule so that only zero is invalid. A pointer of -1 would
            // still be passed to FreeHGlobal.
            get { return handle == IntPtr.Zero; }
        }
    }
}
