/*
 * Points the process's event log store at a temp folder and appends events to a per-test log file.
 * It then drives the mail sender, the SMS sender and the service's GetLog over those events. A
 * sender only reports events written after it was enabled. Each MonitorLogs pass picks up what is
 * new since the last one. The mail and SMTP tests use a netDumbster server on a free loopback
 * port.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using netDumbster.smtp;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Diagnostics;
using NortaVio.DSS.MonitoringTool.Service;
using NortaVio.DSS.MonitoringTool.Service.LogSender;
using NortaVio.DSS.MonitoringTool.Service.LogSender.Sms;
using NortaVio.DSS.MonitoringTool.Tester;
using NortaVio.DSS.MonitoringTool.Tests;
using Xunit;

namespace NortaVio.DSS.MonitoringTool.Notify.Tests
{
    /// <summary>
    /// The event log store (EVENTLOG_STORE) of the process is a temp folder; another program's log gets events
    /// as lines appended to its file, the service's own log through MonitoringToolLog.
    /// </summary>
    [Collection("HM install")]
    public class NotifyTests : IDisposable
    {
        /// <summary>
        /// The service's own log, which receives the events that MonitoringToolLog writes.
        /// </summary>
        private const string AdminLog = "NortaVio-DSS-HealthMonitor/Admin";
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets a fresh store folder and
        /// log name.
        /// </summary>
        private readonly string store = Path.Combine(Path.GetTempPath(), "hm-eventlog-" + Guid.NewGuid().ToString("N"));
        private readonly string log = "Test-" + Guid.NewGuid().ToString("N");
        private readonly HmInstall install;

        public NotifyTests(HmInstall install)
        {
            this.install = install;
            Directory.CreateDirectory(store);
            // The store variable is process-wide and is switched to this test's folder before any
            // event is written.
            Environment.SetEnvironmentVariable("EVENTLOG_STORE", store);
            File.WriteAllText(Path.Combine(store, log + ".xml"), "");
        }

        public void Dispose() => Directory.Delete(store, true);

        /// <summary>
        /// Appends one event as a single line. EventRecordID is the line count plus one, so the
        /// records in a new file run 1, 2, 3 and so on.
        /// </summary>
        private void Write(int id, int level, DateTime? time = null, string message = null)
        {
            var file = Path.Combine(store, log + ".xml");
            // TimeCreated is written as UTC with seven fractional digits and a Z. Levels follow
            // the event log scale: 1 critical, 2 error, 3 warning, 4 information.
            File.AppendAllText(file, $"<Event><System><Provider Name='Test'/><EventID>{id}</EventID><Level>{level}</Level>" +
                $"<TimeCreated SystemTime='{(time ?? DateTime.UtcNow):yyyy-MM-ddTHH:mm:ss.fffffff}Z'/><EventRecordID>{File.ReadLines(file).Count() + 1}</EventRecordID>" +
                $"<Channel>{log}</Channel><Computer>test</Computer></System><RenderingInfo><Message>{message ?? "event " + id}</Message></RenderingInfo></Event>\n");
        }

        /// <summary>
        /// Asks the OS for a free port by binding to port 0 and then releases it, so the SMTP
        /// server can take that port.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>An enabled mail sender to the loopback SMTP port, mailing the given logs.</summary>
        private static MailSender EnabledMailSender(int port, Dictionary<string, List<int>> mailLogDict, int? heartBeatPeriod = null)
        {
            var sender = new MailSender();
            // TryCount 1 means one send attempt. WarningDelta 1 with scale Days sets how often
            // warnings are mailed.
            sender.Inititialize(new SmtpMonitoringConfiguration
            {
                SmtpHost = "127.0.0.1", SmtpPort = port, SmtpFrom = "hm@localhost", SendTo = new List<string> { "admin@localhost" },
                SmtpSubjectHeader = "HM", TryCount = 1, WarningDelta = 1, WarningScale = TimeScale.Days, HeartBeatPeriod = heartBeatPeriod,
                MailLogDict = mailLogDict
            });
            sender.Enable();
            return sender;
        }

        [Fact]
        public void MailSenderMailsNewErrorsOfEachLogWithoutExcludedIdsAndWarningsOncePerPeriod()
        {
            // Both of these events happen before the sender exists, so neither should be mailed.
            Write(999, 2);
            MonitoringToolLog.Current.GenericInfoEvent(GenericInfoEvents.ServiceStarting);
            var port = FreePort();
            using (var smtp = SimpleSmtpServer.Start(port))
            {
                // Test-log id 1001 is excluded, and the admin log has no exclusions.
                var sender = EnabledMailSender(port, new Dictionary<string, List<int>> { { log, new List<int> { 1001 } }, { AdminLog, new List<int>() } });
                Write(1000, 2);
                Write(1001, 2);
                Write(1002, 3);
                Write(1003, 4);
                Write(1004, 1);
                MonitoringToolLog.Current.GenericErrorEvent(GenericErrorEvents.SendSmsError, "sms gateway down");

                // First pass: the test log should give 1000, 1002 and 1004. Id 1001 is excluded
                // and 1003 is information. The admin log should give the SMS error event, id 207.
                sender.MonitorLogs(out var error);
                Assert.Null(error);
                // Second pass: warning 1005 is expected to be held back within the one-day warning
                // period, leaving only error 1006.
                Write(1005, 3);
                Write(1006, 2);
                sender.MonitorLogs(out error);
                Assert.Null(error);
                // A third pass with nothing new should send no mail.
                sender.MonitorLogs(out error);

                var mails = smtp.ReceivedEmail.Select(m => (m.Subject, Body: m.MessageParts[0].BodyData)).ToList();
                Assert.Equal(3, mails.Count);
                Assert.All(mails, m => Assert.Equal("HM: Errors", m.Subject));
                // One mail per log and pass: the sink does not keep their order.
                var tables = mails.Select(m => Ids(m.Body)).OrderBy(ids => ids[0]).ToList();
                Assert.Equal(new[] { 207 }, tables[0]);
                Assert.Equal(new[] { 1000, 1002, 1004 }, tables[1]);
                Assert.Equal(new[] { 1006 }, tables[2]);
                Assert.Contains(mails, m => m.Body.Contains("sms gateway down"));
            }
        }

        [Fact]
        public void MailSenderReportsAFailedHeartBeatAndSendsItOnTheNextPass()
        {
            var port = FreePort();
            // Heartbeat period 15 and no server yet listening on the port, so the first pass
            // should report an error.
            var sender = EnabledMailSender(port, new Dictionary<string, List<int>> { { log, new List<int>() } }, 15);

            sender.MonitorLogs(out var error);
            Assert.NotNull(error);
            using (var smtp = SimpleSmtpServer.Start(port))
            {
                // Once the server is up, the next pass is expected to deliver the heartbeat.
                sender.MonitorLogs(out error);
                Assert.Null(error);
                Assert.Equal("HM: HeartBeat", Assert.Single(smtp.ReceivedEmail).Subject);
            }
        }

        [Fact]
        public void MailSenderMailsTheEventTextAsTextKeepingItsLineBreaks()
        {
            Write(999, 2);
            var port = FreePort();
            using (var smtp = SimpleSmtpServer.Start(port))
            {
                var sender = EnabledMailSender(port, new Dictionary<string, List<int>> { { log, new List<int>() } });
                // The message holds XML escapes that decode to "<" and CR LF.
                Write(1000, 2, message: "free space &lt; 10%&#13;&#10;see &lt;Disks&gt;");

                sender.MonitorLogs(out var error);
                Assert.Null(error);
                // The mail body should escape "<" as HTML again and turn the line break into <br>.
                Assert.Contains("free space &lt; 10%<br>see &lt;Disks&gt;", Assert.Single(smtp.ReceivedEmail).MessageParts[0].BodyData);
            }
        }

        /// <summary>Event ids of the mail's table (the fourth column).</summary>
        private static int[] Ids(string html) => html.Split(new[] { "<tr>" }, StringSplitOptions.None).Skip(2)
            .Select(row => int.Parse(row.Split(new[] { "<td>" }, StringSplitOptions.None)[4].Split('<')[0])).ToArray();

        [Fact]
        public void SmsSenderSendsConfiguredEventsOfTheInstallsSmsConfigOnceThroughThePlugin()
        {
            // The SMS plugin writes what it sends to this file, whose path is replaced into the
            // copied SmsConfig.xml.
            var sent = Path.Combine(install.Folder, "sms-sent.txt");
            File.WriteAllText(Path.Combine(install.Folder, "SmsConfig.xml"),
                File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SmsConfig.xml")).Replace("sms-sent.txt", sent));
            Directory.CreateDirectory(Path.Combine(install.Folder, "Plugins"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NortaVio.Stubs.SmsPlugins.dll"), Path.Combine(install.Folder, "Plugins", "NortaVio.Stubs.SmsPlugins.dll"), true);
            // Written before Enable, so this 2000 should not count.
            Write(2000, 2);
            var sender = new SmsSender();
            // Id lists map to texts. 2001 is in both lists and takes the first list's text, 2002
            // has empty text, and 2003 is in none. Event level does not filter, since information
            // event 2001 is expected.
            sender.Initialize(new SmsMonitoringConfiguration
            {
                Enabled = true, PhoneNumbers = new List<string> { "+79000000001" },
                MailLogDict = new Dictionary<string, Dictionary<List<int>, string>>
                {
                    { log, new Dictionary<List<int>, string> { { new List<int> { 2000, 2001 }, "диск заполнен" }, { new List<int> { 2001, 2002 }, "" } } }
                }
            }, MonitoringToolLog.Current);
            sender.Enable();
            Write(2000, 2);
            Write(2003, 2);
            Write(2001, 4);
            Write(2000, 2);
            Write(2002, 2);

            // Two passes, but the second has no new events, so exactly one SMS line is expected.
            // In it, the two 2000s after Enable collapse to (x2).
            sender.MonitorLogs(out var error);
            Assert.Null(error);
            sender.MonitorLogs(out error);
            Assert.Null(error);

            // Waits up to 20 s (100 × 200 ms) for the plugin's file. The extra second gives any
            // further line time to appear before the single-line assertion.
            for (int i = 0; i < 100 && !File.Exists(sent); i++)
                Thread.Sleep(200);
            Thread.Sleep(1000);
            var sms = Assert.Single(File.ReadAllLines(sent));
            Assert.StartsWith("+79000000001\t", sms);
            Assert.Contains($"{log}: 2000 - диск заполнен  (x2) {log}: 2001 - диск заполнен  {log}: 2002 -", sms);
            Assert.DoesNotContain("2003", sms);
        }

        [Fact]
        public void GetLogReturnsTheEventsOfTheTimeWindowWithErrorsOnlyAndExcludedIds()
        {
            // 3000 lies two hours back, outside the ±1 hour window.
            Write(3000, 2, DateTime.UtcNow.AddHours(-2));
            Write(3001, 2);
            Write(3002, 4);
            Write(3003, 3);
            Write(3004, 1);
            // The service is created with no containers or tests, because GetLog only reads the
            // event store.
            var service = new WcfMonitoringService(new List<TestContainerConfiguration>(), new List<TestConfiguration>());
            // Log names are case-insensitive.
            var contract = new DssGetLogContract
            {
                LogName = log.ToLowerInvariant(), StartTime = DateTime.UtcNow.AddHours(-1), EndTime = DateTime.UtcNow.AddHours(1), Exclude = new List<int> { 3004 }
            };

            // Without ErrorsOnly, every level inside the window is returned except the excluded
            // 3004.
            Assert.Equal(new[] { "3001", "3002", "3003" }, service.GetLog(contract).LogMessages.Select(e => e.Id));
            contract.ErrorsOnly = true;
            // ErrorsOnly keeps levels 2 and 3 here and drops information event 3002.
            var errors = service.GetLog(contract).LogMessages;
            Assert.Equal(new[] { "3001", "3003" }, errors.Select(e => e.Id));
            Assert.Equal("event 3001", errors[0].Message);
            // Without an exclusion list nothing is left out.
            contract.Exclude = null;
            // With Exclude null, critical event 3004 is returned, so level 1 also counts as an
            // error.
            Assert.Equal(new[] { "3001", "3003", "3004" }, service.GetLog(contract).LogMessages.Select(e => e.Id));
        }
    }
}
