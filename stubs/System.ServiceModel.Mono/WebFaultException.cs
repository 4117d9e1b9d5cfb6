// Stand-in for System.ServiceModel.Web.WebFaultException<T>, which Mono 6.8 lacks. Compiled as source
// into NortaVio.DSS.MonitoringTool: the fault carries its detail and HTTP status code; the status code is
// set on the current web response as WCF's web host does.
using System.Net;

namespace System.ServiceModel.Web
{
    public class WebFaultException<T> : FaultException<T>
    {
        public WebFaultException(T detail, HttpStatusCode statusCode)
            : base(detail)
        {
            this.StatusCode = statusCode;
            if (WebOperationContext.Current != null)
            {
                WebOperationContext.Current.OutgoingResponse.StatusCode = statusCode;
            }
        }

        public HttpStatusCode StatusCode { get; }
    }
}
