using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Service
{
    /// <summary>
    /// Действие в рамках политики сервиса указанной ссылкой
    /// </summary>
    [DataContract]
    public class DSSAction
    {
        /// <summary>
        /// Отображаемое имя ссылки
        /// </summary>
        [DataMember]
        public string DisplayName { get; set; }

        /// <summary>
        /// Ссылка
        /// </summary>
        [DataMember]
        public string Uri { get; set; }

        /// <summary>
        /// Действие
        /// </summary>
        [DataMember]
        public DSSActions Action { get; set; }

        /// <summary>
        /// Флаг того, что выполнение действия требует подтверждения пользователя
        /// </summary>
        [DataMember]
        public bool MfaRequired { get; set; }
    }
}
