/*
 * Request body that carries only PFX bytes.
 */
namespace NortaVio.DSS.SignatureServer.Models.Web
{
    public class InstallCertificateFromPfxExRequest
    {
        public byte[] Pfx { get; set; }
    }
}
