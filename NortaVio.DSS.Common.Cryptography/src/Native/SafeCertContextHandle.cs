/*
 * Owns a native certificate context and frees it with CertFreeCertificateContext when the handle
 * is released; InvalidHandle wraps zero, which is never freed.
 */
using System;
using Microsoft.Win32.SafeHandles;
namespace NortaVio.DSS.Common.Cryptography.Native
{
	public sealed class SafeCertContextHandle : SafeHandleZeroOrMinusOneIsInvalid
	{
		internal static SafeCertContextHandle InvalidHandle => new SafeCertContextHandle(IntPtr.Zero);

		private SafeCertContextHandle()
			: base(ownsHandle: true)
		{
		}

		internal SafeCertContextHandle(IntPtr handle)
			: base(ownsHandle: true)
		{
			SetHandle(handle);
		}

		protected override bool ReleaseHandle()
		{
			return NativeMethods.CertFreeCertificateContext(handle);
		}
	}
}
