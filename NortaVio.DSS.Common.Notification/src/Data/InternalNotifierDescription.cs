using System;
using NortaVio.DSS.Common.Notification.Entities;
using NortaVio.DSS.Common.Notification.Properties;

namespace NortaVio.DSS.Common.Notification.Data
{
    /// <summary>
    /// Класс "дескриптор внутреннего оповещателя", позволяющий создавать экземпляры внутренних оповещателей
    /// с помощью их информации уровня доступа к данным, хранимых в БД, их плагинов транспорта и форматирования
    /// и печатать информацию о внутренних оповещателях (например, в журнал оповещения).
    /// </summary>
    public class InternalNotifierDescription : NotifierDescription
    {
        /// <summary>
        /// Описывает плагин оповещателя, осуществляющий форматирование сообщений.
        /// </summary>
        public PluginDescription FormatterPluginDescription { get; private set; }

        #region General purpose methods and properties

        /// <summary>
        /// Создает новый экземпляр типа <see cref="InternalNotifierDescription"/>.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// Выбрасывается в случае, если один из аргументов конструктора равен null.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// Выбрасывается в случае, если plugin форматирования из аргументов конструктора не соответствует
        /// его идентификатору в аргументе <see cref="notifier"/>.
        /// </exception>
        /// <param name="notifier">
        /// Информация уровня доступа к данным, хранимых в БД, о новом экземпляре <see cref="InternalNotifier"/>.
        /// </param>
        /// <param name="notifierType">
        /// Описает тип разыскиваемого внутреннего оповещателя.
        /// </param>
        /// <param name="transportPluginDesc">
        /// Описывает plugin транспорта, который будет использован внутренним оповещателем. 
        /// </param>
        /// <param name="formatterPluginDesc">
        /// Описывает plugin форматирования, который будет использован внутренним оповещателем.
        /// </param>
        internal InternalNotifierDescription(Notifier notifier, NotifierType notifierType, PluginDescription transportPluginDesc,
                                                PluginDescription formatterPluginDesc)
            : base(notifier, notifierType, transportPluginDesc, formatterPluginDesc)
        {
            // The base constructor has already run with this argument before this check.
            if (notifier == null)
            {
                throw new ArgumentNullException("notifier");
            }
            // A notifier without a formatter plugin id cannot be described as internal.
            if (notifier.FormatterPluginID == null)
            {
                throw new ArgumentNullException("FormatterPluginID");
            }
            // The plugin passed in must be the one the record points to. The error message
            // includes both ids so a mismatch can be traced.
            if (notifier.FormatterPluginID != formatterPluginDesc.ID)
            {
                throw new InvalidOperationException(string.Format(Resources.ErrMsgInconsistantNotifierPluginTypeIDs,
                                                        "форматирования сообщений", notifier.FormatterPluginID, formatterPluginDesc.ID));
            }
            // Assigned only after every check passes, so a constructed instance always has a
            // matching formatter plugin.
            FormatterPluginDescription = formatterPluginDesc;
        }

        /// <summary>
        /// Модуль оповещения является резервным (настройка IsForReserve).
        /// </summary>
        public bool IsForReserve => GetBooleanSetting("IsForReserve");

        /// <summary>
        /// Модуль оповещения резервируется другим модулем (настройка IsReserved).
        /// </summary>
        public bool IsReserved => GetBooleanSetting("IsReserved");

        /// <summary>
        /// Идентификатор резервного модуля оповещения (настройка ReserveNotifierID).
        /// </summary>
        public int? ReserveNotifierID =>
            Settings.TryGetValue("ReserveNotifierID", out string value) && int.TryParse(value, out int id) ? id : (int?)null;

        #endregion

        #region Private methods and properties

        private bool GetBooleanSetting(string name) =>
            Settings.TryGetValue(name, out string value) && bool.TryParse(value, out bool result) && result;

        /// <summary>
        /// Parameterless constructor; FormatterPluginDescription stays null here.
        /// </summary>
        private InternalNotifierDescription()
        {
        }

        #endregion
    }
}
