/*
 * Exports chosen configuration groups of the database to a UTF-16 text file. A derived class maps
 * each ConfigTypesT enum value to its table names. ProcessRecordOverride picks the enum values
 * from the parameter set and collects their tables in that order. It then reads those tables with
 * ReadDataFromDb and writes the DataToString text to OutFile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Text;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.ConfigurationMigration
{
    public abstract class ExportDssConfigurationBase<ConfigTypesT> : DssConfigurationMigrationBase where ConfigTypesT : struct
    {
        /// <summary>
        /// Every enum value that can be selected needs an entry, since the lookup below uses the
        /// indexer and throws on a missing key.
        /// </summary>
        protected abstract Dictionary<ConfigTypesT, string[]> TablesByConfigType { get; }

        [Parameter(Mandatory = false, HelpMessage = "Типы конфигураций для экспорта", ParameterSetName = "ImportConfigurationInclude")]
        [ValidateNotNullOrEmpty]
        public ConfigTypesT[] Include { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Типы конфигураций, которые следует исключить из экспорта", ParameterSetName = "ImportConfigurationExclude")]
        [ValidateNotNullOrEmpty]
        public ConfigTypesT[] Exclude { get; set; }

        [Parameter(Mandatory = true, HelpMessage = "Путь к выходному файлу с конфигурационными данными")]
        [Parameter(ParameterSetName = "DefaultParamSet")]
        [Parameter(ParameterSetName = "ImportConfigurationInclude")]
        [Parameter(ParameterSetName = "ImportConfigurationExclude")]
        [ValidateNotNullOrEmpty]
        public string OutFile { get; set; }

        protected override void ProcessRecordOverride()
        {
            base.ProcessRecordOverride();

            // Only the folder is checked; the file itself is created or overwritten by
            // File.WriteAllText.
            if (!Directory.Exists(Path.GetDirectoryName(OutFile)))
            {
                throw new FileNotFoundException("Путь или часть пути '" + Path.GetDirectoryName(OutFile) + "' не найдены.");
            }

            List<ConfigTypesT> types;
            // Example with enum values A, B and C: -Include B gives B, -Exclude B gives A and C,
            // and with neither the default set gives A, B and C.
            switch (ParameterSetName)
            {
                case "ImportConfigurationInclude":
                    types = Include.ToList();
                    break;
                case "ImportConfigurationExclude":
                    types = new List<ConfigTypesT>(Enum.GetValues(typeof(ConfigTypesT)).Cast<ConfigTypesT>());
                    if (Exclude != null)
                    {
                        types.RemoveAll(c => Exclude.Contains(c));
                    }
                    break;
                default:
                    types = new List<ConfigTypesT>(Enum.GetValues(typeof(ConfigTypesT)).Cast<ConfigTypesT>());
                    break;
            }

            var tablesNames = new List<string>();
            foreach (var type in types)
            {
                tablesNames.AddRange(TablesByConfigType[type]);
            }

            var result = ReadDataFromDb(tablesNames);
            var resultString = DataToString(result);

            // Encoding.Unicode writes UTF-16 with a byte order mark, which File.ReadAllLines
            // recognizes when the file is imported.
            File.WriteAllText(OutFile, resultString, Encoding.Unicode);
        }

        protected override void OnConfigurationChanged()
        {
        }
    }
}
