/*
 * Copies an existing provider under a new name through the provider manager and returns the copy
 * as a DTO; ModifyNortaVioviderBaseCmd resolves which provider cpDesc is.
 */
using System;
using System.Management.Automation;
using NortaVio.DSS.Common.Cryptography.Data;
using NortaVio.DSS.PowerShell.Common.Objects;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.NortaViovider
{
    /// <summary>
    /// Копирует криптопровайдер
    /// </summary>
    public class CopyNortaVioviderBaseCmd : ModifyNortaVioviderBaseCmd
    {
        /// <summary>
        /// Имя крипто-провайдера
        /// </summary>
        [Parameter(Mandatory = true, HelpMessage = "Отображаемое имя нового криптопровайдера")]
        [Alias("n")]
        [ValidateNotNullOrEmpty]
        public String NewProvName { get; set; }

        /// <summary>
        /// Обработка КП
        /// </summary>
        protected override NortaVio.DSS.PowerShell.Common.Objects.NortaViovider ProcessNortaViovider(NortaVioviderDescription cpDesc)
        {
            // CopyNortaViovider takes the source's GroupID, not its ID, and returns the new
            // provider's Guid, which is then used to read the copy back.
            var cpGuid = NortaVioviderManager.CopyNortaViovider(cpDesc.GroupID, NewProvName);
            var cpNew = NortaVioviderManager[cpGuid];

            try
            {
                GrantAccessToMasterKey(cpNew);
            }
            catch (Exception exc)
            {
                // The copy already exists at this point, so a failure to grant key access does not
                // fail the command. Each message in the exception chain, outermost first, becomes
                // a warning, and the DTO is still returned.
                for (var e = exc; e != null; e = e.InnerException)
                {
                    WriteWarning(e.Message);
                }
            }

            return ConvertNortaVioviderOjectToDTO(cpNew);
        }
    }
}
