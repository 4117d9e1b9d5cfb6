namespace NortaVio.DSS.SignatureServer.Models.Web
{
    /// <summary>
    /// Input for computing an agreement key.
    /// </summary>
    public class AgreeKeyInfo
    {
        /// <summary>
        /// ASN.1 структура Subject Public Key Info, базе розничного РФЦ
        /// </summary>
        public byte[] PublicKeyInfo { get; set; }

        /// <summary>
        /// Произвольные данные, которые будут совместно с закрытым ключом использоваться при
        /// вычислении ключа согласования. (Эти данные часто содержат приватную информацию и
        /// известно именно приватной стороне). 
        /// </summary>
        public byte[] Ukm { get; set; }

        /// <summary>
        /// Идентификатор существующего сертификата. Если указано, то
        /// возвращается ключ согласования, вычисленный на открытом ключе из сертификата.
        /// Иначе -- алгоритм аналогичен вычислению розничного ключа РФЦ
        /// </summary>
        public int? CertificateId { get; set; }

        /// <summary>
        /// ПИН-код для части операции совместного доступа к закрытому ключу
        /// </summary>
        public string PinCode { get; set; }
        /// <summary>
        /// Carries optional masking bytes alongside the PIN for shared key access.
        /// </summary>
        public byte[] Mask { get; set; }

        /// <summary>
        /// Идентификатор алгоритма вычисления ключа согласования. Поддержка нескольких алгоритмов
        /// зависит от установленного СКЗИ на службе и может быть не поддержан (например, вообще не
        /// поддерживается при отсутствия CSP).
        /// </summary>
        public uint VkoAlgid { get; set; }
    }
}
