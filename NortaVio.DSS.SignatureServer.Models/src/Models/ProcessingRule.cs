/*
 * Processing rule record: an integer id plus a format, document formats and parameters, each
 * stored as a string.
 */
namespace NortaVio.DSS.SignatureServer.Models
{
    public class ProcessingRule
    {
        public int ID { get; set; }
        public string Format { get; set; }
        public string DocumentsFormats { get; set; }
        public string Parameters { get; set; }
    }
}
