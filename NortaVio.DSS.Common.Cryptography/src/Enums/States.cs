namespace NortaVio.DSS.Common.Cryptography.Enums
{
    using System;

    /// <summary>
    /// Состояние объекта криптопровайдера.
    /// </summary>
    public enum NortaVioviderState
    {
        NOT_INITIALIZED,
        INITIALIZED,
        REGISTERED
    }

    /// <summary>
    /// Состояние закрытого ключа. Проверяется через HasFlag, поэтому у каждого состояния свой бит.
    /// </summary>
    [Flags]
    public enum KeyState
    {
        NOT_INITIALIZED = 1,
        NEW_KEYSET = 2,
        OPEN_KEYSET = 4,
        DELETE_KEYSET = 8
    }

    /// <summary>
    /// Назначение алгоритма, по которому ключ выбирает ALG_ID своего провайдера.
    /// </summary>
    public enum CryptoAlgorithmType
    {
        UNKNOWN,
        HASH,
        HASH_WITH_KEY,
        SYMMETRIC,
        SYMMETRIC_TRANSPORT_SIMPLE,
        SYMMETRIC_TRANSPORT_PRO
    }
}
