/*
 * Owns a CNG hash object handle and destroys it with BCryptDestroyHash when released, where a
 * non-negative NTSTATUS counts as success. InvalidHandle wraps zero, which the base class treats
 * as invalid and never releases.
 */
using System;
using System.Security.Permissions;
using Microsoft.Win32.SafeHandles;
namespace NortaVio.DSS.Common.Cryptography.Native
{
	[SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
	[SecurityPermission(SecurityAction.InheritanceDemand, UnmanagedCode = true)]
	public sealed class SafeBCryptHashObject : SafeHandleZeroOrMinusOneIsInvalid
	{
		public static SafeBCryptHashObject InvalidHandle => new SafeBCryptHashObject(IntPtr.Zero, isOwner: true);

		public SafeBCryptHashObject(IntPtr handle, bool isOwner)
			: base(isOwner)
		{
			SetHandle(handle);
		}

		public SafeBCryptHashObject()
			: base(ownsHandle: true)
		{
		}

		protected override bool ReleaseHandle()
		{
			int status = NativeMethods.BCryptDestroyHash(handle);
			SetHandle(IntPtr.Zero);
			return status >= 0;
		}
	}
}
