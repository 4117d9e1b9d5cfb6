/*
 * Declares the CRL availability check as an HttpAvailabilityBase subclass that supplies only
 * metadata: the configuration key for the address, its description and display name, licences and
 * test set, with min mode supported.
 */
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Tester.Enums;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
	internal class CrlTest 
        : HttpAvailabilityBase
	{
		#region Fields

		private const string ParamStringName = "CrlAddress";

		private readonly string displayName = "Тест CRL";

		private readonly string friendlyDescription = Properties.Resources.CrlAvailiabilityTestDescription;

		#endregion

		public CrlTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration)
			: base(configSettings, testConfiguration)
		{
		    // pass
		}

		public CrlTest()
		{
			// Для десериализации
		}

		#region HttpAvailabilityBase

		public override string GetFriendlyDescription()
		{
			return friendlyDescription;
		}

		/// <summary>
		/// Hands the base class the parameter key 'CrlAddress', so saved configurations must use
		/// this exact key.
		/// </summary>
		public override string GetUrlParamStringName()
		{
			return ParamStringName;
		}

		public override bool MinModeSupported()
		{
			return true;
		}

		public override LicenceTestType GetLicence()
		{
			// The flags are OR-ed together so the test belongs to all six licence types at once.
			return LicenceTestType.Dss | LicenceTestType.CaRa | LicenceTestType.CaCa | LicenceTestType.Tsp | LicenceTestType.Ocsp | LicenceTestType.Svs;
		}

		#endregion

		public override TestSetType GetTestSet()
		{
			return TestSetType.General;
		}

		public override string GetTestDisplayName()
		{
			return displayName;
		}
	}
}
