/*
 * Copies a native CRYPT_BIT_BLOB into managed memory, keeping the byte count and the unused-bit
 * count alongside the bytes.
 */
using System.Runtime.InteropServices;
namespace NortaVio.DSS.Common.Cryptography.Native
{
	public class CryptBitBlob
	{
		public uint cbData;

		public byte[] pbData;

		public uint cUnusedBits;

		public CryptBitBlob(CRYPT_BIT_BLOB blob)
		{
			cbData = blob.cbData;
			cUnusedBits = blob.cUnusedBits;
			pbData = new byte[blob.cbData];
			if (blob.cbData > 0)
			{
				Marshal.Copy(blob.pbData, pbData, 0, (int)blob.cbData);
			}
		}
	}
}
