using System;
using System.Diagnostics.Tracing;
namespace NortaVio.DSS.MonitoringTool.Diagnostics
{
    /// <summary>
    /// Класс для вывода сообщений в канал трассировки
    /// </summary>
    public class MonitoringToolTrace
    {
        /// <summary>
        /// Экземпляр трассы
        /// </summary>
        private static readonly MonitoringToolTrace log = new MonitoringToolTrace();

        /// <summary>
        /// Экземпляр трассы
        /// </summary>
        public static MonitoringToolTrace Current
        {
            // A single shared instance, created on first use of the class.
            get { return log; }
        }

        /// <summary>
        /// Подключение к источнику трассы 
        /// </summary>
        private readonly MonitoringToolEventSource eventSource;

        /// <summary>
        /// Проверка признака активности канала с ошибками
        /// </summary>
        private bool IsErrorChannelActive
        {
            get
            {
                // This class checks the Operational channel, unlike MonitoringToolLog, which
                // checks Admin, so trace and event log output are enabled separately.
                return eventSource.IsEnabled(
                    EventLevel.Error,
                    EventKeywords.All,
                    channel: EventChannel.Operational);
            }
        }

        /// <summary>
        /// Признак включения информационного канала трассировки
        /// </summary>
        private bool IsInfoChannelActive
        {
            get
            {
                return eventSource.IsEnabled(
                    EventLevel.Informational,
                    EventKeywords.All,
                    channel: EventChannel.Operational);
            }
        }

        /// <summary>
        /// The private constructor keeps Current the only instance; it uses the same event source
        /// as MonitoringToolLog.
        /// </summary>
        private MonitoringToolTrace()
        {
            eventSource = MonitoringToolEventSource.Source;
        }

        /// <summary>
        /// Вывод сообщения в трассу
        /// </summary>
        /// <param name="msg">Сообщение</param>
        public void GenericTrace(string msg)
        {
            // No channel check; the message is always handed to the event source.
            eventSource.GenericTraceEvent(msg);
        }

        /// <summary>
        /// Вывод сообщения в трассу об имени сборки которую не удалось загрузить из текущего домена
        /// </summary>
        /// <param name="resolveArgs">Аргументы события ResolveEventArgs</param>
        public void AssemblyResolveTrace(ResolveEventArgs resolveArgs)
        {
            // Resolve requests can arrive often, so the method returns before reading the
            // arguments when the channel is off.
            if (!IsInfoChannelActive)
                return;
            // RequestingAssembly can be null, for example when the request does not come from a
            // specific assembly; the empty string keeps the event payload non-null.
            var requestingAssembly = resolveArgs.RequestingAssembly == null ?
                String.Empty : resolveArgs.RequestingAssembly.FullName;
            eventSource.AssemblyResolveEvent(resolveArgs.Name, requestingAssembly);
        }

        /// <summary>
        /// Вывод сообщения о не удачном разрешении сборки по заданному пути
        /// </summary>
        /// <param name="resolveArgs">Аргументы события ResolveEventArgs</param>
        /// <param name="path">Путь</param>
        public void AssemblyResolveOnPathFailedTrace(ResolveEventArgs resolveArgs, string path)
        {
            // A failed load on a path is reported at error level, so it is gated by the error
            // check, not the informational one.
            if (!IsErrorChannelActive)
                return;
            var requestingAssembly = resolveArgs.RequestingAssembly == null ?
                String.Empty : resolveArgs.RequestingAssembly.FullName;
            eventSource.AssemblyResolveOnPathFailedEvent(resolveArgs.Name, requestingAssembly, path);
        }

        /// <summary>
        /// Вывод сообщения об успешном разрешении сборки
        /// </summary>
        /// <param name="resolveArgs">Аргументы события ResolveEventArgs</param>
        /// <param name="path">Путь</param>
        public void AssebmlyResolveOnPathSuccessTrace(ResolveEventArgs resolveArgs, string path)
        {
            // A successful resolve is informational and is written only when that level is enabled
            // on Operational.
            if (!IsInfoChannelActive)
                return;
            var requestingAssembly = resolveArgs.RequestingAssembly == null ?
                String.Empty : resolveArgs.RequestingAssembly.FullName;
            eventSource.AssemblyResolveOnPathSuccessEvent(resolveArgs.Name, requestingAssembly, path);
        }
    }
}
