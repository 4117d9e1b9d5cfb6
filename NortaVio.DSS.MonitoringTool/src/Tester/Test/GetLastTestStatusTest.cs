/*
 * Runs a health check against a remote monitoring agent's web service. It builds a GET URL from a
 * configured address and container name, and sets Result.Completed to true only when the response
 * is HTTP 200. On failure it reads the body of any web error response, pretty-prints it when it
 * parses as JSON, can drop lines that contain the success marker, and attaches it to the recorded
 * exception. The configuration constructor loads the three parameters into readonly fields used by
 * Test. The parameterless constructor builds the editor controls, which LoadData fills from the
 * scope node's stored test data.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration.Install;
using System.IO;
using System.Net;
using System.Text;

using Microsoft.ManagementConsole;

using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    partial class GetLastTestStatusTest : TestBase
    {
        private readonly string displayName = "Тест состояния удалённого Агента Мониторинга";

        private readonly string friendlyDescription = Resources.GetLastTestStatusTestDescription;

        private const string RequestUrlFormatString = @"{0}/{1}/GetLastTestStatus";

        private const string ParamAddressStringName = "address";

        private const string ParamContainerNameStringName = "containerName";

        private const string ParamRemoveSuccessfulResultsStringName = "removeSuccessfulResults";

        private readonly string address;

        private readonly string containerName;

        private readonly bool removeSuccessfulResults;

        public GetLastTestStatusTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration)
            : base(configSettings, testConfiguration)
        {
            GetStringValueFromConfig(testConfiguration, ParamAddressStringName, out address);

            GetStringValueFromConfig(testConfiguration, ParamContainerNameStringName, out containerName);

            // Test reads only these fields, never the editor controls, so the values are fixed for
            // the lifetime of this instance.
            TryGetBoolValueFromConfig(testConfiguration, ParamRemoveSuccessfulResultsStringName, out removeSuccessfulResults);
        }

        /// <summary>
        /// Builds only the editor UI; the three parameter fields keep their default values of null,
        /// null and false.
        /// </summary>
        public GetLastTestStatusTest()
        {
            InitializeComponent();
        }

        public override void Init()
        {
        }

        public override void Test()
        {
            // The outer catch handles failures raised inside the inner catch, such as reading the
            // error stream; in that path Result.Completed is not set.
            try
            {
                try
                {
                    var httpWebRequest = (HttpWebRequest)WebRequest.Create(String.Format(RequestUrlFormatString, address, containerName));

                    httpWebRequest.Method = "GET";
                    using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                    {
                        // A response that arrives with a status other than OK is turned into an
                        // exception and handled below like a transport failure.
                        if (httpResponse.StatusCode != HttpStatusCode.OK)
                        {
                            throw new Exception(Resources.ServiceNotRespond);
                        }
                    }

                    Result.Completed = true;
                }
                catch (Exception ex)
                {
                    string additionalMessage = string.Empty;
                    // Only a WebException can carry a server response. When there is none, as on a
                    // timeout or name-resolution failure, the extra message stays empty.
                    if (ex is WebException webException)
                    {
                        using (var stream = webException.Response?.GetResponseStream())
                        {
                            if (stream != null)
                            {
                                using (var sr = new StreamReader(stream))
                                {
                                    additionalMessage = sr.ReadToEnd();
                                }
                            }
                        }
                    }

                    // An empty or whitespace message passes through FormatResponse unchanged.
                    var beautifiedAdditionalMessage = FormatResponse(additionalMessage, removeSuccessfulResults);

                    ExceptionList.Add(new Exception(ex.Message + "\r\n" + beautifiedAdditionalMessage));

                    Result.Completed = false;
                }
            }
            catch (Exception serviceException)
            {
                ExceptionList.Add(new Exception(String.Format(Resources.SvcConnectionTestError, serviceException.Message)));
            }
        }

        public override bool MinModeSupported()
        {
            return true;
        }

        public override void LoadData()
        {
            testDescriptionTextBox.Text = friendlyDescription;

            // The cast assumes the parent view's scope node implements ITestNode.
            var configuration = ((ITestNode)((View)ParentFormView).ScopeNode).GetTestData();

            if (configuration.TestParams.Count > 0)
            {
                if (TryGetStringValueFromConfig(configuration, ParamAddressStringName, out string enrollId))
                {
                    monitoringAddressTextBox.Text = enrollId;
                }

                if (TryGetStringValueFromConfig(configuration, ParamContainerNameStringName, out string containerName))
                {
                    testContainerNameTextBox.Text = containerName;
                }

                TryGetBoolValueFromConfig(configuration, ParamRemoveSuccessfulResultsStringName, out bool invertIfHad);
                removeSuccessfulResultsCheckBox.Checked = invertIfHad;

                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Loaded);
            }
            else
            {
                // The checkbox is not reset here, so it keeps its current state.
                monitoringAddressTextBox.Text = "";
                testContainerNameTextBox.Text = "";

                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Incomplite);
            }

            testTypeLabel.Text = GetTestDisplayName();
        }

        public override LicenceTestType GetLicence()
        {
            return LicenceTestType.MonitoringCenter;
        }

        public override TestSetType GetTestSet()
        {
            return TestSetType.General;
        }

        public override string GetTestDisplayName()
        {
            return displayName;
        }

        private static string FormatResponse(string str, bool removeSuccessfulResults)
        {
            // Null or whitespace input is returned as is, without parsing.
            if (string.IsNullOrWhiteSpace(str))
                return str;

            JToken token;
            try
            {
                token = JToken.Parse(str);
            }
            catch (JsonReaderException)
            {
                // A body that is not JSON is returned unchanged and is not filtered, even when
                // removeSuccessfulResults is set.
                return str;
            }

            // Indented output puts each property on its own line, so the line filter below can
            // drop single entries.
            var beautifiedAdditionalMessage = token.ToString(Formatting.Indented);

            if (!removeSuccessfulResults)
                return beautifiedAdditionalMessage;

            var stringBuilder = new StringBuilder();

            // Any line that contains the TestSuccess text is dropped, whether that text appears in
            // a key or in a value. The result is display text and may no longer be valid JSON.
            foreach (var line in new LineReader(() => new StringReader(beautifiedAdditionalMessage)))
            {
                if (!line.Contains(Resources.TestSuccess))
                {
                    stringBuilder.AppendLine(line);
                }
            }

            // AppendLine adds a newline after each kept line; if every line is filtered out, the
            // result is an empty string.
            return stringBuilder.ToString();
        }
 
        /// <summary>
        /// Yields every line from text provided by lazy StreamReader (to save memory).
        /// </summary>
        public sealed class LineReader : IEnumerable<string>
        {
            /// <summary>
            /// The factory is called on each enumeration, so every foreach opens a fresh reader.
            /// </summary>
            private readonly Func<TextReader> _dataSource;

            public LineReader(Func<Stream> streamSource) : this(streamSource, Encoding.UTF8)
            {
            }

            /// <summary>
            /// The stream factory runs inside the reader factory, so the stream is opened only when
            /// enumeration starts and is closed when the StreamReader is disposed.
            /// </summary>
            public LineReader(Func<Stream> streamSource, Encoding encoding) : this(() => new StreamReader(streamSource(), encoding))
            {
            }

            public LineReader(string filename) : this(filename, Encoding.UTF8)
            {
            }

            public LineReader(string filename, Encoding encoding) : this(() => new StreamReader(filename, encoding))
            {
            }

            public LineReader(Func<TextReader> dataSource)
            {
                _dataSource = dataSource;
            }

            public IEnumerator<string> GetEnumerator()
            {
                // The reader is disposed when the loop ends or when the enumerator is disposed
                // early, for example after a break.
                using (var reader = _dataSource())
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                        yield return line;
                }
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

        }

    }
}
