/*
 * Owns a native token handle and releases it through NativeMethods.CloseHandle; handle values of
 * zero or minus one are treated as invalid and are not released.
 */
using Microsoft.Win32.SafeHandles;
using System;

namespace NortaVio.DSS.Common.Security
{
    internal class SafeTokenHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        SafeTokenHandle()
            : base(true)
        {
        }

        internal SafeTokenHandle(IntPtr handle)
            : base(true)
        {
            SetHandle(handle);
        }

        protected override bool ReleaseHandle()
        {
            return NativeMethods.CloseHandle(handle);
        }
    }
}
