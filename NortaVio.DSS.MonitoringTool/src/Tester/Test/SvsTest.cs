/*
 * Availability test built on HttpAvailabilityBase. This class supplies only the display text, the
 * description, the "SvsAddress" parameter key, the licence flags and the test set, and it reports
 * min mode as supported. The request itself is not made here.
 */
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Tester.Results;
using System.Web;
using System.Windows.Forms;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Properties;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    class SvsTest : HttpAvailabilityBase
    {
        private const string ParamStringName = "SvsAddress";

        private readonly string displayName = "Тест Сервиса Проверки Подписи";
        private readonly string friendlyDescription = Resources.SvsAvailiabilityTestDescription;

        #region Methods

        public SvsTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration) 
            : base(configSettings, testConfiguration)
        {

        }

        public SvsTest()
        {

        }

        public override string GetFriendlyDescription()
        {
            return this.friendlyDescription;
        }

        public override string GetUrlParamStringName()
        {
            // The base class gets the parameter key through this override, so changing the
            // constant changes which configuration entry the test reads.
            return ParamStringName;
        }

        public override bool MinModeSupported()
        {
            // Unlike the database connection test, this test reports support for min mode.
            return true;
        }

        public override LicenceTestType GetLicence()
        {
            // The flags are combined with bitwise OR, so the test carries both the Dss and the Svs
            // licence bits, not just one.
            return LicenceTestType.Dss | LicenceTestType.Svs;
        }

        public override TestSetType GetTestSet()
        {
            return TestSetType.General;
        }

        public override string GetTestDisplayName()
        {
            return this.displayName;
        }

        #endregion

    }
}
