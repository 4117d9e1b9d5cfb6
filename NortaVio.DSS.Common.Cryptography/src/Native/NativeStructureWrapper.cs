/*
 * Base for wrappers that build their native structure once and return that same structure from
 * every MarshalStructure call. Subclasses build it in InitilizeInternal and get unmanaged memory
 * through Alloc, which records each handle so that Dispose releases all of them. Calling
 * MarshalStructure after disposal throws ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using NortaVio.DSS.Common.Utils.Native;
namespace NortaVio.DSS.Common.Cryptography.Native
{
	public abstract class NativeStructureWrapper<T> : QSMarshalDisposer<T> where T : struct
	{
		private readonly IList<HGlobalSafeHandle> unmangedHandles = new List<HGlobalSafeHandle>();

		private bool initilized;

		protected abstract T InnerStructure { get; set; }

		public sealed override T MarshalStructure()
		{
			if (disposed)
			{
				throw new ObjectDisposedException(GetType().FullName);
			}
			Initialize();
			return InnerStructure;
		}

		protected void Initialize()
		{
			// Later calls skip InitilizeInternal, so changes to a subclass's inputs after the
			// first marshal are not reflected.
			if (!initilized)
			{
				InnerStructure = InitilizeInternal();
				initilized = true;
			}
		}

		protected HGlobalSafeHandle Alloc(int size)
		{
			HGlobalSafeHandle hGlobalSafeHandle = new HGlobalSafeHandle(size);
			unmangedHandles.Add(hGlobalSafeHandle);
			return hGlobalSafeHandle;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			disposed = true;
			foreach (HGlobalSafeHandle unmangedHandle in unmangedHandles)
			{
				if (!unmangedHandle.IsInvalid)
				{
					unmangedHandle.Dispose();
				}
			}
		}

		protected abstract T InitilizeInternal();
	}
}
