/*
 * Loads the stored customization for the type argument TCustomConfiguration through
 * CustomConfigurationManager and writes the loaded object to the pipeline, so a concrete subclass
 * only has to close the generic type.
 */
using System.Management.Automation;
using NortaVio.DSS.Common.Utils;
using NortaVio.DSS.Common.Utils.CustomConfiguration;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Customization
{
	/// <summary>
	/// Базовый класс для командлетов получения параметров кастомизации.
	/// </summary>
	/// <typeparam name="TCustomConfiguration">Тип конфигурации кастомизации.</typeparam>
	public abstract class GetCustomizationBaseCmd<TCustomConfiguration> : PSCmdletBase
		where TCustomConfiguration : ICustomConfiguration
	{
		protected override PsConfigurationType ConfigurationType => PsConfigurationType.Customization;

		protected override void ProcessRecordOverride()
		{
			var customManager = GetManager<CustomConfigurationManager>();
			// The configuration type is taken from the generic argument at run time, so every
			// subclass that closes the generic type loads its own configuration without extra
			// parameters.
			var result = customManager.LoadConfiguration(typeof(TCustomConfiguration));
			// Without the enumerate flag the loaded configuration goes out as a single pipeline
			// object, even if it implements a collection.
			WriteObject(result);
		}
	}
}
