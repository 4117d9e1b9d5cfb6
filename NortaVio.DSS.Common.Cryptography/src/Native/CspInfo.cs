/*
 * Plain holder for a key specification, a provider name and signature bits.
 */
namespace NortaVio.DSS.Common.Cryptography.Native
{
	public class CspInfo
	{
		public string KeySpec { get; set; }

		public string Name { get; set; }

		public CryptBitBlob Signature { get; set; }
	}
}
