namespace NortaVio.DSS.Common.Notification.Entities
{
    /// <summary>
    /// Событие
    /// </summary>
    public class Event
    {
        /// <summary>
        /// Parameterless constructor so the entity can be built by serializers and data mappers.
        /// </summary>
        public Event()
        {
        }
        
        /// <summary>
        /// Id события
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Название события
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Уровень вывода в журнал аудита
        /// </summary>
        public int EventLevel { get; set; }

        /// <summary>
        /// Маска
        /// </summary>
        public byte Mask { get; set; }

        /// <summary>
        /// Возможные получатели оповещений
        /// </summary>
        public int AllowedDestinations { get; set; }

        /// <summary>
        /// Флаг отправки в журнал аудита
        /// </summary>
        public bool IsAuditable { get; set; }

        /// <summary>
        /// Направлять администратору?
        /// </summary>
        public bool IsAdminNotify { get; set; }

        /// <summary>
        /// Направлять пользователю?
        /// </summary>
        public bool IsUserNotify { get; set; }
        
        /// <summary>
        /// Критическое
        /// </summary>
        public bool IsCritical { get;set; }
    }
}
