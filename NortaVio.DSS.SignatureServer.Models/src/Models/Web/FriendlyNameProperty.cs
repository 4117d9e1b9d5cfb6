/*
 * Request body that carries a single friendly name string.
 */
namespace NortaVio.DSS.SignatureServer.Models.Web
{
    public class FriendlyNameProperty
    {
        public string FriendlyName { get; set; }
    }
}
