/*
 * Declares how a test node takes and returns its TestConfiguration, gives and matches its name,
 * sets readiness and exposes enabled.
 */
using NortaVio.DSS.MonitoringTool.Configuration;

namespace NortaVio.DSS.MonitoringTool.Tester.Interfaces
{
    public interface ITestNode
    {
        void LoadTestData(TestConfiguration testProps);

        TestConfiguration GetTestData();

        bool CheckName(string name);

        void ChangeReadyStatus(bool isReady);

        string GetName();

        bool IsEnabled { get; set; }
    }
}
