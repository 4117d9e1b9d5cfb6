/*
 * Registers a converter plugin for a file extension through a ConverterPluginManager and writes
 * the registration result to the pipeline. Every error the manager reports is written as a warning
 * before the result is output, together with each of its inner exceptions, so one call can both
 * warn and return a value.
 */
using System.Management.Automation;
using NortaVio.DSS.Common.Utils;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.ConverterPlugin
{
    /// <summary>
    /// CmdLet регистрации плагина конвертации в PDF.
    /// </summary>
    public abstract class AddConverterPluginBaseCmd : PSCmdletBase
    {
        #region Properties
        protected override PsConfigurationType ConfigurationType => PsConfigurationType.ConverterPlugin;

        /// <summary>
        /// Passed to GetManager to select the manager; derived cmdlets can override it.
        /// </summary>
        protected virtual string ServiceName => null;

        /// <summary>
        /// Расширение обрабатываемых плагином файлов.
        /// </summary>
        [ValidateNotNullOrEmpty]
        [Parameter(Mandatory = true)]
        [Alias("fe")]
        public string FileExtension { get; set; }

        /// <summary>
        /// Имя сборки, содержащей этот плагин.
        /// </summary>
        [ValidateNotNullOrEmpty]
        [Parameter(Mandatory = true)]
        [Alias("a")]
        public string Assembly { get; set; }

        /// <summary>
        /// Полное имя класса конвертации, реализующегося в этом плагине.<br/>
        /// Например: Common.Utils.Converters.DssConverters.PdfDssConverter.
        /// </summary>
        [ValidateNotNull]
        [Parameter(Mandatory = false)]
        [Alias("cs")]
        public string Classname { get; set; }

        /// <summary>
        /// Приоритет плагина.
        /// </summary>
        [ValidateNotNullOrEmpty]
        [Parameter(Mandatory = false)]
        [Alias("p")]
        public uint Priority { get; set; }

        /// <summary>
        /// Параметры конвертации.
        /// </summary>
        [ValidateNotNullOrEmpty]
        [Parameter(Mandatory = false)]
        [Alias("r")]
        public System.Collections.Hashtable Parameters { get; set; }
        #endregion

        protected override void ProcessRecordOverride()
        {
            var manager = GetManager<ConverterPluginManager>(ServiceName);

            // Classname is optional, so null may be passed here, and Priority is 0 when not given.
            var result = manager.RegisterPlugin(FileExtension, Classname, Assembly, Priority, Parameters);
            if (manager.ErrorMessages != null)
            {
                foreach (var exception in manager.ErrorMessages)
                {
                    // Walks the InnerException chain so nested causes are reported as well.
                    for (var e = exception; e != null; e = e.InnerException)
                    {
                        WriteWarning(e.Message);
                    }
                }
            }
            WriteObject(result);
        }
    }
}
