/*
 * Base for objects that turn managed data into a native structure of type T and own the unmanaged
 * memory behind it. Dispose and the finalizer both go through DisposeImpl, which skips
 * Dispose(bool) once disposed is set.
 */
using System;
using System.Runtime.InteropServices;
namespace NortaVio.DSS.Common.Cryptography.Native
{
	public abstract class QSMarshalDisposer<T> : IDisposable where T : struct
	{
		protected bool disposed;

		public abstract T MarshalStructure();

		public virtual int GetSize()
		{
			return Marshal.SizeOf(typeof(T));
		}

		public void Dispose()
		{
			DisposeImpl(disposing: true);
			GC.SuppressFinalize(this);
		}

		private void DisposeImpl(bool disposing)
		{
			if (!disposed)
			{
				Dispose(disposing);
			}
			disposed = true;
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		~QSMarshalDisposer()
		{
			DisposeImpl(disposing: false);
		}
	}
}
