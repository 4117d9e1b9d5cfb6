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

	[AdministratorPermission]
	public class TestNortaVioviderBaseCmd : ModifyNortaVioviderBaseCmd
	{
		protected override Objects.NortaViovider ProcessNortaViovider(NortaVio.DSS.Common.Cryptography.Data.NortaVioviderDescription cpDesc)
		{
			System.Exception ex;
			// A failed test rethrows the exception reported by TestProvider, so the cmdlet fails
			// with that provider's own error.
			if (!NortaVioviderManager.TestProvider(cpDesc.ID, out ex))
			{
				throw ex;
			}
			else
			{
				WriteVerbose(string.Format("Провайдер {0} успешно протестирован.", cpDesc.ID));
				return ConvertNortaVioviderOjectToDTO(NortaVioviderManager[cpDesc.ID]);
			}
		}
	}

	/// <summary>
	/// CmdLet получения типов криптопровайдеров.
	/// </summary>
	public class GetNortaVioviderTypeBaseCmd : NortaVioviderBaseCmd
	{
		protected override void ProcessRecordOverride()
		{
			// Enumerates the collection so each provider type goes to the pipeline as a separate
			// object.
			WriteObject(
				NortaVioviderManager.NortaVioviderTypes.Select(x => ConvertNortaVioviderOjectToDTO(x)),
				true);
		}
	}
}
