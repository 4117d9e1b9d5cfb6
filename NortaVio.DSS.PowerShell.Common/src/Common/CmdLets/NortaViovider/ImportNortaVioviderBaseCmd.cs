/*
 * Reads a NortaVioviderExportData object from InputFile, as ExportNortaVioviderBaseCmd writes it.
 * It passes that object and the password to the manager to import into the provider that
 * ModifyNortaVioviderBaseCmd selected. It then returns that provider re-read as a DTO.
 */
using System.IO;
using System.Management.Automation;
using System.Runtime.Serialization;
using System.Security;
using System.Xml;
using NortaVio.DSS.Common.Cryptography.Data;
using NortaVio.DSS.PowerShell.Common.Objects;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.NortaViovider
{
    /// <summary>
    /// Импортирует КП
    /// </summary>
    public class ImportNortaVioviderBaseCmd : ModifyNortaVioviderBaseCmd
    {
        /// <summary>
        /// Путь к файлу экспорта
        /// </summary>
        [Parameter(Mandatory = true, HelpMessage = "Путь к файлу c экспортированными данными")]
        [ValidateNotNullOrEmpty]
        public string InputFile { get; set; }

        /// <summary>
        /// Пароль защиты для экспортных данных
        /// </summary>
        [Parameter(Mandatory = true, HelpMessage = "Пароль для защиты экспортированных данных")]
        [ValidateNotNull]
        public SecureString Password { get; set; }

        /// <summary>
        /// Обработка КП
        /// </summary>
        protected override NortaVio.DSS.PowerShell.Common.Objects.NortaViovider ProcessNortaViovider(NortaVioviderDescription cpDesc)
        {
            var dcs = new DataContractSerializer(typeof(NortaVioviderExportData));
            NortaVioviderExportData cpImportObject = null;
            // FileMode.Open throws if the file does not exist, before the provider is touched.
            using (var fileToExport = new FileStream(InputFile, FileMode.Open))
            {
                // Для поддержки символа '#' в рамках WWW - требуется (по умолчанию эти символы считаются недопустимыми).
                var xmlReaderSettings = new XmlReaderSettings() { CheckCharacters = false };
                using (var reader = XmlReader.Create(fileToExport, xmlReaderSettings))
                {
                    // If the XML root does not match the serializer's type, ReadObject throws and
                    // the import is never attempted.
                    cpImportObject = (NortaVioviderExportData)dcs.ReadObject(reader);
                }
            }

            // The target is the resolved provider's ID, not anything stored in the file; the final
            // argument is always true here.
            NortaVioviderManager.ImportProvider(cpDesc.ID, cpImportObject, Password, true);

            return ConvertNortaVioviderOjectToDTO(NortaVioviderManager[cpDesc.ID]);
        }
    }
}
