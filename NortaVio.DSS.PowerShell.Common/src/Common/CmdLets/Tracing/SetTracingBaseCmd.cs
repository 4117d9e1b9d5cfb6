using NortaVio.DSS.Common.Utils.Configuration;
using System.Diagnostics;
using System.Management.Automation;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Tracing
{
    /// <summary>
    /// Базовый класс для командлетов, задающих параметры трасировки
    /// </summary>
    public class SetTracingBaseCmd : TracingBaseCmd
    {
        /// <summary>
        /// Получает или устанавливает путь к файлу трассировки, создаваемому слушателем CC.DSSFileListener, реагирующим на события из источника System.ServiceModel.
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Путь к файлу с трассировкой из источника System.ServiceModel")]
        public string ServiceModelListenerLogFile { get; set; }

        /// <summary>
        /// Получает или устанавливает уровень трассировки слушателя CC.DSSFileListener, реагирующего на события из источника System.ServiceModel.
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Уровень трассировки из источника System.ServiceModel")]
        public SourceLevels? ServiceModelListenerSourceLevel { get; set; }
        
        /// <summary>
        /// Получает или устанавливает максимальный размер файла трассировки.
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Максимальный размер файла трассировки из источника System.ServiceModel")]
        [ValidateRange(5000000, 50000000)]
        public int? ServiceModelListenerMaxLogFileSize { get; set; }

        /// <summary>
        /// Получает или устанавливает количество перезаписываемых файлов трассировки.
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Количество перезаписываемых файлов трассировки из источника System.ServiceModel")]
        [ValidateRange(0, int.MaxValue)]
        public int? ServiceModelListenerCircularFilesCount { get; set; }

        /// <summary>
        /// Получает или устанавливает путь к файлу трассировки, создаваемому слушателем CC.DSSFileListener, реагирующим на события из источника System.ServiceModel.MessageLogging.
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Путь к файлу с трассировкой из источника System.ServiceModel.MessageLogging")]
        public string ServiceModelMessageLoggingListenerLogFile { get; set; }

        /// <summary>
        /// Получает или устанавливает уровень трассировки слушателя CC.DSSFileListener, реагирующего на события из источника System.ServiceModel.MessageLogging.
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Уровень трассировки из источника System.ServiceModel.MessageLogging")]
        [ValidateNotNull]
        public SourceLevels? ServiceModelMessageLoggingListenerSourceLevel { get; set; }

        /// <summary>
        /// Получает или устанавливает максимальный размер файла трассировки.
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Максимальный размер файла трассировки из источника System.ServiceModel.MessageLogging")]
        [ValidateRange(5000000, 50000000)]
        public int? ServiceModelMessageLoggingListenerMaxLogFileSize { get; set; }

        /// <summary>
        /// Получает или устанавливает количество перезаписываемых файлов трассировки.
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Количество перезаписываемых файлов трассировки из источника System.ServiceModel.MessageLogging")]
        [ValidateRange(0, int.MaxValue)]
        public int? ServiceModelMessageLoggingListenerCircularFilesCount { get; set; }

        /// <summary>
        /// Преобразует объект конвейера.
        /// </summary>
        /// <param name="tracingConfiguration">Конфигурация трассировки для применения изменений.</param>
        protected override void ApplyChanges(TracingConfiguration tracingConfiguration)
        {
            // The file path is written only when it was passed; a blank or whitespace-only path
            // is stored as null.
            if (this.ServiceModelListenerLogFile != null)
            {
                tracingConfiguration.ServiceModelListenerLogFile = string.IsNullOrWhiteSpace(this.ServiceModelListenerLogFile) ? null : this.ServiceModelListenerLogFile;
            }

            // A level, size or file count is written only when it was passed, so an omitted
            // parameter keeps the value already in the configuration.
            if (this.ServiceModelListenerSourceLevel != null)
            {
                tracingConfiguration.ServiceModelListenerSourceLevel = this.ServiceModelListenerSourceLevel.Value;
            }

            if (this.ServiceModelListenerMaxLogFileSize != null)
            {
                // The parameter is validated to 5000000..50000000, so only values in that range
                // can reach the configuration.
                tracingConfiguration.ServiceModelListenerMaxLogFileSize = this.ServiceModelListenerMaxLogFileSize.Value;
            }

            if (this.ServiceModelListenerCircularFilesCount != null)
            {
                // Zero passes validation, and negative counts are rejected before this method
                // runs.
                tracingConfiguration.ServiceModelListenerCircularFilesCount = this.ServiceModelListenerCircularFilesCount.Value;
            }

            // The same rule applies here: a passed blank message logging path becomes null, and an
            // omitted one keeps the stored value.
            if (this.ServiceModelMessageLoggingListenerLogFile != null)
            {
                tracingConfiguration.ServiceModelMessageLoggingListenerLogFile = string.IsNullOrWhiteSpace(this.ServiceModelMessageLoggingListenerLogFile) ? null : this.ServiceModelMessageLoggingListenerLogFile;
            }

            if (this.ServiceModelMessageLoggingListenerSourceLevel != null)
            {
                // ValidateNotNull only rejects an explicit null, so an omitted level still leaves
                // the stored value unchanged.
                tracingConfiguration.ServiceModelMessageLoggingListenerSourceLevel = this.ServiceModelMessageLoggingListenerSourceLevel.Value;
            }

            if (this.ServiceModelMessageLoggingListenerMaxLogFileSize != null)
            {
                tracingConfiguration.ServiceModelMessageLoggingListenerMaxLogFileSize = this.ServiceModelMessageLoggingListenerMaxLogFileSize.Value;
            }

            if (this.ServiceModelMessageLoggingListenerCircularFilesCount != null)
            {
                tracingConfiguration.ServiceModelMessageLoggingListenerCircularFilesCount = this.ServiceModelMessageLoggingListenerCircularFilesCount.Value;
            }
        }
    }
}
