/*
 * Holds a process-wide instance id and product type, set by InitFactory, and builds a new
 * MessageProcessor from them with the caller's parameters on every GetProcessor call. InitFactory
 * must run first: the fields start null and default, and the constructor throws
 * ArgumentNullException on a null id.
 */
using static NortaVio.DSS.Common.Utils.MsiManager;
using System.Collections.Generic;

namespace NortaVio.DSS.Common.Notification.Managers
{
    /// <summary>
    /// Фабрика мониторов продуктов.
    /// </summary>
    public class MessageProcessorFactory
    {
        private static string uniqueId;
        private static ProductType type;

        private MessageProcessorFactory() { }

        /// <summary>
        /// Инициализирует фабрику.
        /// </summary>
        public static void InitFactory(string instanceUniqueId, ProductType productType)
        {
            uniqueId = instanceUniqueId;
            type = productType;
        }

        /// <summary>
        /// Возвращает монитор для экземпляра продукта.
        /// </summary>
        /// <returns>Монитор.</returns>
        public static MessageProcessor GetProcessor(IReadOnlyDictionary<string, string> parameters)
        {
            return new MessageProcessor(uniqueId, type, parameters);
        }
    }
}
