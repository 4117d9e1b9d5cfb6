/*
 * Defines the one event provider through which the monitoring service writes structured events:
 * service start and stop, setup of tests and report delivery, test run summaries, per-test errors
 * and warnings, and assembly resolution traces. Callers reach the single instance through the
 * static Source property and call one method per event. Each method passes its arguments to
 * WriteEvent under the ID declared in its Event attribute, and that attribute also fixes the
 * event's level, channel and message template. EventSource builds its manifest from these
 * attributes, so IDs, parameter order and placeholder numbers must stay in step with each other.
 */
using System.Diagnostics.Tracing;

namespace NortaVio.DSS.MonitoringTool.Diagnostics
{
    /// <summary>
    /// Listeners and ETW sessions find this provider by this name, and EventSource derives the
    /// provider GUID from it, so renaming it detaches every existing subscription and log
    /// configuration.
    /// </summary>
    [EventSource(Name = "NortaVio-DSS-HealthMonitor")]
    public sealed class MonitoringToolEventSource : EventSource
    {
        #region Monitoring Tool Human Readable Messages Templates
        /// <summary>
        /// Shared template for per-test error events: {0}, {1} and {2} are filled from the event
        /// method's parameters in order, that is instance name, test name and error text. Attribute
        /// arguments must be compile-time constants, which is why this is a const rather than a
        /// static field.
        /// </summary>
        private const string TESTS_ERROR_MESSAGE                        = "Экземпляр: {0}. Ошибка теста {1} -> {2}";
        /// <summary>
        /// Warning counterpart of the template above, with the same three placeholders; a call such
        /// as SingleTestWarning("A", "B", "C") renders A in slot 0, B in slot 1 and C in slot 2.
        /// </summary>
        private const string TESTS_WARNING_MESSAGE                      = "Экземпляр: {0}. Предупреждение теста {1} -> {2}";
        #endregion

        /// <summary>
        /// Only access point for callers, since the constructor is private; it returns the instance
        /// held in the static field at the end of the class, which is created during type
        /// initialization before the first read.
        /// </summary>
        public static MonitoringToolEventSource Source => source;
        /// <summary>
        /// Private so that code outside the class cannot create a second instance under the same
        /// provider name; every event goes through Source.
        /// </summary>
        private MonitoringToolEventSource() { }

        #region Monitoring Tool Event IDs
        #region MonitoringToolService Warning Events [100, 199]
        /// <summary>
        /// Free-text warning: the whole rendered message is the caller's string, because the
        /// template is just {0}.
        /// </summary>
        [Event(100, Channel = EventChannel.Admin, Level = EventLevel.Warning, Message = "{0}")]
        public void GenericWarningEvent(string warningMsg) { WriteEvent(100, warningMsg); }
        #endregion

        #region MonitoringToolService Info Events [101, 399]
        /// <summary>
        /// Events 101 and 102 form a begin/end pair around service startup, as 104 and 105 do
        /// around shutdown. Parameterless events use the WriteEvent(int) overload and carry only
        /// their fixed message text.
        /// </summary>
        [Event(101, Channel = EventChannel.Admin, Level = EventLevel.Informational, Message = "Старт сервиса: начало")]
        public void ServiceStartBeginInfoEvent() { WriteEvent(101); }

        [Event(102, Channel = EventChannel.Admin, Level = EventLevel.Informational, Message = "Служба КриптоПро HealthMonitor запущена")]
        public void ServiceStartEndInfoEvent() { WriteEvent(102); }

        /// <summary>
        /// Informational marker with no arguments; failures on the same path have their own error
        /// events, 201 for reading the configuration and 202 for initializing tests, each carrying
        /// the error text.
        /// </summary>
        [Event(103, Channel = EventChannel.Admin, Level = EventLevel.Informational, Message = "Тесты успешно сконфигурированы")]
        public void TestsConfiguredSuccessfullyEvent() { WriteEvent(103); }

        [Event(104, Channel = EventChannel.Admin, Level = EventLevel.Informational, Message = "Остановка службы: начало")]
        public void ServiceStopBeginInfoEvent() { WriteEvent(104); }

        [Event(105, Channel = EventChannel.Admin, Level = EventLevel.Informational, Message = "Служба КриптоПро HealthMonitor остановлена")]
        public void ServiceStopEndInfoEvent() { WriteEvent(105); }

        /// <summary>
        /// Informational level: a session enabled at Warning skips it, since EventLevel orders
        /// Critical 1, Error 2, Warning 3, Informational 4 and Verbose 5, and a session receives
        /// events whose number is at or below its chosen level.
        /// </summary>
        [Event(106, Channel = EventChannel.Admin, Level = EventLevel.Informational, Message = "Ожидается завершение тестов")]
        public void WaitingForTestsToStopEvent() { WriteEvent(106); }

        /// <summary>
        /// Events 107 and 108 carry no details; the run's results travel in events 109 and 110,
        /// which take the instance name and the results text.
        /// </summary>
        [Event(107, Channel = EventChannel.Admin, Level = EventLevel.Informational, Message = "Запуск тестов")]
        public void TestStartEvent() { WriteEvent(107); }

        [Event(108, Channel = EventChannel.Admin, Level = EventLevel.Informational, Message = "Тесты завершены")]
        public void TestFinishtEvent() { WriteEvent(108); }

        /// <summary>
        /// The two string arguments map to {0} and {1}; the \n escapes in the template put the
        /// results text on lines of its own in the rendered message.
        /// </summary>
        [Event(109, Channel = EventChannel.Admin, Level = EventLevel.Informational, Message = "{0}: Все тесты завершены успешно.\nРезультат выполнения тестов:\n{1}")]
        public void TestResultsEvent(string instanceName, string results) { WriteEvent(109, instanceName, results); }

        /// <summary>
        /// Same parameters and layout as 109 but logged at Warning level, so a session enabled at
        /// Warning receives this summary while 109 is filtered out.
        /// </summary>
        [Event(110, Channel = EventChannel.Admin, Level = EventLevel.Warning, Message = "{0}: Один или несколько тестов завершились с ошибкой.\nРезультат выполнения тестов:\n{1}")]
        public void TestResultsWarningEvent(string instanceName, string results) { WriteEvent(110, instanceName, results); }

        /// <summary>
        /// Events 111, 112 and 113 confirm that report sending or the web service was configured;
        /// the matching failures are errors 203, 206 and 208.
        /// </summary>
        [Event(111, Channel = EventChannel.Admin, Level = EventLevel.Informational, Message = "Отправка отчётов успешно сконфигурирована")]
        public void SuccessSmtpConfigurationEvent() { WriteEvent(111); }

        [Event(112, Channel = EventChannel.Admin, Level = EventLevel.Informational, Message = "Web служба успешно сконфигурирована")]
        public void SuccessWebServiceConfigurationEvent() { WriteEvent(112); }

        [Event(113, Channel = EventChannel.Admin, Level = EventLevel.Informational, Message = "Отправка отчётов успешно сконфигурирована")]
        public void SuccessSmsConfigurationEvent() { WriteEvent(113); }

        /// <summary>
        /// Parameterless informational marker; any error reading the configuration is reported
        /// separately through 201 with its text.
        /// </summary>
        [Event(114, Channel = EventChannel.Admin, Level = EventLevel.Informational, Message = "Обновление конфигурации тестирования")]
        public void ReloadConfigEvent() { WriteEvent(114); }

        /// <summary>
        /// Parameters map to the template in order: {0} is the test name and {1} the container it
        /// ran for, so swapping the arguments swaps them in the message.
        /// </summary>
        [Event(115, Channel = EventChannel.Admin, Level = EventLevel.Informational, Message = "Отслеживаемый тест [{0}] для [{1}] вновь успешно завершён (после завершения с ошибкой)")]
        public void TrackingTestStatusRestored(string testName, string testContainer) { WriteEvent(115, testName, testContainer); }
        #endregion

        #region MonitoringToolService Error Events [200, 299]
        /// <summary>
        /// Error events 200 to 208 each take one string that fills {0}; the fixed prefix in the
        /// template names the stage, and the caller's text supplies the detail.
        /// </summary>
        [Event(200, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = "Во время работы сервиса произошла ошибка: {0}")]
        public void ServiceGenericErrorEvent(string errMsg) { WriteEvent(200, errMsg); }

        [Event(201, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = "Произошла ошибка при чтении конфигурации тестов: {0}")]
        public void ReadTestConfigurationFailed(string errMsg) { WriteEvent(201, errMsg); }

        [Event(202, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = "Произошла ошибка при инициализации тестов: {0}")]
        public void TestInitFailed(string errMsg) { WriteEvent(202, errMsg); }

        [Event(203, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = "Не удалось настроить рассылку по email: {0}")]
        public void MailConfigurationFailed(string errMsg) { WriteEvent(203, errMsg); }

        /// <summary>
        /// Covers failure to start the timer that launches test runs, which is separate from a test
        /// that runs and fails, reported through the 5xx events.
        /// </summary>
        [Event(204, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = "Не удалось запустить таймер для запуска тестов: {0}")]
        public void StartTestTimerFailed(string errMsg) { WriteEvent(204, errMsg); }

        /// <summary>
        /// Sending failures (205 for email, 207 for SMS) have different IDs from setup failures
        /// (203, 208), so a log reader can tell a failed setup from a failed send by event ID
        /// alone.
        /// </summary>
        [Event(205, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = "Произошла ошибка при отправке email: {0}")]
        public void SendEmailFailed(string errMsg) { WriteEvent(205, errMsg); }

        [Event(206, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = "Произошла ошибка при настройке веб службы: {0}")]
        public void WcfServiceStartFail(string errMsg) { WriteEvent(206, errMsg); }

        [Event(207, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = "Произошла ошибка при отправке СМС: {0}")]
        public void SmsSendFail(string errMsg) { WriteEvent(207, errMsg); }

        [Event(208, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = "Произошла ошибка при настройке отправки СМС: {0}")]
        public void SmsConfigurationFail(string errMsg) { WriteEvent(208, errMsg); }
        #endregion

        #region MonitoringToolService Trace Events [400, 499]
        /// <summary>
        /// Trace events 400 to 403 go to the Operational channel rather than Admin, which keeps
        /// diagnostic detail apart from operator-facing events; 400 is free text, like 100.
        /// </summary>
        [Event(400, Channel = EventChannel.Operational, Level = EventLevel.Informational, Message = "{0}")]
        public void GenericTraceEvent(string infogMsg) { WriteEvent(400, infogMsg); }

        /// <summary>
        /// The three assembly resolution events share their first two parameters: 401 records the
        /// request, and 402 or 403 add the searched path as {2} with a failed or successful
        /// outcome.
        /// </summary>
        [Event(401, Channel = EventChannel.Operational, Level = EventLevel.Informational, Message = "Разрешение сборки {0}. Запрос поступил от {1}")]
        public void AssemblyResolveEvent(string assemblyName, string requestingAssemblyName) { WriteEvent(401, assemblyName, requestingAssemblyName); }

        [Event(402, Channel = EventChannel.Operational, Level = EventLevel.Error, Message = "Разрешение сборки {0}. Запрос поступил от {1}. Сборка не найдена в [{2}]")]
        public void AssemblyResolveOnPathFailedEvent(string assemblyName, string requestingAssemblyName, string path) { WriteEvent(402, assemblyName, requestingAssemblyName, path); }

        [Event(403, Channel = EventChannel.Operational, Level = EventLevel.Informational, Message = "Разрешение сборки {0}. Запрос поступил от {1}. Сборка найдена в [{2}]")]
        public void AssemblyResolveOnPathSuccessEvent(string assemblyName, string requestingAssemblyName, string path) { WriteEvent(403, assemblyName, requestingAssemblyName, path); }
        #endregion

        #region MonitoringToolService Test Events [500, 999]
        #region MonitoringToolService Test Error Events
        /// <summary>
        /// Every per-test error event from 500 upward shares TESTS_ERROR_MESSAGE and the same three
        /// parameters; only the ID and method differ, so listeners tell test kinds apart by event
        /// ID. For example, SingleTestError("node1", "ping", "timeout") writes ID 500 with node1,
        /// ping and timeout in slots 0, 1 and 2.
        /// </summary>
        [Event(500, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void SingleTestError(string instanceName, string testName, string errorMsg) { WriteEvent(500, instanceName, testName, errorMsg); }

        /// <summary>
        /// Uses the WriteEvent(int, string, string, string) overload. The ID passed must equal the
        /// one in the attribute, since EventSource looks up the event's metadata by the ID it
        /// receives at runtime.
        /// </summary>
        [Event(501, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void AuthenticationTestError(string instanceName, string testName, string errorMsg) { WriteEvent(501, instanceName, testName, errorMsg); }

        [Event(502, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void ComplexSignatureTestError(string instanceName, string testName, string errorMsg) { WriteEvent(502, instanceName, testName, errorMsg); }

        [Event(503, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void NortaVioviderTestError(string instanceName, string testName, string errorMsg) { WriteEvent(503, instanceName, testName, errorMsg); }

        [Event(504, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void EndpointTestError(string instanceName, string testName, string errorMsg) { WriteEvent(504, instanceName, testName, errorMsg); }

        [Event(505, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void EnrollsTestError(string instanceName, string testName, string errorMsg) { WriteEvent(505, instanceName, testName, errorMsg); }

        [Event(506, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void FeCertificateValidationTestError(string instanceName, string testName, string errorMsg) { WriteEvent(506, instanceName, testName, errorMsg); }

        [Event(507, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void OcspTestError(string instanceName, string testName, string errorMsg) { WriteEvent(507, instanceName, testName, errorMsg); }

        [Event(508, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void SsCertificateValidationTestError(string instanceName, string testName, string errorMsg) { WriteEvent(508, instanceName, testName, errorMsg); }

        [Event(509, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void SsDataBaseConnectionTestError(string instanceName, string testName, string errorMsg) { WriteEvent(509, instanceName, testName, errorMsg); }

        [Event(510, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void StsCertificateValidationTestError(string instanceName, string testName, string errorMsg) { WriteEvent(510, instanceName, testName, errorMsg); }

        [Event(511, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void StsDataBaseConnectionTestError(string instanceName, string testName, string errorMsg) { WriteEvent(511, instanceName, testName, errorMsg); }

        [Event(512, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void SvsTestError(string instanceName, string testName, string errorMsg) { WriteEvent(512, instanceName, testName, errorMsg); }

        [Event(513, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void TspTestError(string instanceName, string testName, string errorMsg) { WriteEvent(513, instanceName, testName, errorMsg); }

        [Event(514, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void CrlTestError(string instanceName, string testName, string errorMsg) { WriteEvent(514, instanceName, testName, errorMsg); }

        [Event(515, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void HsmLogTestError(string instanceName, string testName, string errorMsg) { WriteEvent(515, instanceName, testName, errorMsg); }

        [Event(516, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void SimpleNortaVioviderTestError(string instanceName, string testName, string errorMsg) { WriteEvent(516, instanceName, testName, errorMsg); }

        [Event(517, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void SimpleCertificateTestError(string instanceName, string testName, string errorMsg) { WriteEvent(517, instanceName, testName, errorMsg); }

        [Event(518, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void SimpleDataBaseConnectionTestError(string instanceName, string testName, string errorMsg) { WriteEvent(518, instanceName, testName, errorMsg); }

        [Event(519, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void SimpleServiceTestError(string instanceName, string testName, string errorMsg) { WriteEvent(519, instanceName, testName, errorMsg); }

        [Event(520, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void SimpleHttpAvailabilityTestError(string instanceName, string testName, string errorMsg) { WriteEvent(520, instanceName, testName, errorMsg); }

        [Event(521, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void CrlVerificationTestError(string instanceName, string testName, string errorMsg) { WriteEvent(521, instanceName, testName, errorMsg); }

        /// <summary>
        /// Numbering continues with one ID per test kind; a new test error needs an unused ID,
        /// because EventSource rejects a manifest in which two events share an ID.
        /// </summary>
        [Event(522, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void PingCaTestError(string instanceName, string testName, string errorMsg) { WriteEvent(522, instanceName, testName, errorMsg); }

        [Event(523, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void RaServiceBrokerTestError(string instanceName, string testName, string errorMsg) { WriteEvent(523, instanceName, testName, errorMsg); }

        [Event(524, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void RaQueuesOverflowTestError(string instanceName, string testName, string errorMsg) { WriteEvent(524, instanceName, testName, errorMsg); }

        [Event(525, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void RaQueuesStateTestError(string instanceName, string testName, string errorMsg) { WriteEvent(525, instanceName, testName, errorMsg); }

        [Event(526, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void RaDataBaseConnectionTestError(string instanceName, string testName, string errorMsg) { WriteEvent(526, instanceName, testName, errorMsg); }

        [Event(527, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void StsLicenseTestError(string instanceName, string testName, string errorMsg) { WriteEvent(527, instanceName, testName, errorMsg); }

        [Event(528, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void SsLicenseTestError(string instanceName, string testName, string errorMsg) { WriteEvent(528, instanceName, testName, errorMsg); }

        [Event(529, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void UsedMemoryTestError(string instanceName, string testName, string errorMsg) { WriteEvent(529, instanceName, testName, errorMsg); }

        [Event(530, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void UsedDiskSpaceTestError(string instanceName, string testName, string errorMsg) { WriteEvent(530, instanceName, testName, errorMsg); }

        [Event(531, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void GetLogsTestError(string instanceName, string testName, string errorMsg) { WriteEvent(531, instanceName, testName, errorMsg); }

        [Event(532, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void HsmStatusTestError(string instanceName, string testName, string errorMsg) { WriteEvent(532, instanceName, testName, errorMsg); }

        [Event(533, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void GetLastTestStatusTestError(string instanceName, string testName, string errorMsg) { WriteEvent(533, instanceName, testName, errorMsg); }

        [Event(534, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void SimplePowershellTestError(string instanceName, string testName, string errorMsg) { WriteEvent(534, instanceName, testName, errorMsg); }

        [Event(535, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void NGateTestError(string instanceName, string testName, string errorMsg) { WriteEvent(535, instanceName, testName, errorMsg); }

        [Event(536, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void CaDataBaseConnectionTestError(string instanceName, string testName, string errorMsg) { WriteEvent(536, instanceName, testName, errorMsg); }

        [Event(537, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void PerfomanceCounterTestError(string instanceName, string testName, string errorMsg) { WriteEvent(537, instanceName, testName, errorMsg); }

        [Event(538, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void StsNortaVioviderTestError(string instanceName, string testName, string errorMsg) { WriteEvent(538, instanceName, testName, errorMsg); }

        [Event(539, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void AuditNortaVioviderTestError(string instanceName, string testName, string errorMsg) { WriteEvent(539, instanceName, testName, errorMsg); }

        [Event(540, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void ClientSecretTestError(string instanceName, string testName, string errorMsg) { WriteEvent(540, instanceName, testName, errorMsg); }

        [Event(541, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void TspOcspTimeTestError(string instanceName, string testName, string errorMsg) { WriteEvent(541, instanceName, testName, errorMsg); }

        [Event(542, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void DssOperationStatisticTestError(string instanceName, string testName, string errorMsg) { WriteEvent(542, instanceName, testName, errorMsg); }
        
        [Event(543, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void SimpleCryptoContainerTestError(string instanceName, string testName, string errorMsg) { WriteEvent(543, instanceName, testName, errorMsg); }

        /// <summary>
        /// IDs need not be contiguous: this event takes 545 after 543. Consumers filter on the ID,
        /// so an existing event keeps its number even if methods are reordered.
        /// </summary>
        [Event(545, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void MyDssNortaVioviderTestError(string instanceName, string testName, string errorMsg) { WriteEvent(545, instanceName, testName, errorMsg); }

        [Event(546, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void GammaNortaVioviderTestError(string instanceName, string testName, string errorMsg) { WriteEvent(546, instanceName, testName, errorMsg); }
        #endregion

        #region MonitoringToolService Test Warning Events
        /// <summary>
        /// Warning IDs are their error counterparts plus 100, for example 600 for 500 and 603 for
        /// 503, so a test kind's error and warning events line up across the two ranges; only some
        /// test kinds have a warning event.
        /// </summary>
        [Event(600, Channel = EventChannel.Admin, Level = EventLevel.Warning, Message = TESTS_WARNING_MESSAGE)]
        public void SingleTestWarning(string instanceName, string testName, string errorMsg) { WriteEvent(600, instanceName, testName, errorMsg); }

        [Event(603, Channel = EventChannel.Admin, Level = EventLevel.Warning, Message = TESTS_WARNING_MESSAGE)]
        public void NortaVioviderTestWarning(string instanceName, string testName, string errorMsg) { WriteEvent(603, instanceName, testName, errorMsg); }

        [Event(606, Channel = EventChannel.Admin, Level = EventLevel.Warning, Message = TESTS_WARNING_MESSAGE)]
        public void FeCertificateValidationTestWarning(string instanceName, string testName, string errorMsg) { WriteEvent(606, instanceName, testName, errorMsg); }

        [Event(608, Channel = EventChannel.Admin, Level = EventLevel.Warning, Message = TESTS_WARNING_MESSAGE)]
        public void SsCertificateValidationTestWarning(string instanceName, string testName, string errorMsg) { WriteEvent(608, instanceName, testName, errorMsg); }

        [Event(610, Channel = EventChannel.Admin, Level = EventLevel.Warning, Message = TESTS_WARNING_MESSAGE)]
        public void StsCertificateValidationTestWarning(string instanceName, string testName, string errorMsg) { WriteEvent(610, instanceName, testName, errorMsg); }

        [Event(617, Channel = EventChannel.Admin, Level = EventLevel.Warning, Message = TESTS_WARNING_MESSAGE)]
        public void SimpleCertificateTestWarning(string instanceName, string testName, string errorMsg) { WriteEvent(617, instanceName, testName, errorMsg); }

        [Event(622, Channel = EventChannel.Admin, Level = EventLevel.Warning, Message = TESTS_WARNING_MESSAGE)]
        public void PingCaTestWarning(string instanceName, string testName, string errorMsg) { WriteEvent(622, instanceName, testName, errorMsg); }

        [Event(627, Channel = EventChannel.Admin, Level = EventLevel.Warning, Message = TESTS_WARNING_MESSAGE)]
        public void StsLicenseTestWarning(string instanceName, string testName, string errorMsg) { WriteEvent(627, instanceName, testName, errorMsg); }

        [Event(628, Channel = EventChannel.Admin, Level = EventLevel.Warning, Message = TESTS_WARNING_MESSAGE)]
        public void SsLicenseTestWarning(string instanceName, string testName, string errorMsg) { WriteEvent(628, instanceName, testName, errorMsg); }

        [Event(631, Channel = EventChannel.Admin, Level = EventLevel.Warning, Message = TESTS_WARNING_MESSAGE)]
        public void GetLogsTestWarning(string instanceName, string testName, string errorMsg) { WriteEvent(631, instanceName, testName, errorMsg); }

        [Event(632, Channel = EventChannel.Admin, Level = EventLevel.Warning, Message = TESTS_WARNING_MESSAGE)]
        public void HsmStatusTestWarning(string instanceName, string testName, string errorMsg) { WriteEvent(632, instanceName, testName, errorMsg); }

        /// <summary>
        /// Event 640 pairs with error 540 under the plus-100 rule; like the error methods, every
        /// warning method takes instanceName, testName and errorMsg in that order.
        /// </summary>
        [Event(640, Channel = EventChannel.Admin, Level = EventLevel.Warning, Message = TESTS_WARNING_MESSAGE)]
        public void ClientSecretTestWarning(string instanceName, string testName, string errorMsg) { WriteEvent(640, instanceName, testName, errorMsg); }

        [Event(643, Channel = EventChannel.Admin, Level = EventLevel.Warning, Message = TESTS_ERROR_MESSAGE)]
        public void SimpleCryptoContainerTestWarning(string instanceName, string testName, string errorMsg) { WriteEvent(643, instanceName, testName, errorMsg); }

        [Event(645, Channel = EventChannel.Admin, Level = EventLevel.Warning, Message = TESTS_ERROR_MESSAGE)]
        public void MyDssNortaVioviderTestWarning(string instanceName, string testName, string errorMsg) { WriteEvent(645, instanceName, testName, errorMsg); }

        [Event(646, Channel = EventChannel.Admin, Level = EventLevel.Error, Message = TESTS_ERROR_MESSAGE)]
        public void GammaNortaVioviderTestWarning(string instanceName, string testName, string errorMsg) { WriteEvent(646, instanceName, testName, errorMsg); }
        #endregion
        #endregion
        #endregion
        /// <summary>
        /// Instance returned by Source; it is created once when the class is initialized, and the
        /// EventSource base constructor sets up the provider at that point.
        /// </summary>
        private static readonly MonitoringToolEventSource source = new MonitoringToolEventSource();
    }
}
