using System.ServiceModel;
using System.ServiceModel.Web;

namespace NortaVio.DSS.MonitoringTool.Service
{
    [ServiceContract]
    interface IWcfMonitoringService
    {
        [OperationContract]
        DssLogResultContract GetLog(DssGetLogContract logContract);

        [OperationContract]
        RemoteTestsResultContract RunTests(DssTestsToRunContract testToRun);

        /// <summary>
        /// Declared as void, so callers get no result back through this contract.
        /// </summary>
        [OperationContract]
        void GetLastTestResult(string dssName);

        /// <summary>
        /// Takes all names as one string.
        /// </summary>
        [OperationContract]
        void GetLastTestResultAggregated(string dssNames);
    }
}
