// Stand-in for System.ServiceModel.Web.WebFaultException<T>, which Mono 6.8 lacks. Compiled as source
// into NortaVio.DSS.MonitoringTool: the fault carries its detail and HTTP status code. As WCF's web host does
// for a JSON operation, the response has the fault's status code and its body is the detail serialized as
// JSON: Mono's web host has no such handler, so the fault adds one to the channel dispatcher of the current
// operation (Mono asks the dispatcher's error handlers for the fault message).
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace System.ServiceModel.Web
{
    public class WebFaultException<T> : FaultException<T>, IWebFaultException
    {
        public WebFaultException(T detail, HttpStatusCode statusCode)
            : base(detail)
        {
            this.StatusCode = statusCode;
            var errorHandlers = OperationContext.Current?.EndpointDispatcher?.ChannelDispatcher?.ErrorHandlers;
            if (errorHandlers != null && !errorHandlers.OfType<WebFaultErrorHandler>().Any())
            {
                errorHandlers.Add(new WebFaultErrorHandler());
            }
        }

        public HttpStatusCode StatusCode { get; }

        object IWebFaultException.DetailObject => Detail;

        Type IWebFaultException.DetailType => typeof(T);
    }

    internal interface IWebFaultException
    {
        object DetailObject { get; }

        Type DetailType { get; }

        HttpStatusCode StatusCode { get; }
    }

    /// <summary>
    /// The web host's answer to a WebFaultException&lt;T&gt;: the detail as JSON, with the fault's status code.
    /// </summary>
    internal class WebFaultErrorHandler : IErrorHandler
    {
        public bool HandleError(Exception error) => false;

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            if (error is IWebFaultException webFault)
            {
                fault = Message.CreateMessage(version, null, webFault.DetailObject, new DataContractJsonSerializer(webFault.DetailType));
                fault.Properties.Add(WebBodyFormatMessageProperty.Name, new WebBodyFormatMessageProperty(WebContentFormat.Json));
                var response = new HttpResponseMessageProperty { StatusCode = webFault.StatusCode };
                response.Headers[HttpResponseHeader.ContentType] = "application/json; charset=utf-8";
                fault.Properties.Add(HttpResponseMessageProperty.Name, response);
            }
        }
    }
}
