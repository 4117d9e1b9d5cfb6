#region Usings
using System.Linq;
using NortaVio.DSS.PowerShell.Common.Objects;
#endregion

namespace NortaVio.DSS.PowerShell.Common.CmdLets.NortaViovider
{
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
}
