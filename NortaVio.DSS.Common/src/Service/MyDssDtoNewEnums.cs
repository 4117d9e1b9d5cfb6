using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using NortaVio.DSS.Common.UserManagementService.Filtration;

namespace NortaVio.DSS.Common.Service
{
    /// <summary>
    /// Numeric values cross the WCF boundary; renumbering breaks existing clients and stored data.
    /// </summary>
    [DataContract]
    public enum EncryptionAlgEnum
    {
        [EnumMember]
        Undefined = 0,

        [EnumMember]
        G28147 = 1,

        [EnumMember]
        GR3412_M = 2,

        [EnumMember]
        GR3412_K = 3,

        [EnumMember]
        GR3412_M_OMAC = 4,

        [EnumMember]
        GR3412_K_OMAC = 5

    }

    /// <summary>
    /// Способы конфигурации операций с пакетом документов
    /// </summary>
    public enum PackageOperationConfirmationMode : uint
    {
        /// <summary>
        /// Без особых настроек
        /// </summary>
        None = 0,
        /// <summary>
        /// Разрешено выполнять подпись заранее определённой группы документов
        /// </summary>
        ForcePartialPackageOperation = 1,

        /// <summary>
        /// Разрешено выполнять подпись только для всего пакета документов
        /// </summary>
        ForceEntirePacketOperation = 2
    }

    /// <summary>
    /// Типы подтипов подписи
    /// </summary>
    public enum EncryptionSubType
    {
        /// <summary>
        /// RSA
        /// </summary>
        RSA = 1,
    }

    /// <summary>
    /// Bit values 1, 2 and 4 combine; Server|Mobile is 3.
    /// </summary>
    [Flags]
    public enum KeyStorageType
    {
        /// <summary>
        ///      Хранение ключей на доверенном сервере.
        /// </summary>
        Server = 1,
        /// <summary>
        ///      Хранение ключей на мобильном устройстве.
        /// </summary>
        Mobile = 2,
        /// <summary>
        ///      Хранение ключей на ключевом носителе пользователя.
        /// </summary>
        UserKeyCarrier = 4
    }

    /// <summary>
    /// Режимы отображения документа
    /// </summary>
    public enum DocumentViewMode : uint
    {
        /// <summary> Без особых настроек </summary>
        None = 0,

        /// <summary> Разрешено использовать только печатное отображение </summary>
        ForcePrintableView = 1,

        /// <summary> Разрешено использовать только цифровое отображение </summary>
        ForceDigestView = 2
    }

}
