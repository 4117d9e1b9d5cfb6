/*
 * Lists crypto providers as DTOs: every provider, or in the ID parameter set only those whose ID
 * equals -ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using NortaVio.DSS.Common.Cryptography.Data;
using NortaVio.DSS.PowerShell.Common.Objects;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.NortaViovider
{
    /// <summary>
    /// Метод базового командлета получения информации о криптопровайдерах
    /// </summary>
    public class GetNortaVioviderBaseCmd : NortaVioviderBaseCmd
    {
        /// <summary>
        /// Идентификатор криптопровайдера
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Идентификатор криптопровайдера", ParameterSetName = "ObjectNameOrIdParamSet")]
        public Guid ID { get; set; }

        /// <summary>
        /// Обработка команды
        /// </summary>
        protected override void ProcessRecordOverride()
        {
            IEnumerable<NortaVioviderDescription> cpDescCollection = null;

            // Only the ObjectNameOrIdParamSet set filters; any other parameter set name lists
            // every provider.
            switch (ParameterSetName)
            {
                case "ObjectNameOrIdParamSet":
                {
                    // An ID that matches nothing yields an empty sequence, so nothing is written
                    // and no error is raised.
                    cpDescCollection = NortaVioviderManager.NortaVioviderDescriptions.Where(x => x.ID == ID);
                    break;
                }
                default:
                {
                    cpDescCollection = NortaVioviderManager.NortaVioviderDescriptions;
                    break;
                }
            }

            // enumerateCollection: true emits each DTO as its own pipeline object, and the
            // conversion runs lazily as the sequence is enumerated.
            WriteObject(cpDescCollection.Select(x => ConvertNortaVioviderOjectToDTO(x)),
                        enumerateCollection: true);
        }
    }
}
