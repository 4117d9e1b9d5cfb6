/*
 * Lists registered converter plugins from a ConverterPluginManager. Manager errors and their inner
 * exceptions are written as warnings first. With FileExtension, the converters of the matching
 * document type are output; without it, all document types are output, each collection enumerated
 * item by item. An empty result produces a warning instead of output.
 */
using System.Linq;
using System.Management.Automation;
using NortaVio.DSS.Common.Utils;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.ConverterPlugin
{
    /// <summary>
    /// CmdLet получения плагинов конвертации.
    /// </summary>
    public abstract class GetConverterPluginBaseCmd : PSCmdletBase
    {
        #region Properties
        
        /// <summary>
        /// Расширение обрабатываемых плагином файлов.
        /// </summary>
        [ValidateNotNull]
        [Parameter(Mandatory = false)]
        public string FileExtension { get; set; }

        protected override PsConfigurationType ConfigurationType => PsConfigurationType.ConverterPlugin;

        protected virtual string ServiceName => null;
        #endregion

        #region Constructors
        #endregion

        #region Methods
        protected override void ProcessRecordOverride()
        {
            var manager = GetManager<ConverterPluginManager>(ServiceName);
            if (manager.ErrorMessages != null)
            {
                foreach (var exception in manager.ErrorMessages)
                {
                    for (var e = exception; e != null; e = e.InnerException)
                    {
                        WriteWarning(e.Message);
                    }
                }
            }

            // An empty string passes ValidateNotNull and is treated like an omitted extension,
            // listing everything.
            if (!string.IsNullOrEmpty(FileExtension))
            {
                // Extensions match ordinally ignoring case, so pdf finds a type registered as PDF;
                // only the first match is used.
                var db = manager.DocumentTypes.FirstOrDefault(x => string.Equals(x.Extension, FileExtension, System.StringComparison.OrdinalIgnoreCase));
                if (db != null && db.Converters.Any())
                {
                    // True enumerates the collection, so each converter becomes a separate
                    // pipeline object.
                    WriteObject(db.Converters, true);
                }
                else
                {
                    WriteWarning("Не зарегистрировано ни одного плагина с расширением " + FileExtension + ".");
                }
            }
            else
            {
                if (manager.DocumentTypes.Any())
                {
                    WriteObject(manager.DocumentTypes, true);
                }
                else
                {
                    WriteWarning("Не зарегистрировано ни одного плагина.");
                }
            }
        }
        #endregion
    }
}
