/*
 * Runs as a Windows service that loads the monitoring configuration, builds one test engine per
 * configured test container, and schedules each active container on its own timer. It then sets up
 * mail and SMS senders, a one-minute notification timer and, when enabled, a WCF web endpoint.
 * Each test-timer tick runs its engine, turns every test result into a text line, logs errors and
 * warnings, stores a per-container status in the web service and announces recoveries of tracked
 * tests through the tracking caches. One cancellation token source is shared by all timers and
 * engines. Stopping cancels that token, disposes the timers, waits for running engines and
 * disposes them. A custom command repeats the whole start sequence with a fresh token source but
 * keeps the web host open.
 */
namespace NortaVio.DSS.MonitoringTool.Service
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Configuration;
    using System.Configuration.Install;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.ServiceModel;
    using System.ServiceModel.Description;
    using System.ServiceModel.Web;
    using System.ServiceProcess;
    using System.Threading;
    using System.Timers;

    using NortaVio.DSS.MonitoringTool.Configuration;
    using NortaVio.DSS.MonitoringTool.Configuration.Helpers;
    using NortaVio.DSS.MonitoringTool.Diagnostics;
    using NortaVio.DSS.MonitoringTool.Service.LogSender;
    using NortaVio.DSS.MonitoringTool.Service.LogSender.Sms;
    using NortaVio.DSS.MonitoringTool.Service.TrackingTestCache;
    using NortaVio.DSS.MonitoringTool.Tester;
    using NortaVio.DSS.MonitoringTool.Tester.Results;
    using Common.Utils;

    using static NortaVio.DSS.MonitoringTool.MonitoringHelper;

    using Timer = System.Timers.Timer;

    public partial class DssMonitoringService : ServiceBase
    {
        /// <summary>
        /// Placed only between separate exception texts of one test result in OnTimer, so two
        /// warnings w1 and w2 become "w1\n\nw2" with no leading separator.
        /// </summary>
        private const string Delimiter = "\n\n";
        /// <summary>
        /// Multiplied out in ConfigureNotificationTimer to 1000 * 60 * 1 = 60 000 ms.
        /// </summary>
        private const int NotificationTimerMinutes = 1;

        #region Fields

        /// <summary>
        /// DssResolveEventHandler probes these subfolders of the DSS installation directory in this
        /// order, each under its "bin" folder, and the first folder containing a matching file name
        /// wins.
        /// </summary>
        internal static readonly List<string> SearchDirectories = new List<string>
            {
                "SignServer",
                "STS",
                "Frontend",
                "AnalyticsService",
                "MyDssServerInternal"
            };

        /// <summary>
        /// Read once in the constructor; when it is null or empty, DssResolveEventHandler resolves
        /// nothing at all.
        /// </summary>
        private readonly string dssInstallDir;
        private readonly MonitoringToolLog logger;
        private readonly MonitoringToolTrace tracer;

        /// <summary>
        /// Holds one engine per container, including inactive ones; it is rebuilt on every OnStart,
        /// and StopTimersAndServices waits for these engines and then disposes them.
        /// </summary>
        private List<TestEngine> engines;

        /// <summary>
        /// Shared by every test timer, every engine and the notification timer; once it is
        /// cancelled, timer handlers return without restarting. A cancelled source cannot be
        /// reused, so OnCustomCommand replaces it before restarting.
        /// </summary>
        private CancellationTokenSource сancellationTokenSource;

        /// <summary>
        /// Assigned by ConfigureMail even when mail is disabled, so OnNotificationTimer can call it
        /// after a successful configuration.
        /// </summary>
        private MailSender mailSender;

        /// <summary>
        /// Like mailSender, it is created whenever ConfigureSms runs but is only initialised and
        /// enabled when SMS is turned on.
        /// </summary>
        private SmsSender smsSender;
        /// <summary>
        /// Holds one timer per active container, each bound to its own engine.
        /// </summary>
        private List<Timer> timers;
        /// <summary>
        /// Created only when mail or SMS is enabled; otherwise it stays null and
        /// StopTimersAndServices skips it.
        /// </summary>
        private Timer notificationTimer;
        /// <summary>
        /// Opened on the first successful ConfigureWebService and kept across custom-command
        /// restarts; it is closed only by a full stop.
        /// </summary>
        private ServiceHost wcfHost;
        /// <summary>
        /// Reused across restarts, and ConfigureWebService only swaps its configuration
        /// collections. OnTimer writes each container's latest status into it.
        /// </summary>
        private WcfMonitoringService wcfService;

        /// <summary>
        /// Словарь кэшей для отслеживаемых тестов
        /// </summary>
        private Dictionary<(string testName, string containerName), TrackingCache> trackingCaches;

        /// <summary>
        /// Устанавливает статус состояния службы
        /// </summary>
        /// <param name="handle">Описатель состояния службы</param>
        /// <param name="serviceStatus">Cтатус состояния службы</param>
        [System.Runtime.InteropServices.DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool SetServiceStatus(IntPtr handle, ref ServiceStatus serviceStatus);
        #endregion

        /// <summary>
        /// Конструктор класса DssMonitoringService
        /// </summary>
        public DssMonitoringService()
        {
            // Sets the service name before any other setup.
            InitializeComponent();
            // The ETW source is deployed from the manifest DLL in the Health Monitor installation
            // folder only when it is not registered yet.
            try
            {
                // Если ресурс еще не установлен, то вероятно обновление Health Monitor было выполнено в silent-режиме.
                // В этом случае инсталлятор DSS не сможет установить ресурс, т.к. DSS перезапускается в процессе обновления.
                // Регистриуем ресурс, если он еще не зарегистрирован.
                var etwRegisterer = new EventSourceManager("NortaVio-DSS-HealthMonitor");
                if (!etwRegisterer.IsRegistered)
                {
                    var manifestPath = Path.Combine(HealthMonitorInstallationPathHelper.GetInstallationPath(), "NortaVio.DSS.MonitoringTool.Diagnostics.NortaVio-DSS-HealthMonitor.etwManifest.dll");
                    etwRegisterer.Deploy("f48b8f7b-fc67-5018-9fdc-463f0698ff32", manifestPath);
                }
            }
            catch (Exception)
            {
                // проглотим исключение, т.к. любые проблемы с ETW-логированием не должны сказываться на работоспособности Health Monitor
            }

            // These shared instances are used by every handler in this class, including the
            // assembly resolver.
            this.logger = MonitoringToolLog.Current;
            this.tracer = MonitoringToolTrace.Current;
            // This is the initial token source; each custom-command restart replaces it.
            this.сancellationTokenSource = new CancellationTokenSource();
            // Because the field is readonly, a changed DSS location is only seen by
            // DssResolveEventHandler after the process restarts.
            this.dssInstallDir = HealthMonitorInstallationPathHelper.GetDssInstalationPath();
            // The test-assembly handler is attached before the DSS handler. Both are added only
            // here, so restarts through OnCustomCommand do not add them again.
            var currentDomain = AppDomain.CurrentDomain;

            // Для загрузки классов, реализующих тесты
            currentDomain.AssemblyResolve += new ResolveEventHandler(AssemblyTestHelper.TestsResolveEventHandler);
            // Загрузка библиотек DSS
            currentDomain.AssemblyResolve += new ResolveEventHandler(this.DssResolveEventHandler);
        }

        /// <summary>
        /// Метод вызывается при запуске службы.
        /// </summary>
        /// <param name="args">Аргументы, передаваемые при запуске службы.</param>
        protected override void OnStart(string[] args)
        {
            // Запись в EventLog о старте службы
            this.logger.GenericInfoEvent(GenericInfoEvents.ServiceStarting);

            // Reports START_PENDING with a wait hint of 100 000 ms (100 s), giving the service
            // control manager time while configuration and engines load.
            var serviceStatus = new ServiceStatus();
            serviceStatus.dwCurrentState = ServiceState.SERVICE_START_PENDING;
            serviceStatus.dwWaitHint = 100000;
            SetServiceStatus(ServiceHandle, ref serviceStatus);

            // Включает WIF для работы с ключами на смарт картах
            AppContext.SetSwitch("Switch.System.IdentityModel.DisableCngCertificate", true);

            // A failed initialisation is only logged, and start-up continues with whatever
            // ModeConfigFilePath and Licence the manager then exposes.
            var appConfManager = new MonitoringToolAppConfigManager();
            try
            {
                appConfManager.Initialize();
            }
            catch (Exception ex)
            {
                this.logger.GenericErrorEvent(GenericErrorEvents.ReadTestConfigurationFailed, ex.Message);
            }

            var confManager = new MonitoringToolConfigurationManager(appConfManager.ModeConfigFilePath, false);
            // When loading fails, the first recorded error decides the outcome. If there is no
            // error, an exception is thrown. A ConfigurationManagerException wrapping an
            // InvalidOperationException triggers an update attempt. Any other
            // ConfigurationManagerException is ignored and start-up goes on. Every other error is
            // logged and the service stops.
            if (!confManager.LoadConfiguration())
            {
                var ex = confManager.Errors.FirstOrDefault();
                if (ex == null)
                {
                    throw new Exception("Неизвестная ошибка при чтении конфигурации");
                }

                if (ex is Common.Utils.Configuration.ConfigurationManagerException)
                {
                    if (ex.InnerException is InvalidOperationException)
                    {
                        // If the update also fails, its first error is rethrown, or a generic one
                        // if none was recorded. OnStart then ends with an exception instead of a
                        // logged stop.
                        if (!confManager.UpdateConfiguration())
                        {
                            var exUpd = confManager.Errors.FirstOrDefault();
                            if (exUpd != null)
                            {
                                throw exUpd;
                            }

                            throw new Exception("Неизвестная ошибка при обновлении конфигурации");
                        }
                    }
                    // В остальных случаях проглатываем исключение
                }
                else
                {
                    // Every recorded error goes into one event log entry, one message per line,
                    // not just the first one.
                    var error = string.Join("\r\n", confManager.Errors.Select(x => x.Message));
                    this.logger.GenericErrorEvent(GenericErrorEvents.ReadTestConfigurationFailed, error);
                    // Stop runs OnStop, which stops and disposes whatever has been set up so far;
                    // OnStart then returns without configuring anything else.
                    this.Stop();
                    return;
                }
            }

            // RUNNING is reported before engines and timers are built, so any failure below stops
            // a service that already reported itself as running.
            serviceStatus.dwCurrentState = ServiceState.SERVICE_RUNNING;
            SetServiceStatus(ServiceHandle, ref serviceStatus);

            // Fresh collections are made on each start; on a restart, the previous timers and
            // engines were already stopped and disposed by StopTimersAndServices.
            this.engines = new List<TestEngine>();
            this.timers = new List<Timer>();
            this.trackingCaches = new Dictionary<(string testName, string containerName), TrackingCache>();

            // Every container gets an engine that is created and initialised, but only active
            // containers get tracking caches and a timer.
            foreach (TestContainerConfiguration test in confManager.TestContainerConfigurations)
            {
                TestEngine engine;
                try
                {
                    // Giving the engine the shared token lets StopTimersAndServices cancel a run
                    // that is in progress.
                    engine = new TestEngine
                    {
                        CancelationToken = this.сancellationTokenSource.Token
                    };
                    engine.CreateTests(
                        test, confManager.TestsConfigurations, appConfManager.Licence);
                }
                catch (Exception ex)
                {
                    // The exception and all its inner messages are joined with "\r\n " into a
                    // single event log entry; the same pattern is used throughout this class.
                    var exMessage = string.Join(
                        "\r\n ", GetAllInnerExceptionMessages(ex));
                    this.logger.GenericErrorEvent(GenericErrorEvents.ReadTestConfigurationFailed, exMessage);
                    this.Stop();
                    return;
                }

                // The engine is added before Init, so an engine whose Init fails is still disposed
                // when Stop below runs StopTimersAndServices.
                this.engines.Add(engine);

                // One container whose initialisation fails logs each of its configuration
                // exceptions and stops the whole service, so no container runs.
                if (!engine.Init())
                {
                    foreach (Exception ex in engine.ConfigurationExceptions)
                    {
                        var exMessage = string.Join(
                            "\r\n ", GetAllInnerExceptionMessages(ex));
                        this.logger.GenericErrorEvent(GenericErrorEvents.TestInitFailed, exMessage);
                    }
                    
                    this.Stop();
                    return;
                }

                // Warnings are logged under the same TestInitFailed event but do not stop
                // start-up.
                if (engine.ConfigurationWarnings.Count != 0)
                {
                    foreach (Exception ex in engine.ConfigurationWarnings)
                    {
                        var exMessage = string.Join(
                            "\r\n ", GetAllInnerExceptionMessages(ex));
                        this.logger.GenericErrorEvent(GenericErrorEvents.TestInitFailed, exMessage);                      
                    }
                }

                if (test.Active)
                {
                    var trackingTests = test.TestTrackingConfiguration;
                    if (trackingTests != null)
                    {
                        foreach (var trackingTest in trackingTests)
                        {
                            var cache = new TrackingCache(
                                trackingTest,
                                test.ContainerName);
                            // The key is (tracked test name, container name). A test listed twice
                            // for the same container makes Add throw, and that exception is not
                            // caught here, so it leaves OnStart.
                            this.trackingCaches.Add((trackingTest, test.ContainerName), cache);
                        }
                    }

                    try
                    {
                        // A period set on the container overrides the global one. Values below 1
                        // are rejected, logged as StartTimerFailed, and stop the service.
                        var testingDeltaMinutes = test.TestingDeltaMinutes
                            ?? confManager.TestingDeltaMinutes;
                        if (testingDeltaMinutes < 1)
                        {
                            var message = string.Format(
                                Properties.Resources.InvalidTestingPeriod,
                                testingDeltaMinutes);
                            throw new InvalidDataException(message);
                        }

                        var token = this.сancellationTokenSource.Token;
                        // The period is converted from minutes to milliseconds, so 5 minutes gives
                        // 1000 * 60 * 5 = 300 000 ms.
                        var interval = 1000 * 60 * testingDeltaMinutes;
                        var timer = new Timer();
                        // The first run fires 10 s after start; OnTimer then switches the timer to
                        // the full interval.
                        timer.Interval = 10000;
                        // The lambda captures this iteration's engine and the current token, so
                        // each timer drives only its own container and stays bound to the token
                        // source of this start.
                        timer.Elapsed += (sender, e) => this.OnTimer(
                            sender, e, engine, interval, token);
                        // The timer starts before the senders and web service are configured;
                        // OnTimer calls them through null-conditional operators, so an early tick
                        // simply skips notifications.
                        timer.Start();
                        this.timers.Add(timer);
                    }
                    catch (Exception ex)
                    {
                        var exMessage = string.Join(
                            "\r\n ", GetAllInnerExceptionMessages(ex));
                        this.logger.GenericErrorEvent(GenericErrorEvents.StartTimerFailed, exMessage);
                        this.Stop();
                        return;
                    }
                }
            }

            this.logger.GenericInfoEvent(GenericInfoEvents.TestsConfiguredSuccessfully);

            try
            {
                this.ConfigureMail(confManager);
            }
            catch (Exception ex)
            {
                var exMessage = string.Join(
                    "\r\n ", GetAllInnerExceptionMessages(ex));
                this.logger.GenericErrorEvent(GenericErrorEvents.MailNotifierConfigurationFailed, exMessage);
                this.Stop();
                return;
            }

            try
            {
                this.ConfigureSms(confManager);
            }
            catch (Exception ex)
            {
                var exMessage = string.Join(
                    "\r\n ", GetAllInnerExceptionMessages(ex));
                this.logger.GenericErrorEvent(GenericErrorEvents.SmsNotifierConfigurationFailed, exMessage);
                this.Stop();
                return;
            }

            // Not wrapped in a try. It must run after ConfigureMail and ConfigureSms, because its
            // handler calls both senders.
            this.ConfigureNotificationTimer(confManager);

            try
            {
                this.ConfigureWebService(confManager);
            }
            catch (Exception ex)
            {
                // Unlike the other failures, this one logs the whole exception text from ToString,
                // including the stack trace.
                this.logger.GenericErrorEvent(GenericErrorEvents.WcfConfigurationError, ex.ToString());
                this.Stop();
                return;
            }

            this.logger.GenericInfoEvent(GenericInfoEvents.ServiceStarted);
        }

        /// <summary>
        /// Only the plugin-changed command is handled, and any other code is ignored. Everything
        /// except the web host is torn down, then OnStart reloads configuration and rebuilds
        /// engines, timers, caches and senders, while ConfigureWebService reuses the existing
        /// service object and host.
        /// </summary>
        protected override void OnCustomCommand(int command)
        {
            if (command == (int)MessageFromNotificationPlugin.PluginChanged)
            {
                this.logger.GenericInfoEvent(GenericInfoEvents.ReloadConfig);

                this.StopTimersAndServices(false);
                // The new source must exist before OnStart, because engines and timers read the
                // token from this field.
                this.сancellationTokenSource = new CancellationTokenSource();
                this.OnStart(null);
            }
        }

        /// <summary>
        /// Метод вызывается при остановке службы.
        /// </summary>
        protected override void OnStop()
        {
            this.logger.GenericInfoEvent(GenericInfoEvents.ServiceStopping);

            // Reports STOP_PENDING with a 100 s hint, since StopTimersAndServices may block while
            // it waits for running tests.
            var serviceStatus = new ServiceStatus();
            serviceStatus.dwCurrentState = ServiceState.SERVICE_STOP_PENDING;
            serviceStatus.dwWaitHint = 100000;
            SetServiceStatus(this.ServiceHandle, ref serviceStatus);

            this.StopTimersAndServices(true);

            this.logger.GenericInfoEvent(GenericInfoEvents.ServiceStopped);
        }

        /// <summary>
        /// The order of steps matters. The token is cancelled first, so handlers already running do
        /// not restart their timers. Then the timers are stopped and disposed, running engines are
        /// awaited and disposed, and finally the web host is closed unless stopWcfService is false.
        /// </summary>
        private void StopTimersAndServices(bool stopWcfService = true)
        {
            this.сancellationTokenSource.Cancel();

            if (this.timers != null)
            {
                foreach (var timer in this.timers)
                {
                    timer.Stop();
                    timer.Dispose();
                }
            }

            if (this.notificationTimer != null)
            {
                this.notificationTimer.Stop();
                this.notificationTimer.Dispose();
            }

            if (this.engines != null)
            {
                // wait until all engines have finished
                if (this.engines.Any(e => e.IsRuning))
                {
                    this.logger.GenericInfoEvent(GenericInfoEvents.WaitingForTestsToStop);
                }

                // Polls every 2 s with no time limit, so stopping lasts as long as the longest
                // test still running.
                while (this.engines.Any(e => e.IsRuning))
                {
                    // spin wait
                    Thread.Sleep(2000);
                }
                this.engines.ForEach(engine => engine.Dispose());
            }

            // OnCustomCommand passes false here, leaving the host open and serving the same
            // wcfService across the restart.
            if (stopWcfService && this.wcfHost != null)
            {
                this.wcfHost.Close();
            }
        }

        /// <summary>
        /// Each tick stops its own timer, so runs of one engine never overlap. It changes the
        /// interval from the initial 10 s to the configured period and runs every test of the
        /// engine. It then restarts the timer unless cancellation was requested. The period is
        /// therefore measured from the end of one run to the start of the next.
        /// </summary>
        public void OnTimer(object sender, ElapsedEventArgs args,
            TestEngine engine, double interval, CancellationToken token)
        {
            var senderTimer = (Timer)sender;
            senderTimer?.Stop();

            // If the token is already cancelled, the handler returns and leaves the timer stopped
            // for good.
            if (!token.IsCancellationRequested)
            {
                senderTimer.Interval = interval;
            }
            else
            {
                return;
            }

            try
            {
                // Reset runs before Run, so GetResult returns only this run's outcomes.
                engine.Reset();
                this.logger.GenericInfoEvent(GenericInfoEvents.TestsStart);
                engine.Run();
                this.logger.GenericInfoEvent(GenericInfoEvents.TestFinish);

                // Results are grouped by container name, and each container builds its own message
                // list and success flag.
                var results = engine.GetResult();
                foreach (var container in results.Keys)
                {
                    var testMessages = new List<string>();
                    // This flag becomes false only when a test has a non-warning exception and its
                    // result is not Completed. A test with errors that still reports Completed
                    // counts as a success.
                    bool allTestsSuccsess = true;
                    foreach (var result in results[container])
                    {
                        var testName = result.GetTestName();
                        var testResult = result.GetResult();
                        
                        // Уведомление о восстановлении тестов
                        if (this.trackingCaches.ContainsKey((testName, container)) &&
                            this.trackingCaches[(testName, container)].Update(
                                testResult.Completed, testResult.Output))
                        {
                            // This branch runs only for tracked tests whose cache Update returns
                            // true for this outcome. The cache's Date is read as Unix seconds and
                            // shown in local time in the pattern yyyy.MM.dd HH:mm:ss zzz, with the
                            // same event logged, mailed and sent by SMS.
                            var earlierTime = DateTimeOffset
                                .FromUnixTimeSeconds(this.trackingCaches[(testName, container)].Date)
                                .ToLocalTime();
                            var earlierTimeStr = earlierTime.ToString("yyyy.MM.dd HH:mm:ss zzz");
                            this.logger.TrackingTestStatusRestored(testName, container);
                            this.mailSender?.SendTrackingTestEnabled(
                                $"Отслеживаемый тест [{testName}] для [{container}] вновь успешно завершён " +
                                $"[{earlierTimeStr}] (после завершения с ошибкой).");                      
                            this.smsSender?.SendMessage(container + ":" + testName + " вновь успешно завершён");
                        }

                        // Each test adds exactly one formatted line, whatever its outcome. These
                        // lines make up the event log text and, on failure, the detailed
                        // information of the ErrorData.
                        testMessages.Add(string.Format(
                            Properties.Resources.DssMonitorResult,
                            container,
                            testName,
                            testResult.GetString()));

                        if (result.GetExceptions().Count != 0)
                        {
                            string exceptions = string.Empty;
                            string warnings = string.Empty;

                            foreach (var error in result.GetExceptions())
                            {
                                // The type is compared exactly, so only WarningException itself
                                // counts as a warning and any subclass is treated as an error.
                                if (error.GetType() == typeof(WarningException))
                                {
                                    // Separate exceptions are joined with Delimiter, while the
                                    // inner messages of one exception are joined with "\r\n".
                                    if (!string.IsNullOrEmpty(warnings))
                                    {
                                        warnings += Delimiter;
                                    }

                                    warnings += string.Join(
                                        "\r\n", GetAllInnerExceptionMessages(error));
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(exceptions))
                                    {
                                        exceptions += Delimiter;
                                    }

                                    exceptions += string.Join(
                                        "\r\n",
                                        GetAllInnerExceptionMessages(error));
                                }
                            }

                            // Errors are logged per test as soon as they are found; warnings are
                            // logged too but never change allTestsSuccsess.
                            if (exceptions != string.Empty)
                            {
                                if (!testResult.Completed)
                                {
                                    allTestsSuccsess = false;
                                }
                                this.logger.SingleTestError(
                                    container,
                                    testName,
                                    exceptions,
                                    result.GetTestType());
                            }

                            if (warnings != string.Empty)
                            {
                                this.logger.SingleTestWarning(
                                    container,
                                    testName,
                                    warnings,
                                    result.GetTestType());
                            }
                        }

                    }

                    var testMessage = string.Join("\n", testMessages);

                    // On success the container's cached status is cleared to null. On failure an
                    // ErrorData is stored with the per-test lines, and its constructor stamps the
                    // UTC time.
                    if (allTestsSuccsess)
                    {
                        this.wcfService?.SetLogStatusCache(container, null);
                        this.logger.TestResultsEvent(container, testMessage);
                    }
                    else
                    {
                        this.wcfService?.SetLogStatusCache(container, new ErrorData()
                        {
                            ErrorMessage = string.Format(Properties.Resources.OneOrMoreTestsErrors, container),
                            DetailedInformation = testMessages
                        });
                        this.logger.TestResultsWarningEvent(container, testMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from running, processing results or notifying is logged only. The
                // timer is still restarted below, so a failing run does not end scheduling.
                var exMessage = string.Join(
                    "\r\n ", GetAllInnerExceptionMessages(ex));
                this.logger.GenericErrorEvent(GenericErrorEvents.TestErrorResult, exMessage);
            }

            if (!token.IsCancellationRequested)
            {
                senderTimer.Start();
            }
        }

        /// <summary>
        /// Stops the notification timer and has the mail sender, then the SMS sender, process logs.
        /// Any exception either one reports through its out parameter is logged. The timer is
        /// restarted unless cancellation was requested.
        /// </summary>
        public void OnNotificationTimer(object sender, ElapsedEventArgs args,
            CancellationToken token)
        {
            if (!token.IsCancellationRequested)
            {
                this.notificationTimer.Stop();
            }
            else
            {
                return;
            }


            // Both senders are called even if only one is enabled; each was created by its
            // Configure method either way. A mail error does not prevent the SMS pass.
            this.mailSender.MonitorLogs(out var mailException);
            if (mailException != null)
            {
                var exMessage = string.Join(
                    "\r\n ", GetAllInnerExceptionMessages(mailException));
                this.logger.GenericErrorEvent(GenericErrorEvents.SendMailError, exMessage);
            }

            this.smsSender.MonitorLogs(out var smsException);
            if (smsException != null)
            {
                var exMessage = string.Join(
                    "\r\n ", GetAllInnerExceptionMessages(smsException));
                this.logger.GenericErrorEvent(GenericErrorEvents.SendSmsError, exMessage);
            }

            if (!token.IsCancellationRequested)
            {
                this.notificationTimer.Start();
            }
        }

        /// <summary>
        /// The sender field is always replaced with a new instance, even when mail is disabled.
        /// Only the enabled path initialises it from MailConfiguration and enables it.
        /// </summary>
        private void ConfigureMail(MonitoringToolConfigurationManager manager)
        {
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            this.mailSender = new MailSender();
            if (!manager.EnableMail)
            {
                return;
            }

            this.mailSender.Inititialize(manager.MailConfiguration);
            this.mailSender.Enable();
            this.logger.GenericInfoEvent(GenericInfoEvents.SuccessSmtpConfiguration);
        }

        private void ConfigureSms(MonitoringToolConfigurationManager manager)
        {
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            // SmsConfiguration.Enabled is read directly here and in ConfigureNotificationTimer, so
            // both rely on SmsConfiguration being set.
            this.smsSender = new SmsSender();
            if (!manager.SmsConfiguration.Enabled)
            {
                return;
            }

            this.smsSender.Initialize(manager.SmsConfiguration, this.logger);
            this.smsSender.Enable();
            this.logger.GenericInfoEvent(GenericInfoEvents.SuccessSmsConfiguration);
        }

        private void ConfigureNotificationTimer(MonitoringToolConfigurationManager manager)
        {
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            // With both channels off, no notification timer is created and OnNotificationTimer
            // never runs.
            if (!manager.SmsConfiguration.Enabled && !manager.EnableMail)
            {
                return;
            }

            this.notificationTimer = new Timer();
            this.notificationTimer.Interval = 1000 * 60 * NotificationTimerMinutes;
            // The token is read from the field at each tick, so the handler always checks the
            // current source.
            this.notificationTimer.Elapsed += (sender, e) => this.OnNotificationTimer(
                sender, e, this.сancellationTokenSource.Token);
            this.notificationTimer.Start();
        }

        /// <summary>
        /// The address must parse as an absolute http or https URI. Otherwise an exception names
        /// the webServiceAddress parameter, and OnStart logs it and stops. The service object and
        /// host are created only once. Later calls just replace the service's configuration
        /// collections and leave the host and its address as they were.
        /// </summary>
        private void ConfigureWebService(MonitoringToolConfigurationManager manager)
        {
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            if (!manager.EnableWebService)
            {
                return;
            }

            var baseAddress = manager.WebServiceAddress;
            if (!(Uri.TryCreate(baseAddress, UriKind.Absolute, out var absoulteBaseAddress) &&
                  (absoulteBaseAddress.Scheme == Uri.UriSchemeHttp || absoulteBaseAddress.Scheme == Uri.UriSchemeHttps)))
            {
                throw new InvalidOperationException(
                    string.Format(
                        Properties.Resources.ErrMsgCfgParamParseFailed,
                        baseAddress,
                        "webServiceAddress",
                        typeof(Uri)));
            }

            if (this.wcfService == null)
            {
                this.wcfService = new WcfMonitoringService(
                    manager.TestContainerConfigurations, manager.TestsConfigurations);
            }
            else
            {
                this.wcfService.TestContainerConfiguration =
                    new System.Collections.ObjectModel.ReadOnlyCollection<TestContainerConfiguration>(
                        manager.TestContainerConfigurations);
                this.wcfService.TestCollection =
                    new System.Collections.ObjectModel.ReadOnlyCollection<TestConfiguration>(
                        manager.TestsConfigurations);
            }

            if (this.wcfHost == null)
            {
                // Passing an existing object makes WCF host it as a single instance, so every
                // request is served by the same wcfService that OnTimer writes statuses into.
                this.wcfHost = new WebServiceHost(this.wcfService, absoulteBaseAddress);

                var smb = new ServiceMetadataBehavior();
                // Publishes service metadata over HTTP GET using WS-Policy 1.5.
                smb.HttpGetEnabled = true;
                smb.MetadataExporter.PolicyVersion = PolicyVersion.Policy15;
                this.wcfHost.Description.Behaviors.Add(smb);

                this.wcfHost.Open();
            }

            this.logger.GenericInfoEvent(GenericInfoEvents.SuccessWebService);

        }

        /// <summary>
        /// Диспетчер загрузки библиотек DSS
        /// </summary>
        private Assembly DssResolveEventHandler(object sender, ResolveEventArgs args)
        {
            // Resolution order is: an already loaded assembly with the same full name; then, by
            // simple name, each SearchDirectories folder under the DSS bin path; then the Dss
            // subfolder of the Health Monitor installation. Returning null leaves the request
            // unresolved by this handler.
            this.tracer.AssemblyResolveTrace(args);

            if (string.IsNullOrEmpty(this.dssInstallDir))
            {
                this.tracer.GenericTrace("Разрешение сборок. Путь установки DSS не определён.");
                return null;
            }

            var assmName = new AssemblyName(args.Name);

            // ignore assemblies that not real .NET libraries but plain binary resources and broken .NET serializers
            if (assmName.Name.EndsWith(".resources") || assmName.Name.EndsWith(".XmlSerializers"))
            {
                // Satellite resource assemblies and generated XmlSerializers assemblies are not
                // looked up in the DSS folders.
                return null;
            }

            // Загрузка библиотек из уже загруженных
            var assembly = AppDomain.CurrentDomain.GetAssemblies()
                .FirstOrDefault(x => x.GetName().FullName == assmName.FullName);
            if (assembly != null)
            {
                return assembly;
            }

            // Загрузка библиотек DSS с разных мест
            foreach (var searchDirectory in SearchDirectories)
            {
                // For an assembly named Foo, the first probe is
                // dssInstallDir\SignServer\bin\Foo.dll. Only the simple name is matched; version
                // and public key are not checked.
                var dllPath = Path.Combine(this.dssInstallDir, searchDirectory, "bin");
                if (File.Exists(Path.Combine(dllPath, assmName.Name + ".dll")))
                {
                    this.tracer.AssebmlyResolveOnPathSuccessTrace(args, dllPath);
                    return Assembly.LoadFrom(Path.Combine(dllPath, assmName.Name + ".dll"));
                }
            }

            // Загрузка базовых библиотек .NET, которые переопределены в DSS (например Newtonsoft.Json)
            var netDllPath = Path.Combine(
                HealthMonitorInstallationPathHelper.GetInstallationPath(), "Dss", assmName.Name + ".dll");
            if (File.Exists(netDllPath))
            {
                // Библиотеки, которые есть и в Health Monitor и в .NET
                try
                { 
                    // An exception from LoadFrom is traced and treated as unresolved instead of
                    // being propagated.
                    return Assembly.LoadFrom(netDllPath);  
                }
                catch (Exception)
                {
                    // Библиотеки нет в .NET (fallback)
                    this.tracer.AssemblyResolveOnPathFailedTrace(args, this.dssInstallDir);
                    return null;
                }
            }
            else
            {
                // Библиотеки нет в Health Monitor => нет в DSS (fallback)
                this.tracer.AssemblyResolveOnPathFailedTrace(args, this.dssInstallDir); 
                return null;
            }
        }

        /// <summary>
        /// Returns the setting whose key equals paramName ignoring case; if there is none, it
        /// returns defaultValue, which is the empty string unless another value is given.
        /// </summary>
        private string TryGetStringValue(AppSettingsSection appSettings, string paramName, string defaultValue = "")
        {
            if (appSettings.Settings.AllKeys.Any(x => x.Equals(paramName, StringComparison.InvariantCultureIgnoreCase)))
            {
                return appSettings.Settings[paramName].Value;
            }

            return defaultValue;
        }


    }

}
