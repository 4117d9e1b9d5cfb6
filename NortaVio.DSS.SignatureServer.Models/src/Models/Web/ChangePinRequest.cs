/*
 * PIN change request with the old PIN, the new PIN and its confirmation, each a string.
 */
namespace NortaVio.DSS.SignatureServer.Models.Web
{
    public class ChangePinRequest
    {
        public string OldPin { get; set; }
        public string NewPin { get; set; }
        public string ConfirmedPin { get; set; }
    }
}
