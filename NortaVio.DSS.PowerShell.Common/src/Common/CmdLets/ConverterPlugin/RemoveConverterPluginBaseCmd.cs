using System.Management.Automation;
using NortaVio.DSS.Common.Utils;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.ConverterPlugin
{
    /// <summary>
    /// CmdLet удаления плагина конвертации в PDF.
    /// </summary>
    public abstract class RemoveConverterPluginBaseCmd : PSCmdletBase
    {
        #region Fields
        #endregion

        #region Properties

        protected override PsConfigurationType ConfigurationType => PsConfigurationType.ConverterPlugin;

        protected virtual string ServiceName => null;

        /// <summary>
        /// Расширение обрабатываемых плагином файлов.
        /// </summary>
        [ValidateNotNull]
        [Parameter(Mandatory = true)]
        [Alias("fe")]
        public string FileExtension { get; set; }

        /// <summary>
        /// Полное имя класса конвертации.
        /// </summary>
        [ValidateNotNull]
        [Parameter(Mandatory = true)]
        [Alias("cs")]
        public string Classname { get; set; }

        /// <summary>
        /// Имя сборки с плагином конвертации.
        /// </summary>
        [ValidateNotNull]
        [Parameter(Mandatory = true)]
        [Alias("a")]
        public string Assembly { get; set; }
        #endregion
        /// <summary>
        /// Removes the plugin identified by extension, class name and assembly; all three
        /// parameters are mandatory.
        /// </summary>
        protected override void ProcessRecordOverride()
        {
            var manager = GetManager<ConverterPluginManager>(ServiceName);
            manager.UnregisterPlugin(FileExtension, Classname, Assembly);
        }
    }
}
