/*
 * One named document in a package or transaction, with a second byte array, OriginalContent, kept
 * beside Content.
 */
namespace NortaVio.DSS.SignatureServer.Models
{
    public class DocumentContent
    {
        public byte[] Content { get; set; }

        public string Name { get; set; }

        public byte[] OriginalContent { get; set; }
    }
}
