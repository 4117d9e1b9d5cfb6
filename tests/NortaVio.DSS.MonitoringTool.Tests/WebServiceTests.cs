using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.ServiceModel.Web;
using System.Text;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Tester;
using Xunit;

namespace NortaVio.DSS.MonitoringTool.Tests
{
    [Collection("HM install")]
    public class WebServiceTests
    {
        public WebServiceTests(HmInstall install)
        {
        }

        [Fact]
        public void RunTestsAndLastStatusAnswerOverHttp()
        {
            var port = TestEngineTests.FreePort();
            var containers = new List<TestContainerConfiguration> { new TestContainerConfiguration { ContainerName = "DSS1", Active = true } };
            var tests = new List<TestConfiguration>
            {
                new TestConfiguration
                {
                    TestName = "closed", TestType = "NortaVio.DSS.MonitoringTool.Tester.Test.SimpleHttpAvailabilityTest",
                    TestParams = new Dictionary<string, string> { { "Address", $"http://127.0.0.1:{port}/" }, { "TimeOut", "10" } }
                }
            };
            var type = typeof(TestEngine).Assembly.GetType("NortaVio.DSS.MonitoringTool.Service.WcfMonitoringService");
            var service = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { containers, tests }, null);
            var address = $"http://127.0.0.1:{TestEngineTests.FreePort()}/HealthMonitor";
            var host = new WebServiceHost(service, new Uri(address));
            host.Open();
            try
            {
                using (var client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    var answer = client.UploadString(address + "/RunTests", "{\"DssName\":\"DSS1\",\"TestNames\":[\"closed\"]}");

                    Assert.Contains("\"TestResults\":[\"closed: Ошибка\"]", answer);
                    Assert.Contains("Connection refused", answer);
                    client.Headers.Remove(HttpRequestHeader.ContentType);
                    var status = Assert.Throws<WebException>(() => client.DownloadString(address + "/DSS1/GetLastTestStatus"));
                    Assert.Equal(HttpStatusCode.InternalServerError, ((HttpWebResponse)status.Response).StatusCode);
                }
            }
            finally
            {
                host.Close();
            }
        }
    }
}
