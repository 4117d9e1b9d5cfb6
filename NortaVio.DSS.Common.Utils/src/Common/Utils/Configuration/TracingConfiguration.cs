/*
 * Holds the WCF tracing settings for two listeners, the service model listener and the message
 * logging listener, as a serializable data contract. ConfigureTraceListeners gets each listener
 * from a static getter on DssXmlWriterTraceListener. It passes that listener's file, level,
 * maximum size and file count to a shared helper. The helper switches the level off unless tracing
 * is enabled and a file name is given. A provider interface exposes one instance.
 */
using System.Diagnostics;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Utils.Configuration
{
    /// <summary>
    /// Настройки трассировки WCF: файлы, уровни и ротация слушателей System.ServiceModel
    /// и System.ServiceModel.MessageLogging (<see cref="DssXmlWriterTraceListener"/>).
    /// </summary>
    [DataContract(Namespace = "http://dss.nortavio.ru/services/configuration/2015/01/")]
    public class TracingConfiguration
    {
        /// <summary>
        /// This is the master switch: when it is false, both listeners get SourceLevels.Off
        /// whatever their own levels are.
        /// </summary>
        [DataMember(Order = 0)] public bool Enabled { get; set; }
        [DataMember(Order = 1)] public string ServiceModelListenerLogFile { get; set; }
        [DataMember(Order = 2)] public SourceLevels ServiceModelListenerSourceLevel { get; set; }
        [DataMember(Order = 3)] public int ServiceModelListenerMaxLogFileSize { get; set; }
        [DataMember(Order = 4)] public int ServiceModelListenerCircularFilesCount { get; set; }
        [DataMember(Order = 5)] public string ServiceModelMessageLoggingListenerLogFile { get; set; }
        [DataMember(Order = 6)] public SourceLevels ServiceModelMessageLoggingListenerSourceLevel { get; set; }
        [DataMember(Order = 7)] public int ServiceModelMessageLoggingListenerMaxLogFileSize { get; set; }
        [DataMember(Order = 8)] public int ServiceModelMessageLoggingListenerCircularFilesCount { get; set; }

        /// <summary>
        /// Передает настройки слушателям, объявленным в конфигурации приложения; выключенная трассировка
        /// или пустое имя файла отключают слушатель.
        /// </summary>
        public void ConfigureTraceListeners()
        {
            Configure(DssXmlWriterTraceListener.GetDssServiceModelListener(), ServiceModelListenerLogFile,
                ServiceModelListenerSourceLevel, ServiceModelListenerMaxLogFileSize, ServiceModelListenerCircularFilesCount);
            Configure(DssXmlWriterTraceListener.GetDssServiceModelMessageLoggingListener(), ServiceModelMessageLoggingListenerLogFile,
                ServiceModelMessageLoggingListenerSourceLevel, ServiceModelMessageLoggingListenerMaxLogFileSize,
                ServiceModelMessageLoggingListenerCircularFilesCount);
        }

        /// <summary>
        /// The null-conditional call skips a listener whose getter returned null, so that listener
        /// is not configured at all.
        /// </summary>
        private void Configure(DssXmlWriterTraceListener listener, string file, SourceLevels level, int maxSize, int count)
        {
            // For example, Enabled true with file "" passes Off, while Enabled true with a file
            // and Verbose passes Verbose. Size and count are passed unchanged even when the level
            // is Off.
            listener?.SetTraceParameters(file, Enabled && !string.IsNullOrEmpty(file) ? level : SourceLevels.Off, maxSize, count);
        }
    }

    /// <summary>
    /// Менеджер конфигурации, содержащий настройки трассировки.
    /// </summary>
    public interface ITracingConfigurationProvider
    {
        TracingConfiguration TracingConfiguration { get; }
    }
}
