using System;

namespace NortaVio.DSS.Common.Utils
{
    /// <summary>
    /// Each event owns one bit, so events combine with | and are tested with (value &amp; flag) !=
    /// 0. Unknown is zero, so HasFlag(Unknown) is always true. The group masks are unions of bits.
    /// Document 0x600 is DocumentSignedSuccess|DocumentSignedFail, without the PreSigned events.
    /// UserAccountModified 0x2032 is UserModified, PhoneModified, EmailModified and
    /// UserPasswordReset. Certificate 0x1F81CC holds every certificate and request bit, including
    /// RequestCreateFail, the delete events and CertificatePinChanged. ALL 0x7FFFFF spans every
    /// event bit, 0x1 to 0x400000. HasFlag(group) needs all of the group's bits; use &amp; to
    /// match any member.
    /// </summary>
    [Flags]
    public enum DSSEvent
    {
        /// <summary>
        /// Неизвестное событие
        /// </summary>
        Unknown = 0x0,
        /// <summary>
        /// Создан пользователь
        /// </summary>
        UserCreated = 0x001,
        /// <summary>
        /// Данные пользователя изменены
        /// </summary>
        UserModified = 0x002,
        /// <summary>
        /// Создан сертификат
        /// </summary>
        CertificateCreated = 0x004,
        /// <summary>
        /// Создана заявка
        /// </summary>
        RequestCreated = 0x008,
        /// <summary>
        /// Телефон пользователя изменен
        /// </summary>
        PhoneModified = 0x010,
        /// <summary>
        /// Email пользователя изменен
        /// </summary>
        EmailModified = 0x020,
        /// <summary>
        /// Сертификат пользователя отозван
        /// </summary>
        CertificateRevoked = 0x040,
        /// <summary>
        /// Сертификат пользователя приостановлен
        /// </summary>
        CertificateHold = 0x080,
        /// <summary>
        /// Действие сертификата пользователя возобновлено
        /// </summary>
        CertificateUnhold = 0x100,
        /// <summary>
        /// Документ подписан
        /// </summary>
        DocumentSignedSuccess = 0x200,
        /// <summary>
        /// Документ не подписан
        /// </summary>
        DocumentSignedFail = 0x400,
        /// <summary>
        /// Пользователь вошел в систему
        /// </summary>
        UserEntered = 0x800,
        /// <summary>
        /// Подтверждение номера телефона
        /// </summary>
        UserPhoneConfirmation = 0x1000,
        /// <summary>
        /// Сброс пароля пользователя
        /// </summary>
        UserPasswordReset = 0x2000,
        /// <summary>
        /// Одноразовый пароль пользователя
        /// </summary>
        Otp = 0x4000,
        /// <summary>
        /// Не создана заявка
        /// </summary>
        RequestCreateFail = 0x8000,
        /// <summary>
        /// Сертификат пользователя удален
        /// </summary>
        CertificateDeleted = 0x10000,
        /// <summary>
        /// Заявка на сертификат пользователя удалена
        /// </summary>
        RequestDeleted = 0x20000,
        /// <summary>
        /// Все сертификаты пользователя удалены
        /// </summary>
        CertificateDeletedAll = 0x40000,
        /// <summary>
        /// Все заявки пользователя удалены
        /// </summary>
        RequestDeletedAll = 0x80000,
        /// <summary>
        /// Изменен ПИН
        /// </summary>
        CertificatePinChanged = 0x100000,
        /// <summary>
        /// Документ подготовлен к подписанию на сервере
        /// </summary>
        DocumentPreSignedSuccess = 0x200000,
        /// <summary>
        /// Документ не подготовлен к подписанию на сервере
        /// </summary>
        DocumentPreSignedFail = 0x400000,
        /// <summary>
        /// Все события
        /// </summary>
        ALL = 0x7FFFFF,
        /// <summary>
        /// Все события подписи документов
        /// </summary>
        Document = 0x600,
        /// <summary>
        /// Все события сертификатов
        /// </summary>
        Certificate = 0x1F81CC,
        /// <summary>
        /// Все события изменения параметров учетной записи пользователя
        /// </summary>
        UserAccountModified = 0x2032,
    }
}
