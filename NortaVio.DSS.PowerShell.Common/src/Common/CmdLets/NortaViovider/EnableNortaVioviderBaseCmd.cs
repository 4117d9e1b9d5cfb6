using NortaVio.DSS.Common.Cryptography.Data;
using NortaVio.DSS.PowerShell.Common.Objects;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.NortaViovider
{
    /// <summary>
    /// Включает КП
    /// </summary>
    public class EnableNortaVioviderBaseCmd : ModifyNortaVioviderBaseCmd
    {
        /// <summary>
        /// Обработка КП
        /// </summary>
        protected override NortaVio.DSS.PowerShell.Common.Objects.NortaViovider ProcessNortaViovider(NortaVioviderDescription cpDesc)
        {
            // Тут может выскочить исключение вормата InvalidOperationException - наследники должны ловить исключения и пр-допустимым образом обработать.
            NortaVioviderManager.EnableProvider(cpDesc.ID);

            // И только затем - можно производить какие - то еще вызовы.
            var cpDescModif = NortaVioviderManager[cpDesc.ID];
            // The provider is re-read only after enabling succeeds. If EnableProvider throws, no
            // output object is written.
            return ConvertNortaVioviderOjectToDTO(cpDescModif);
        }
    }
}
