/*
 * Runs a monitoring test that asks a monitoring agent's web service for error entries from named
 * logs and reports them as exceptions, and also serves as the settings page for that test. The
 * configured constructor reads two parameters: a JSON map from log name to excluded event IDs, and
 * the service address. Init opens the first time window, and each Test call queries every log for
 * the interval since the previous run, then moves the window forward. The parameterless
 * constructor builds the editing UI, where LoadData fills the list from stored parameters and the
 * designer's save handler writes them back under the same two keys.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Windows.Forms;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Controller.Forms;
using NortaVio.DSS.MonitoringTool.Service;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
using NortaVio.DSS.MonitoringTool.Properties;
using Microsoft.ManagementConsole;
using Newtonsoft.Json;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    internal partial class GetLogsTest : TestBase
    {
        #region Configuration
        /// <summary>
        /// Keys in TestParams for the JSON log map and the service address; loading and saving must
        /// use the same keys.
        /// </summary>
        private const string ParamLogsStringName = "logs";
        private const string ParamWebAddressStringName = "address";
        #endregion

        private readonly string displayName = "Получение журналов Агента Мониторинга";
        private readonly string friendlyDescription = Resources.GetLogsTestDescription;

        #region Configuration
        /// <summary>
        /// Maps a log name to the event IDs excluded from results, e.g.
        /// {"Application":[1000,1001]}.
        /// </summary>
        private readonly Dictionary<string, List<int>> logs;
        private readonly string webAddress;
        #endregion


        public GetLogsTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration)
            : base(configSettings, testConfiguration)
        {
            string serializedLogs;
            GetStringValueFromConfig(testConfiguration, ParamLogsStringName, out serializedLogs);
            logs = JsonConvert.DeserializeObject<Dictionary<string, List<int>>>(serializedLogs);
            GetStringValueFromConfig(testConfiguration, ParamWebAddressStringName, out webAddress);
        }

        public GetLogsTest()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Start of the next query window; Init sets it and each Test call advances it, so each run
        /// covers the interval after the previous one.
        /// </summary>
        private DateTime lastStartTime;

        public override void Init()
        {
            lastStartTime = DateTime.Now;
        }

        /// <summary>
        /// Each formatted event begins with a newline, e.g. "\nid: [1000] &lt;time&gt; : Error
        /// -&gt; text".
        /// </summary>
        private const String LOG_FORMAT = "\nid: [{0}] {1} : {2} -> {3}";

        public override void Test()
        {
            // Captured once so every log in this run shares the same end time and the next window
            // starts exactly here.
            DateTime start = DateTime.Now;
            
            foreach (var pair in logs)
            {
                // Each log is queried in its own try, so a failure is recorded for that log and
                // the remaining logs are still queried.
                try
                {
                    var request = new DssGetLogContract()
                    {
                        LogName    = pair.Key,
                        StartTime  = lastStartTime,
                        EndTime    = start,
                        ErrorsOnly = true,
                        Exclude    = pair.Value
                    };

                    // The request is serialized with DataContractJsonSerializer and sent as a
                    // UTF-8 JSON string.
                    var requestSerializer = new DataContractJsonSerializer(typeof(DssGetLogContract));
                    var requestStream = new MemoryStream();
                    requestSerializer.WriteObject(requestStream, request);
                    var serializedRequest = Encoding.UTF8.GetString(requestStream.ToArray(), 0, (int) requestStream.Length);

                    // Таймаут запроса 60 секунд
                    var webClient = new MyWebClient();
                    webClient.Headers["Content-type"] = "application/json";
                    webClient.Encoding = Encoding.UTF8;
                    // POSTs to "<address>/GetLog" using MyWebClient, whose requests time out after
                    // 60 seconds.
                    string jsonData = webClient.UploadString($"{webAddress}/GetLog", "POST", serializedRequest);

                    var ms = GenerateStreamFromString(jsonData);
                    var ser = new DataContractJsonSerializer(typeof(DssLogResultContract));

                    var result = ser.ReadObject(ms) as DssLogResultContract;

                    // A null result or missing LogMessages is reported with the raw response text
                    // in the message.
                    if (result == null || result.LogMessages == null)
                    {
                        throw new Exception(
                            string.Format(Resources.ErrMsgCfgParamParseFailed, jsonData, "DssLogResultContract"));
                    }

                    foreach (var evt in result.LogMessages)
                    {
                        // Level is a string compared with the numeric Warning value, so warnings
                        // become WarningException and every other level becomes a plain Exception.
                        ExceptionList.Add(evt.Level != ((int) MonitoringEventLevel.Warning).ToString()
                            ? new Exception(FormatEvent(evt))
                            : new WarningException(FormatEvent(evt)));
                    }
                }
                catch (Exception ex)
                {
                    ExceptionList.Add(new Exception(string.Format(Resources.GetLogTestLogError, ex.Message)));
                }
            }

            // Marked complete even when logs failed; the failures are carried in ExceptionList.
            Result.Completed = true;
            // The window advances even after failed requests, so entries from a failed interval
            // are not requested again.
            lastStartTime = start;
        }

        public override bool MinModeSupported()
        {
            return true;
        }

        public override void LoadData()
        {
            testDescriptionTextBox.Text = friendlyDescription;
            var testConfig = ((ITestNode) ParentFormView.ScopeNode).GetTestData();

            // No parameters at all means the test was never saved, so the status is shown as
            // incomplete.
            if (testConfig.TestParams.Count > 0)
            {
                string serializedLogs;
                if (TryGetStringValueFromConfig(testConfig, ParamLogsStringName, out serializedLogs))
                {
                    Dictionary<string, List<int>> logs = JsonConvert.DeserializeObject<Dictionary<string, List<int>>>(serializedLogs);
                    foreach (var log in logs)
                    {
                        // IDs are joined with "; ", which SplitExceptionIDs splits back into the
                        // same list on save.
                        var logItem = new ListViewItem(new string[] { log.Key, string.Join("; ", log.Value) });
                        logsListView.Items.Add(logItem);
                    }
                }

                string webAddressParam;
                if (TryGetStringValueFromConfig(testConfig, ParamWebAddressStringName, out webAddressParam))
                {
                    webServiceAddressTextBox.Text = webAddressParam;
                }

                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Loaded);
            }
            else
            {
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

        private string FormatEvent(MonitoringLogEvent evt)
        {
            return string.Format(LOG_FORMAT, evt.Id, evt.TimeCreated, evt.LevelDisplay, evt.Message);
        }

        private static MemoryStream GenerateStreamFromString(string value)
        {
            // A null response becomes an empty stream.
            return new MemoryStream(Encoding.UTF8.GetBytes(value ?? ""));
        }

        #region GUI

        /// <summary>
        /// Parses a separated ID list, e.g. "10; 20,x 30" gives [10, 20, 30]; separators are ';',
        /// ',' or space, and non-numeric tokens are dropped.
        /// </summary>
        private List<int> SplitExceptionIDs(string exceptions)
        {
            if (String.IsNullOrEmpty(exceptions))
            {
                return new List<int>();
            }

            var exceptionStrings = exceptions.Split(new[] { ';', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();

            int buffer = 0;
            // buffer is shared by Where and Select; because LINQ runs each item through Where and
            // then Select before moving on, Select reads the value just parsed for that item.
            return exceptionStrings.Where(str => Int32.TryParse(str, out buffer))
                                          .Select(str => buffer)
                                          .ToList();
        }

        private void AddMonitoringLogButtonClick(object sender, EventArgs e)
        {
            // The dialog adds the new entry directly to the list view's item collection.
            new AddMonitoringLogForm(logsListView.Items, "Исключения", false)
                .ShowDialog();
            UpdateParamsStatus(ParamStateEnum.Changed);
        }

        private void EditLogButtonClick(object sender, EventArgs e)
        {
            if (logsListView.SelectedItems.Count == 0)
            {
                return;
            }

            var selectedItem = logsListView.SelectedItems[0];
            // The dialog adds the edited entry as a new item, so an unchanged count means nothing
            // was added.
            var countBefore = logsListView.Items.Count;

            new AddMonitoringLogForm(selectedItem.SubItems[0].Text, selectedItem.SubItems[1].Text, logsListView.Items, "Исключения", null)
                .ShowDialog();
            if (logsListView.Items.Count == countBefore)
            {
                return;
            }

            // The original item is removed only after the edited copy has been added in its place.
            logsListView.Items.Remove(selectedItem);
            UpdateParamsStatus(ParamStateEnum.Changed);
        }

        private void DeleteLogButtonClick(object sender, EventArgs e)
        {
            if (logsListView.SelectedItems.Count == 0)
            {
                return;
            }

            var selectedItem = logsListView.SelectedItems[0];
            logsListView.Items.Remove(selectedItem);
            UpdateParamsStatus(ParamStateEnum.Changed);
        }

        private void WebServiceAddressTextBoxTextChanged(object sender, EventArgs e)
        {
            UpdateParamsStatus(ParamStateEnum.Changed);
        }
        #endregion
    }
}
