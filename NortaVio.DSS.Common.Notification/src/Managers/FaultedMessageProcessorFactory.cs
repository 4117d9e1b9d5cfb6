using System.Collections.Generic;

using static NortaVio.DSS.Common.Utils.MsiManager;

namespace NortaVio.DSS.Common.Notification.Managers
{
    /// <summary>
    /// Фабрика для создания процессора обработки проблемных сообщений, которые не должны быть обработаны и записаны в журнал аудита
    /// событий ИС DSS по процедуре оповещения.
    /// </summary>
    public class FaultedMessageProcessorFactory
    {
        #region fields
        /// <summary>
        /// Уникальный идентификатор экземпляра компонента.
        /// </summary>
        private static string uniqueId;
        /// <summary>
        /// Тип MSI-продукта.
        /// </summary>
        private static ProductType type;
        #endregion

        /// <summary>
        /// The factory holds only static state, so it is never instantiated.
        /// </summary>
        private FaultedMessageProcessorFactory() { }

        /// <summary>
        /// Выполняет инициализацию фабрики обработчиков.
        /// </summary>
        /// <param name="instanceUniqueId">Уникальный идентификатор экземпляра компонента.</param>
        /// <param name="productType">Тип MSI-продукта.</param>
        public static void InitFactory(string instanceUniqueId, ProductType productType)
        {
            // The values are static and shared by every processor created later; calling
            // InitFactory again replaces them for all subsequent processors.
            uniqueId = instanceUniqueId;
            type = productType;
        }

        /// <summary>
        /// Создает экземпляр процессора обработки проблемных сообщений, которые не должны быть обработаны и записаны в журнал аудита
        /// событий ИС DSS по процедуре оповещения.
        /// </summary>
        /// <returns>Экземпляр <see cref="AuditFaultedMessageProcessor"/>.</returns>
        public static AuditFaultedMessageProcessor GetProcessor(IReadOnlyDictionary<string, string> parameters)
        {
            // If InitFactory was never called, the processor receives a null identifier and the
            // default product type.
            return new AuditFaultedMessageProcessor(uniqueId, type, parameters);
        }
    }
}
