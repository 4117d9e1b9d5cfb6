/*
 * Marshals a byte array into a native CRYPTOAPI_BLOB on first use, copying the bytes into a block
 * from Alloc that the base class frees on Dispose; later MarshalStructure calls return that same
 * structure.
 */
using System;
using System.Runtime.InteropServices;
using NortaVio.DSS.Common.Utils.Native;
namespace NortaVio.DSS.Common.Cryptography.Native
{
	public class CryptoApiBlobWrapper : NativeStructureWrapper<CRYPTOAPI_BLOB>
	{
		public byte[] Data { get; private set; }

		protected override CRYPTOAPI_BLOB InnerStructure { get; set; }

		public CryptoApiBlobWrapper(byte[] data)
		{
			Data = data;
		}

		protected override CRYPTOAPI_BLOB InitilizeInternal()
		{
			HGlobalSafeHandle hGlobalSafeHandle = Alloc(Data.Length);
			Marshal.Copy(Data, 0, (IntPtr)hGlobalSafeHandle, Data.Length);
			CRYPTOAPI_BLOB result = default(CRYPTOAPI_BLOB);
			result.cbData = (uint)Data.Length;
			result.pbData = (IntPtr)hGlobalSafeHandle;
			return result;
		}
	}
}
