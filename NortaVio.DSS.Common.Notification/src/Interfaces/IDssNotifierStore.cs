using System;

namespace NortaVio.DSS.Common.Notification.Interfaces
{
    /// <summary>
    /// Хранилище настроек модуля оповещения: оповещатели, плагины, события и шаблоны.
    /// </summary>
    public interface IDssNotifierStore : INotifierStore, INotifierTypeStore, IPluginStore, IPluginTypeStore, IEventStore, IFormatterTemplateStore, IDisposable
    {
    }
}
