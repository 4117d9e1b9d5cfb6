/*
 * Resets the customization through CustomConfigurationManager. The cmdlet takes no parameters of
 * its own and writes nothing to the pipeline.
 */
using System.Management.Automation;
using NortaVio.DSS.Common.Utils;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Customization
{
	/// <summary>
	/// Базовый класс для командлетов сброса кастомизации.
	/// </summary>
	/// <seealso cref="SetCustomizationBaseCmd{TCustomConfiguration}"/>
	public abstract class ResetCustomizationBaseCmd : PSCmdletBase
	{
		protected override PsConfigurationType ConfigurationType => PsConfigurationType.Customization;

		protected override void ProcessRecordOverride()
		{
			var customManager = GetManager<CustomConfigurationManager>();
			// The reset takes no configuration type, unlike the load in the get cmdlet.
			customManager.Reset();
		}
	}
}
