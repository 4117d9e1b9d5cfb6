/*
 * Declares WCF web endpoints: two POST operations that take and return bare JSON bodies, and two
 * GET operations that take DSS names from the URL path.
 */
using System.ServiceModel;
using System.ServiceModel.Web;

namespace NortaVio.DSS.MonitoringTool.Service
{
    [ServiceContract]
    interface IWcfMonitoringService
    {
        [OperationContract]
        [WebInvoke(UriTemplate = "/GetLog", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json,
                    BodyStyle = WebMessageBodyStyle.Bare, Method = "POST")]
        DssLogResultContract GetLog(DssGetLogContract logContract);

        [OperationContract]
        [WebInvoke(UriTemplate = "/RunTests", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Bare, Method = "POST")]
        RemoteTestsResultContract RunTests(DssTestsToRunContract testToRun);

        /// <summary>
        /// Declared void, so the contract defines no response body; dssName is the first path
        /// segment.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{dssName}/GetLastTestStatus",
                   Method = "GET",
                   ResponseFormat = WebMessageFormat.Json,
                   RequestFormat = WebMessageFormat.Json)]
        void GetLastTestResult(string dssName);

        /// <summary>
        /// All names arrive as one string, taken from the single path segment after "aggregate".
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/aggregate/{dssNames}/GetLastTestStatus",
           Method = "GET",
           ResponseFormat = WebMessageFormat.Json,
           RequestFormat = WebMessageFormat.Json)]
        void GetLastTestResultAggregated(string dssNames);
    }
}
