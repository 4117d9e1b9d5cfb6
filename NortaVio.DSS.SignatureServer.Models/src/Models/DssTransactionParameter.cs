/*
 * One name/value string pair in a DssTransaction's Parameters list.
 */
namespace NortaVio.DSS.SignatureServer.Models
{
    public class DssTransactionParameter
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
