/*
 * Replaces database tables with the contents of a configuration file and then checks the result.
 * The file is parsed first. The current contents of the same tables are read and optionally saved
 * to BackupFile, and the new data is written. The tables are then read again; if their text form
 * differs from the file's, the old data is written back and a DataException is thrown.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Text;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.ConfigurationMigration
{
    public abstract class ImportDssConfigurationBase : DssConfigurationMigrationBase
    {
        [Parameter(Mandatory = true, HelpMessage = "Путь к файлу с конфигурационными данными")]
        [ValidateNotNullOrEmpty]
        public string ConfigFile { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Путь к файлу с резеврными конфигурационными данными")]
        [ValidateNotNullOrEmpty]
        public string BackupFile { get; set; }

        protected override void ProcessRecordOverride()
        {
            base.ProcessRecordOverride();

            if (!File.Exists(ConfigFile))
            {
                throw new FileNotFoundException("Файл '" + ConfigFile + "' не найден.");
            }

            if (!string.IsNullOrEmpty(BackupFile) && !Directory.Exists(Path.GetDirectoryName(BackupFile)))
            {
                throw new FileNotFoundException("Путь или часть пути '" + Path.GetDirectoryName(BackupFile) + "' не найдены.");
            }

            var newDataTables = ReadDataFromFile(ConfigFile);
            var tableNames = newDataTables.Select(dt => dt.TableName).ToList();

            var oldDataTables = ReadDataFromDb(tableNames);

            if (!string.IsNullOrEmpty(BackupFile))
            {
                var upResultString = DataToString(oldDataTables);
                File.WriteAllText(BackupFile, upResultString, Encoding.Unicode);
            }

            WriteDataToDb(newDataTables);

            var newDataTablesInDb = ReadDataFromDb(tableNames);
            // Comparing DataToString output compares text, so a database value such as the integer
            // 5 matches the string 5 read from the file.
            if (DataToString(newDataTables) != DataToString(newDataTablesInDb))
            {
                WriteDataToDb(oldDataTables);

                throw new DataException("Произошла ошибка при записи новых данных.");
            }
        }
    }
}
