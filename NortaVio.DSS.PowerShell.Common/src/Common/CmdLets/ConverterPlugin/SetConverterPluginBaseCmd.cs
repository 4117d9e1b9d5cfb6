/*
 * Changes the conversion parameters of one registered converter plugin by unregistering it and
 * registering it again with the same class, assembly and priority. The converter is found by
 * extension and, when several exist, by class and assembly name. Parameters are merged into the
 * existing ones or, with Override, replace them. Errors from the manager are then written as
 * warnings.
 */
using System;
using System.Collections;
using System.Linq;
using System.Management.Automation;
using NortaVio.DSS.Common.Utils;
using NortaVio.DSS.Common.Utils.Converters;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.ConverterPlugin
{
    /// <summary>
    /// CmdLet настройки плагина конвертации в PDF.
    /// </summary>
    public abstract class SetConverterPluginBaseCmd : PSCmdletBase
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
        public string FileExtension { get; set; }

        /// <summary>
        /// Полное имя класса конвертации, реализующегося в этом плагине.
        /// </summary>
        [ValidateNotNull]
        [Parameter(Mandatory = false)]
        public string Classname { get; set; }

        /// <summary>
        /// Имя сборки, содержащей этот плагин.
        /// </summary>
        [ValidateNotNull]
        [Parameter(Mandatory = false)]
        public string Assembly { get; set; }

        /// <summary>
        /// Параметры конвертации.
        /// </summary>
        [ValidateNotNull]
        [Parameter(Mandatory = true)]
        public Hashtable Parameters { get; set; }

        /// <summary>
        /// Полностью заменить все параметры конвертера.
        /// </summary>
        [Parameter(Mandatory = false)]
        public SwitchParameter Override { get; set; }

        #endregion

        protected override void ProcessRecordOverride()
        {
            var manager = GetManager<ConverterPluginManager>(ServiceName);
            // Matches the extension with an invariant-culture, case-insensitive comparison; a
            // missing type or one without converters is an error.
            var db = manager.DocumentTypes.FirstOrDefault(x => x.Extension.Equals(FileExtension, StringComparison.InvariantCultureIgnoreCase));
            if (db == null || db.Converters == null || db.Converters.Count == 0)
            {
                throw new ArgumentException("Плагинов для расширения " + FileExtension + " не найдено");
            }

            DssConverter converter = null;
            // With a single converter, Classname and Assembly are not needed and are not compared.
            if (db.Converters.Count > 1)
            {
                // With several converters both names are required to pick one, and each is matched
                // ignoring case.
                if (string.IsNullOrEmpty(Classname) || string.IsNullOrEmpty(Assembly))
                {
                    throw new ArgumentException(
                        "Для расширения " + FileExtension + " зарегистрированно более одного плагина. Требуется указать значение параметров Classname и Assembly");
                }

                converter =
                    db.Converters.FirstOrDefault(
                        x => x.AssemblyName.Equals(Assembly, StringComparison.CurrentCultureIgnoreCase) &&
                             x.ClassName.Equals(Classname, StringComparison.CurrentCultureIgnoreCase));
                if (converter == null)
                {
                    throw new ArgumentException("Плагинов для расширения " + FileExtension + " " + Classname + "," + Assembly + " не найдено");
                }
            }
            else
            {
                converter = db.Converters.First();
            }

            // The old registration is removed here, and RegisterPlugin below adds it back with the
            // updated parameters.
            manager.UnregisterPlugin(FileExtension, converter.ClassName, converter.AssemblyName);
            // -Override:$false is treated like omitting the switch. With Override, existing
            // {a=1,b=2} and Parameters @{b=3;c=4} give {b=3,c=4}.
            if (Override.IsPresent && Override.ToBool())
            {
                // CommonUtil.HashtableToDictionary converts the PowerShell hashtable, and copying
                // it into a new Dictionary gives the converter its own instance.
                converter.Parameters = new System.Collections.Generic.Dictionary<string, string>(CommonUtil.HashtableToDictionary(Parameters));
            }
            else
            {
                // Without Override the same input gives {a=1,b=3,c=4}: keys already present are
                // overwritten, new keys are added, and a converter with no parameters starts a new
                // dictionary from the first key.
                foreach (var kvp in CommonUtil.HashtableToDictionary(Parameters))
                {
                    if (converter.Parameters == null)
                    {
                        converter.Parameters = new System.Collections.Generic.Dictionary<string, string>
                        {
                            {kvp.Key, kvp.Value}
                        };
                    }
                    else if (converter.Parameters.ContainsKey(kvp.Key))
                    {
                        converter.Parameters[kvp.Key] = kvp.Value;
                    }
                    else
                    {
                        converter.Parameters.Add(kvp.Key, kvp.Value);
                    }
                }
            }

            // Priority is carried over unchanged, and the merged dictionary is passed back as a
            // Hashtable, the type RegisterPlugin takes.
            converter = manager.RegisterPlugin(FileExtension, converter.ClassName, converter.AssemblyName, converter.Priority, new Hashtable(converter.Parameters));
            if (manager.ErrorMessages != null)
            {
                foreach (var exception in manager.ErrorMessages)
                {
                    // Each error's inner exceptions are reported too, as in the other converter
                    // plugin cmdlets.
                    for (Exception e = exception; e != null; e = e.InnerException)
                    {
                        WriteWarning(e.Message);
                    }
                }
            }
        }

        public void SetPluginSettings(int pluginId)
        {
        }
    }
}
