/*
 * Owns a CNG algorithm provider handle and closes it with BCryptCloseAlgorithmProvider when
 * released. Zero and minus one count as invalid, so the InvalidHandle placeholder is never closed.
 * A release succeeds when the returned NTSTATUS is non-negative.
 */
using System;
using System.Security.Permissions;
using Microsoft.Win32.SafeHandles;
namespace NortaVio.DSS.Common.Cryptography.Native
{
	[SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
	[SecurityPermission(SecurityAction.InheritanceDemand, UnmanagedCode = true)]
	public sealed class SafeBCryptAlgorithmProvider : SafeHandleZeroOrMinusOneIsInvalid
	{
		public static SafeBCryptAlgorithmProvider InvalidHandle => new SafeBCryptAlgorithmProvider(IntPtr.Zero, isOwner: true);

		public SafeBCryptAlgorithmProvider(IntPtr handle, bool isOwner)
			: base(isOwner)
		{
			SetHandle(handle);
		}

		public SafeBCryptAlgorithmProvider()
			: base(ownsHandle: true)
		{
		}

		protected override bool ReleaseHandle()
		{
			int status = NativeMethods.BCryptCloseAlgorithmProvider(handle, 0u);
			SetHandle(IntPtr.Zero);
			return status >= 0;
		}
	}
}
