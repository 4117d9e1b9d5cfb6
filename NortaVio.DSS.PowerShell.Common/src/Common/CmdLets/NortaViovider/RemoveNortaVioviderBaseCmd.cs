/*
 * Removes the provider and returns a description of it as it was just before removal.
 */
using System.Management.Automation;
using NortaVio.DSS.Common.Cryptography.Data;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.NortaViovider
{
    /// <summary>
    /// Удаляет криптопровайдер
    /// </summary>
    public class RemoveNortaVioviderBaseCmd : ModifyNortaVioviderBaseCmd
    {
        /// <summary>
        /// Принудительное отключение КП
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Принудительно удалить криптопровайдер")]
        public SwitchParameter Force { get; set; }

        /// <summary>
        /// Обработка КП
        /// </summary>
        protected override NortaVio.DSS.PowerShell.Common.Objects.NortaViovider ProcessNortaViovider(NortaVioviderDescription cpDesc)
        {
            // The DTO is built before RemoveProvider runs, so the output shows the provider's
            // state prior to removal.
            var result = ConvertNortaVioviderOjectToDTO(NortaVioviderManager[cpDesc.ID]);
            // -Force:$false passes false, the same as omitting the switch.
            if (Force.IsPresent == false)
            {
                NortaVioviderManager.RemoveProvider(cpDesc.ID, false);
            }
            else
            {
                NortaVioviderManager.RemoveProvider(cpDesc.ID, Force.ToBool());
            }

            return result;
        }
    }
}
