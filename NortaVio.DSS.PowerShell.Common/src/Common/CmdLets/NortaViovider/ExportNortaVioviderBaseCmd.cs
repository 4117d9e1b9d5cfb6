/*
 * Asks the manager for a password-protected export of the provider and serializes it into OutFile
 * as UTF-8 XML with DataContractSerializer. It then returns the provider, unchanged, as a DTO.
 * ImportNortaVioviderBaseCmd reads the same NortaVioviderExportData type back.
 */
using System.IO;
using System.Management.Automation;
using System.Runtime.Serialization;
using System.Security;
using System.Text;
using System.Xml;
using NortaVio.DSS.Common.Cryptography.Data;
using NortaVio.DSS.PowerShell.Common.Objects;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.NortaViovider
{
    /// <summary>
    /// Экспорт криптопровайдера
    /// </summary>
    public class ExportNortaVioviderBaseCmd : ModifyNortaVioviderBaseCmd
    {
        /// <summary>
        /// Путь к файлу экспорта
        /// </summary>
        [Parameter(Mandatory = true, HelpMessage = "Путь к файлу для сохранения экспортированных данных")]
        [ValidateNotNullOrEmpty]
        public string OutFile { get; set; }

        /// <summary>
        /// Пароль для защиты экспортных данных
        /// </summary>
        [Parameter(Mandatory = true, HelpMessage = "Пароль для защиты экспортированных данных")]
        [ValidateNotNull]
        public SecureString Password { get; set; }

        /// <summary>
        /// Обработка КП
        /// </summary>
        protected override NortaVio.DSS.PowerShell.Common.Objects.NortaViovider ProcessNortaViovider(NortaVioviderDescription cpDesc)
        {
            // The SecureString is passed straight to the manager and never read here.
            var exportData = NortaVioviderManager.ExportProvider(cpDesc.ID, Password);

            var dcs = new DataContractSerializer(typeof(NortaVioviderExportData));
            // FileMode.Create overwrites an existing file. The file is opened only after
            // ExportProvider returns, so a failed export leaves any existing file as it was.
            using (var fileToExport = new FileStream(OutFile, FileMode.Create))
            {
                using (var writer = new XmlTextWriter(fileToExport, Encoding.UTF8))
                {
                    dcs.WriteObject(writer, exportData);
                    writer.Flush();
                }
            }

            return ConvertNortaVioviderOjectToDTO(NortaVioviderManager[cpDesc.ID]);
        }
    }
}
