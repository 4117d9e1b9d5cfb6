/*
 * Shape of one processed-document entry, serialized to JSON for the SsProcessedDocs parameter,
 * that pairs a result with the document it came from.
 */
namespace NortaVio.DSS.SignatureServer.Notification.V2
{
    internal class ProcessedDocumentInfo
    {
        public string RefId { get; set; }

        public string ContentInfo { get; set; }

        public string OriginalRefId { get; set; }

        public string OriginalContentInfo { get; set; }
    }
}
