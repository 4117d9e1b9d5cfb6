using System;

namespace NortaVio.DSS.Common.Cryptography.Native
{
    /// <summary>
    /// Константы CryptoAPI (wincrypt.h) и СКЗИ поставщика, сгруппированные по назначению.
    /// </summary>
    public static class NativeConstants
    {
        /// <summary>Флаги CryptAcquireContext.</summary>
        [Flags]
        public enum CryptContextFlags : uint
        {
            NONE = 0,
            CRYPT_NEWKEYSET = 0x00000008,
            CRYPT_DELETE_KEYSET = 0x00000010,
            CRYPT_MACHINE_KEYSET = 0x00000020,
            CRYPT_SILENT = 0x00000040,
            CRYPT_VERIFYCONTEXT = 0xF0000000
        }

        /// <summary>Назначение ключа в контейнере.</summary>
        public enum KeySpec : uint
        {
            AT_KEYEXCHANGE = 1,
            AT_SIGNATURE = 2,
            /// <summary>Симметричный ключ контейнера (СКЗИ поставщика).</summary>
            AT_SYMMETRIC = 0x80000001
        }

        /// <summary>dwIdChoice в CERT_ID.</summary>
        public enum CertId : uint
        {
            CERT_ID_ISSUER_SERIAL_NUMBER = 1,
            CERT_ID_KEY_IDENTIFIER = 2,
            CERT_ID_SHA1_HASH = 3
        }

        /// <summary>Типы ГОСТ-провайдеров СКЗИ поставщика.</summary>
        public enum CryptProvType : uint
        {
            CP_GOST_2001 = NativeMethods.PROV_GOST_2001_DH,
            CP_GOST_2012_256 = NativeMethods.PROV_GOST_2012_256,
            CP_GOST_2012_512 = NativeMethods.PROV_GOST_2012_512
        }

        /// <summary>Параметры CryptGetProvParam/CryptSetProvParam.</summary>
        public enum CryptParametersTypes : uint
        {
            PP_PROVTYPE = 16,
            PP_KEYEXCHANGE_PIN = 32,
            /// <summary>Смена пин-кода контейнера (СКЗИ поставщика).</summary>
            PP_CHANGE_PIN = 107,
            /// <summary>Период использования закрытого ключа контейнера (СКЗИ поставщика),
            /// значение - CERT_PRIVATEKEY_USAGE_PERIOD.</summary>
            PP_KEY_PERIOD = 108
        }

        /// <summary>Параметр ключа: алгоритм (CryptSetKeyParam).</summary>
        public const uint KP_ALGID = 7;
    }
}
