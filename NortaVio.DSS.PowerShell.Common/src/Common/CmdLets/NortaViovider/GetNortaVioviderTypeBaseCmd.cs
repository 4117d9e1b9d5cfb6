#region Usings
using System.Linq;
using NortaVio.DSS.PowerShell.Common.Objects;
#endregion

namespace NortaVio.DSS.PowerShell.Common.CmdLets.NortaViovider
{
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
