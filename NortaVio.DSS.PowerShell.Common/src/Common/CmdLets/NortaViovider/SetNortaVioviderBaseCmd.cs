/*
 * Applies each optional change the caller gave to an existing provider, one manager call per
 * change, and then returns the provider re-read. Options left out are not touched, so a call with
 * only -ID or a piped object changes nothing and just returns the current state.
 */
using System.Management.Automation;
using NortaVio.DSS.Common.Cryptography.Data;
using NortaVio.DSS.Common.Cryptography.Enums;
using NortaVio.DSS.PowerShell.Common.Objects;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.NortaViovider
{
    /// <summary>
    /// Базовый метод для командлета SetNortaViovider
    /// </summary>
    public class SetNortaVioviderBaseCmd : ModifyNortaVioviderBaseCmd
    {
        /// <summary>
        /// Имя контейнера с мастер-ключом
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Имя контейнера с мастер-ключем")]
        [Alias("m")]
        [ValidateNotNullOrEmpty]
        public string MasterKeyName { get; set; }

        /// <summary>
        /// Описание, которое задано для криптопровайдера
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Описание криптопровайдера для отображения в UI")]
        [Alias("d")]
        [ValidateNotNullOrEmpty]
        public string Description { get; set; }

        /// <summary>
        /// Порядок отображения криптопровайдера
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Порядок отображения")]
        [ValidateRange(0, int.MaxValue)]
        public int? Order { get; set; }

        /// <summary>
        /// Синхронизировать время жизни мастер-ключа с текущей конфигурацией
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Синхронизировать время жизни мастер ключа с конфигурацией")]
        public SwitchParameter SyncKeyLifeTime { get; set; }

        /// <summary>
        /// Сделать неэкспортируемым ключ
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Преобразовать ключ в неэкспортируемый")]
        public SwitchParameter NotExportable { get; set; }

        /// <summary>
        /// Обработка КП
        /// </summary>
        protected override NortaVio.DSS.PowerShell.Common.Objects.NortaViovider ProcessNortaViovider(NortaVioviderDescription cpDesc)
        {
            // ValidateNotNullOrEmpty keeps empty strings out, so an empty value here only means
            // the option was omitted. The calls are independent: if one throws, the earlier ones
            // stay applied and the later ones are skipped.
            if (string.IsNullOrEmpty(MasterKeyName) == false)
            {
                NortaVioviderManager.SetMasterKeyName(cpDesc.ID, MasterKeyName);
            }

            if (string.IsNullOrEmpty(Description) == false)
            {
                NortaVioviderManager.SetDescription(cpDesc.ID, Description);
            }

            // Order is nullable, so 0 is a valid order that differs from omitting it.
            if (Order != null)
            {
                NortaVioviderManager.SetOrder(cpDesc.ID, Order.Value);
            }

            // A switch given as -SyncKeyLifeTime:$false is present but false, so it does nothing;
            // -NotExportable below follows the same rule.
            if (SyncKeyLifeTime.IsPresent)
            {
                if (SyncKeyLifeTime.ToBool())
                {
                    NortaVioviderManager.SyncKeyLifeTimeWithConfiguration(cpDesc.ID);
                }
            }

            if (NotExportable.IsPresent)
            {
                if (NotExportable.ToBool())
                {
                    NortaVioviderManager.SetNotExportable(cpDesc.ID);
                }
            }

            // Re-read after all updates so the output reflects every change made above.
            return ConvertNortaVioviderOjectToDTO(NortaVioviderManager[cpDesc.ID]);
        }
    }
}
