/*
 * Request body that carries a single Default flag.
 */
namespace NortaVio.DSS.SignatureServer.Models.Web
{
    public class DefaultProperty
    {
        public bool Default { get; set; }
    }
}
