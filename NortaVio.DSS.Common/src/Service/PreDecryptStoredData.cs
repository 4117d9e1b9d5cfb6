/*
 * Pairs encrypted key bytes with an encrypted content id, and both start null.
 */
namespace NortaVio.DSS.Common.Service
{
    public class PreDecryptStoredData
    {
        public byte[] EncryptedKey { get; set; }

        public string EncryptedContentId { get; set; }
    }
}
