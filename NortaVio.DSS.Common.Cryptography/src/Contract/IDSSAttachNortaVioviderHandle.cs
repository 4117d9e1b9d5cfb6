namespace NortaVio.DSS.Common.Cryptography.Contract
{
    using NortaVio.DSS.Common.Cryptography.Native;

    /// <summary>
    /// Передача объекту провайдера уже открытого хэндла контекста.
    /// </summary>
    public interface IDSSAttachNortaVioviderHandle
    {
        void SetHandle(SafeCryptProviderHandle hProv);
    }
}
