/*
 * Supplies a fallback test container whose overrides return fixed values: a no-licence test type,
 * the setup test set and a generic display name.
 */
using NortaVio.DSS.MonitoringTool.Launcher;
using NortaVio.DSS.MonitoringTool.Launcher.Containers;
using NortaVio.DSS.MonitoringTool.Tester.Enums;

namespace NortaVio.DSS.MonitoringTool.Controller.Controls
{
    class DefaultTestContainerControll : TestContainerControlBase
    {
        public override LicenceTestType GetLicence()
        {
            return LicenceTestType.NOLIC_TEST;
        }

        public override TestSetType GetTestSet()
        {
            return TestSetType.SETUP_TEST;
        }

        /// <summary>
        /// A fixed label that does not depend on any container state.
        /// </summary>
        public override string GetContainerDisplayName()
        {
            return "Нетипизированный экземпляр";
        }
    }
}
