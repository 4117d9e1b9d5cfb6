/*
 * Moves the provider into the group given by GroupId and returns it re-read from the manager.
 */
using System;
using System.Management.Automation;
using NortaVio.DSS.Common.Cryptography.Data;
using NortaVio.DSS.PowerShell.Common.Objects;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.NortaViovider
{
    /// <summary>
    /// Группирует криптопровайдер
    /// </summary>
    public class GroupNortaVioviderBaseCmd : ModifyNortaVioviderBaseCmd
    {
        /// <summary>
        /// Идентификатор целевой группы КП
        /// </summary>
        [Parameter(Mandatory = true, HelpMessage = "Идентификатор целевой группы криптопровайдеров")]
        [ValidateNotNullOrEmpty]
        public string GroupId { get; set; }

        /// <summary>
        /// Обработка КП
        /// </summary>
        protected override NortaVio.DSS.PowerShell.Common.Objects.NortaViovider ProcessNortaViovider(NortaVioviderDescription cpDesc)
        {
            // GroupId is a string parsed with new Guid, so text that is not a GUID throws
            // FormatException before the manager is called.
            NortaVioviderManager.GroupProvider(cpDesc.ID, new Guid(GroupId));
            return ConvertNortaVioviderOjectToDTO(NortaVioviderManager[cpDesc.ID]);
        }
    }
}
