using NortaVio.DSS.Common.Notification.Infrastructure;
using System;

namespace NortaVio.DSS.Common.Notification.Enums
{
    /// <summary>
    /// Flags enum: values are distinct bits and can be combined, for example SMS|Email = 3 in
    /// AllowedDestinations.
    /// </summary>
    [Flags]
    public enum DestinationTypeEnum
    {
        /// <summary>
        /// Нет оповещения
        /// </summary>
        NONE = 0x0000000,

        /// <summary>
        /// SMS
        /// </summary>
        [Confirmation(CanSendOtp = true)]
        SMS = 0x0000001,

        /// <summary>
        /// EMAIL
        /// </summary>
        [Confirmation(CanSendOtp = true)]
        Email = 0x0000002,

        /// <summary>
        /// AUDIT
        /// </summary>
        Audit = 0x0000004,

        /// <summary>
        /// EVENT LOG
        /// </summary>
        EventLog = 0x0000008,

        /// <summary>
        /// SIM Auth
        /// </summary>
        [Confirmation]
        SimAuth = 0x0000010,

        /// <summary>
        /// OTA (PUSH)
        /// </summary>
        Ota = 0x0000020,

        /// <summary>
        /// Мобильное приложение
        /// </summary>
        [Confirmation]
        MobileAuth = 0x0000040,

        /// <summary>
        /// Аутентификация по airkey
        /// </summary>
        [Confirmation]
        AirKeyAuth = 0x0000080,

        /// <summary>
        /// Sms с назначением challenge для последующей подписи в airkey
        /// </summary>
        [Confirmation]
        Challenge = 0x0000100,

        /// <summary>
        /// Аутентификация по rutoken
        /// </summary>
        [Confirmation]
        RutokenAuth = 0x0000200,

        /// <summary>
        /// Оповещение с результатом аутентификации
        /// </summary>
        AuthenticationResultCallback = 0x0000400,

        /// <summary>
        /// Аутентификация по JaCarta
        /// </summary>
        [Confirmation]
        JctokenAuth = 0x0000800,

        /// <summary>
        /// Оповещатель для аутентификации в MyDSS
        /// </summary>
        [Confirmation]
        MyDssAuth = 0x0001000,

        /// <summary>
        /// APN
        /// </summary>
        APN = 0x002000,

        /// <summary>
        /// FCM
        /// </summary>
        FCM = 0x004000,

        HMS = 0x008000,

        Push = 0x010000,

        ExternalPush = 0x020000,

        NotificationService = 0x040000,

        MyDssCallback = 0x080000,

        CallbackServer = 0x100000
    }
}
