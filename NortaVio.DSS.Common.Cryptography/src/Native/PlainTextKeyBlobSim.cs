using System;
using System.Runtime.InteropServices;

namespace NortaVio.DSS.Common.Cryptography.Native
{
    /// <summary>
    /// Описание алгоритма, поддерживаемого криптопровайдером
    /// PROV_ENUMALGS_EX
    /// </summary>
    public struct PROV_ENUMALGS_EX
    {
        /// <summary>
        /// Field order and widths must match the native provider structure exactly, since the
        /// struct is marshalled by position with default sequential layout.
        /// </summary>
        public int aiAlgid;

        public int dwDefaultLen;

        public int dwMinLen;

        public int dwMaxLen;

        public int dwProtocols;

        public int dwNameLen;

        /// <summary>
        /// ByValTStr stores a fixed inline buffer of 20 characters, so longer names are cut off and
        /// the layout size never varies.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string szName;

        public int dwLongNameLen;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
        public string szLongName;
    }

    /// <summary>
    /// Структура заголовка ключа CMS
    /// PUBLICKEYSTRUC
    /// </summary>
    public struct PUBLICKEYSTRUC
    {
        /// <summary>
        /// Тип ключа
        /// </summary>
        public byte bType;

        /// <summary>
        /// Версия
        /// </summary>
        public byte bVersion;

        /// <summary>
        /// Зарезервировано
        /// </summary>
        public UInt16 reserved;

        /// <summary>
        /// Метод выработки ключа
        /// </summary>
        public UInt32 aiKeyAlg;
    }

    /// <summary>
    /// Структура клиентского защищённого ключа CMS
    /// PLAINTEXTKEYBLOBSIMHEADER
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PLAINTEXTKEYBLOBSIM_HEADER
    {
        /// <summary>
        /// Pack = 1 removes padding, so this header is 8 + 1 + 2 + 2 = 13 bytes and keyLen starts
        /// right after the one-byte bBlockType.
        /// </summary>
        public PUBLICKEYSTRUC BlobHeader;

        /// <summary>
        /// Тип данных
        /// </summary>
        public byte bBlockType;

        /// <summary>
        /// Размер ключа
        /// </summary>
        public ushort keyLen;

        /// <summary>
        /// Количество ключей...
        /// </summary>
        public ushort cKey;
    }

    /// <summary>
    /// Заголовок SIMPLEBLOBSIM с дополнительными полями
    /// aiEncryptionAlgID    - Алгоритм шифрования ключа
    /// aiPRFAlgID           - Алгоритм симметричного преобразования
    /// Этот заголовок продлевает поддержку ВМАС, он будет исользоваться,
    /// если нужна передача поля ВМАС.
    /// </summary>
    public struct SIMPLEBLOB_SIM_HEADER_V2
    {
        /// <summary>
        /// PUBLICKEYSTRUC is 1 + 1 + 2 + 4 = 8 bytes, so with the two 4-byte algorithm IDs this
        /// header is 16 bytes with no padding.
        /// </summary>
        public PUBLICKEYSTRUC BlobHeader;

        /// <summary>
        /// Алгоритм шифрования ключа
        /// </summary>
        public UInt32 EncryptKeyAlgId;

        /// <summary>
        /// Алгоритм симметричного преобразования
        /// </summary>
        public UInt32 PrfAlgId;
    }

    /// <summary>
    /// Заголовок SIMPLEBLOBSIM
    /// SIMPLEBLOB_SIM_HEADER_V3
    /// </summary>
    public struct SIMPLEBLOB_SIM_HEADER_V3
    {
        /// <summary>
        /// This has the same layout as the V2 header, 16 bytes, so either can be read from the same
        /// bytes.
        /// </summary>
        public PUBLICKEYSTRUC BlobHeader;

        /// <summary>
        /// Алгоритм шифрования ключа
        /// </summary>
        public UInt32 EncryptKeyAlgId;

        /// <summary>
        /// Алгоритм симметричного преобразования
        /// </summary>
        public UInt32 PrfAlgId;
    }


    /// <summary>
    /// Тело клиентского защищённого ключа CMS
    /// SIMPLEBLOB_SIM
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SIMPLEBLOB_SIM
    {
        /// <summary>
        /// Заголовок клиентского защищённого ключа CMS
        /// </summary>
        public SIMPLEBLOB_SIM_HEADER_V2 BlobHeader;

        /// <summary>
        /// Синхропосылка
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] bSV;

        /// <summary>
        /// Зашифрованный ключ (ЭЗ КПД)
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] bEncryptedKey;

        /// <summary>
        /// Имитовставка
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] bMacKey;
    }

}
