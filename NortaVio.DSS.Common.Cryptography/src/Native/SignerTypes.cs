namespace NortaVio.DSS.Common.Cryptography.Native
{
    /// <summary>
    /// The values are passed as a native DWORD, which is why the base type is uint and the numbers
    /// must stay as they are.
    /// </summary>
    public enum SignerTypes : uint
    {
        /// <summary>
        /// Поиск подписавшего осуществляется по открытому ключу.
        /// </summary>
        CMSG_VERIFY_SIGNER_PUBKEY = 1,
        /// <summary>
        /// Поиск подписавшего осуществляется по сертификату.
        /// </summary>
        CMSG_VERIFY_SIGNER_CERT = 2,
        /// <summary>
        /// Поиск подписавшего осуществляется по цепочке сертификатов.
        /// </summary>
        CMSG_VERIFY_SIGNER_CHAIN = 3,
        /// <summary>
        /// Поиск отсутствует.
        /// </summary>
        CMSG_VERIFY_SIGNER_NULL = 4
    }
}
