/*
 * Managed form of a CRYPTOAPI_BLOB; the native constructor copies the bytes out, while the array
 * constructor keeps a reference to the caller's array.
 */
using System;
using System.Runtime.InteropServices;
namespace NortaVio.DSS.Common.Cryptography.Native
{
	public class CryptoApiBlob
	{
		public uint cbData;

		public byte[] pbData;

		public CryptoApiBlob(CRYPTOAPI_BLOB blob)
		{
			cbData = blob.cbData;
			pbData = new byte[blob.cbData];
			if (blob.cbData > 0)
			{
				Marshal.Copy(blob.pbData, pbData, 0, (int)blob.cbData);
			}
		}

		public CryptoApiBlob(byte[] blob)
		{
			if (blob == null)
			{
				throw new ArgumentNullException("blob");
			}
			cbData = (uint)blob.Length;
			pbData = blob;
		}
	}
}
