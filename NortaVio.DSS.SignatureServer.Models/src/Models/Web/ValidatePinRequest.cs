/*
 * PIN check request: the PIN and a flag asking whether attempts are checked.
 */
namespace NortaVio.DSS.SignatureServer.Models.Web
{
    public class ValidatePinRequest
    {
        public string Pin { get; set; }
        public bool CheckAttempts { get; set; }
    }
}
