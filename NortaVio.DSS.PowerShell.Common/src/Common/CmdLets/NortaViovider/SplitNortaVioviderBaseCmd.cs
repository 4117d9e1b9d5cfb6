#region Usings
using System.Linq;
using NortaVio.DSS.PowerShell.Common.Objects;
#endregion

namespace NortaVio.DSS.PowerShell.Common.CmdLets.NortaViovider
{

	public class SplitNortaVioviderBaseCmd : ModifyNortaVioviderBaseCmd
	{
		protected override Objects.NortaViovider ProcessNortaViovider(NortaVio.DSS.Common.Cryptography.Data.NortaVioviderDescription cpDesc)
		{
			// Ungroups the provider, then reads it back by the same ID so the returned object
			// shows its state after the split.
			NortaVioviderManager.UngroupProvider(cpDesc.ID);
			return ConvertNortaVioviderOjectToDTO(NortaVioviderManager[cpDesc.ID]);
		}
	}
}
