namespace NortaVio.DSS.Common.UserManagementService
{
    /// <summary>
    /// Contact info extended with a push address. Most extra fields are meaningful only for the
    /// DS_MYDSS_PUSH_ADDRESSES source, per their remarks.
    /// </summary>
    public class PushAddressContactInfo : UserContactInfo
    {
        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        public PushAddressContactInfo()
            : base()
        {
        }

        /// <summary>
        /// Конструктор с параметрами.
        /// </summary>
        /// <param name="contactInfo">Объект с котнтактной информацией пользователя.</param>
        public PushAddressContactInfo(UserContactInfo contactInfo)
            : base(contactInfo)
        {
        }

        /// <summary>
        /// Информация об адресе для push-нотификации.
        /// </summary>
        public PushAddressInfo PushAddress { get; set; }

        /// <summary>
        /// Идентификатор системы.
        /// </summary>
        /// <remarks>Только для тех случаев когда источником данных push адреса является таблица DS_MYDSS_PUSH_ADDRESSES, в остольных случаях поле не имеет смысла.</remarks>
        public string SystemId { get; set; }

        /// <summary>
        /// Имя системы.
        /// </summary>
        /// <remarks>Только для тех случаев когда источником данных push адреса является таблица DS_MYDSS_PUSH_ADDRESSES, в остольных случаях поле не имеет смысла.</remarks>
        public string SystemName { get; set; }

        /// <summary>
        /// Идентификатор связанного с этим push адресом в ключа в MyDSS.
        /// </summary>
        /// <remarks>Только для тех случаев когда источником данных push адреса является таблица DS_MYDSS_PUSH_ADDRESSES, в остольных случаях поле не имеет смысла.</remarks>
        public string Kid { get; set; }

        /// <summary>
        /// Имя устройства.
        /// </summary>
        /// <remarks>Только для тех случаев когда источником данных push адреса является таблица DS_MYDSS_PUSH_ADDRESSES, в остольных случаях поле не имеет смысла.</remarks>
        public string DeviceName { get; set; }

        /// <summary>
        /// Состояние записи.
        /// </summary>
        /// <remarks>Только для тех случаев когда источником данных push адреса является таблица DS_MYDSS_PUSH_ADDRESSES, в остольных случаях поле не имеет смысла.</remarks>
        public string State { get; set; }

        /// <summary>
        /// Расширенная информация объекта PUSH-адреса.
        /// </summary>
        /// <remarks>Для того чтобы поле не было пустым необходимо при выборке данных в IFilterService.GetUserContactInfo установить флаг IncludeExtendedInfo в true.</remarks>
        public ExtendedPushAdressInfo ExtendedInfo { get; set; }

        /// <summary>
        /// Источник получения push-адреса.
        /// </summary>
        public PushAddressDataSources DataSource { get; set; }
    }
}
