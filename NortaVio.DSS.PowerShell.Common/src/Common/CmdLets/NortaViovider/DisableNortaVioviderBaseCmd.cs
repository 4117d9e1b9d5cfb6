/*
 * Disables the provider resolved by ModifyNortaVioviderBaseCmd and returns its state re-read from
 * the manager.
 */
using System.Management.Automation;
using NortaVio.DSS.Common.Cryptography.Data;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.NortaViovider
{
    /// <summary>
    /// Отключает КП
    /// </summary>
    public class DisableNortaVioviderBaseCmd : ModifyNortaVioviderBaseCmd
    {
        /// <summary>
        /// Принудительное отключение КП
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Принудительно отключить криптопровайдер")]
        public SwitchParameter Force { get; set; }

        /// <summary>
        /// Обработка КП
        /// </summary>
        protected override NortaVio.DSS.PowerShell.Common.Objects.NortaViovider ProcessNortaViovider(NortaVioviderDescription cpDesc)
        {
            // Without -Force the manager gets false; with it the switch value is passed, so
            // -Force:$false also ends up as false.
            if (Force.IsPresent == false)
            {
                NortaVioviderManager.DisableProvider(cpDesc.ID, false);
            }
            else
            {
                NortaVioviderManager.DisableProvider(cpDesc.ID, Force.ToBool());
            }

            // Re-read after disabling so the returned IsEnabled reflects the change.
            var cpDescModif = NortaVioviderManager[cpDesc.ID];
            return ConvertNortaVioviderOjectToDTO(cpDescModif);
        }
    }
}
