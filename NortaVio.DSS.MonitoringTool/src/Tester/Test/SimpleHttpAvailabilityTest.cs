/*
 * Reuses HttpAvailabilityBase to check a configured web service, supplying only its display name,
 * description, licence set, test set and parameter key.
 */
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Enums;

namespace NortaVio.DSS.MonitoringTool.Tester.Test {

	/// <summary>
	///     Тест доступности указанной веб-cлужбы
	/// </summary>
	internal class SimpleHttpAvailabilityTest : HttpAvailabilityBase {

		public SimpleHttpAvailabilityTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration)
			: base(configSettings, testConfiguration) {
		}

		public SimpleHttpAvailabilityTest() {
		}

		public override string GetFriendlyDescription() {
			return friendlyDescription;
		}

		/// <summary>
		/// The address is stored under the key Address, and the base class obtains this key through
		/// this override.
		/// </summary>
		public override string GetUrlParamStringName() {
			return ParamStringName;
		}

		public override bool MinModeSupported() {
			return true;
		}

		/// <summary>
		/// The same six licence flags as the other general tests are combined with bitwise OR into
		/// one value.
		/// </summary>
		public override LicenceTestType GetLicence() {
			return LicenceTestType.Dss | LicenceTestType.CaRa | LicenceTestType.CaCa | LicenceTestType.Tsp | LicenceTestType.Ocsp | LicenceTestType.Svs;
		}

		public override TestSetType GetTestSet() {
			return TestSetType.General;
		}

		public override string GetTestDisplayName() {
			return displayName;
		}

		private readonly string displayName = "Тест доступности указанной веб-cлужбы";

		private readonly string friendlyDescription = Resources.HttpAvailabilityTestDescription;

		private const string ParamStringName = "Address";
	}
}
