namespace NortaVio.DSS.SignatureServer.Models.Web
{
    /// <summary>
    /// Параметры запроса 
    /// </summary>
    public class InstallCertificateFromPfxRequest
    {
        /// <summary>
        /// Данные PFX
        /// </summary>
        public byte[] Pfx { get; set; }

        /// <summary>
        /// Пароль на pfx
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// ПИН-код для работы с сертификатом
        /// </summary>
        public string Pin { get; set; }
    };
}
