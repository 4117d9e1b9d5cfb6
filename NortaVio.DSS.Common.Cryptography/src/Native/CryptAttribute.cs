/*
 * Managed copy of a CRYPT_ATTRIBUTE or a single type/value attribute, with each value blob copied
 * into a CryptoApiBlob so that no native pointers are kept.
 */
using System;
using System.Runtime.InteropServices;
namespace NortaVio.DSS.Common.Cryptography.Native
{
	public class CryptAttribute
	{
		public string pszObjId;

		public uint cValue;

		public CryptoApiBlob[] rgValue;

		internal CryptAttribute(CRYPT_ATTRIBUTE blob)
		{
			pszObjId = blob.pszObjId;
			cValue = blob.cValue;
			rgValue = new CryptoApiBlob[blob.cValue];
			if (blob.cValue <= 0)
			{
				return;
			}
			IntPtr valuePtr = blob.rgValue;
			// Walks the native value array one CRYPTOAPI_BLOB at a time; a cValue of 2 reads
			// entries at offsets 0 and one blob size.
			for (int i = 0; i < blob.cValue; i++)
			{
				CRYPTOAPI_BLOB valueBlob = (CRYPTOAPI_BLOB)Marshal.PtrToStructure(valuePtr, typeof(CRYPTOAPI_BLOB));
				rgValue[i] = new CryptoApiBlob(valueBlob);
				valuePtr = new IntPtr(valuePtr.ToInt64() + Marshal.SizeOf(typeof(CRYPTOAPI_BLOB)));
			}
		}

		internal CryptAttribute(CRYPT_ATTRIBUTE_TYPE_VALUE cryptAttribute)
		{
			pszObjId = cryptAttribute.pszObjId;
			rgValue = new CryptoApiBlob[1]
			{
				new CryptoApiBlob(cryptAttribute.Value)
			};
		}
	}
}
