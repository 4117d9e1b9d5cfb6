using System;
using System.Diagnostics.Tracing;
using System.Reflection;

namespace NortaVio.DSS.MonitoringTool.Diagnostics
{
    /// <summary>
    /// Класс для работы с логом мониторинговых событий
    /// </summary>
    public class MonitoringToolLog
    {
        /// <summary>
        /// Eventsource на основе которого создается лог и трассировка
        /// </summary>
        private readonly MonitoringToolEventSource eventSource;

        /// <summary>
        /// Обзъект MonitoringToolLog
        /// </summary>
        private static readonly MonitoringToolLog log = new MonitoringToolLog();

        /// <summary>
        /// Обзъект MonitoringToolLog
        /// </summary>
        public static MonitoringToolLog Current
        {
            // Every caller shares this one instance, created when the class is first used; the
            // private constructor blocks any other.
            get { return log; }
        }

        /// <summary>
        /// Признак включения канала с ошибками
        /// </summary>
        private bool IsErrorChannelActive
        {
            get
            {
                // The check is against the Admin channel, the one the event log reads, so a
                // listener on another channel alone does not pass this gate.
                return eventSource.IsEnabled(
                    EventLevel.Error,
                    EventKeywords.All,
                    channel: EventChannel.Admin);
            }
        }

        /// <summary>
        /// Признак включения информационного канала
        /// </summary>
        private bool IsInfoChannelActive
        {
            get
            {
                // Informational level also gates warning messages: both warning methods below
                // return early when only error level is enabled on Admin.
                return eventSource.IsEnabled(
                    EventLevel.Informational,
                    EventKeywords.All,
                    channel: EventChannel.Admin);
            }
        }

        private MonitoringToolLog()
        {
            // The wrapper keeps no state of its own; every write goes to the shared
            // MonitoringToolEventSource.Source.
            eventSource = MonitoringToolEventSource.Source;
        }

        /// <summary>
        /// Вывод результата выполнения теста
        /// </summary>
        /// <param name="instanceName">Имя экземпляра сервиса для записи в выходной поток</param>
        /// <param name="results">Информация о завершении тестов</param>
        public void TestResultsEvent(string instanceName, string results)
        {
            // Checking first skips the event source call entirely when nobody listens on Admin at
            // informational level.
            if (!IsInfoChannelActive)
                return;
            eventSource.TestResultsEvent(instanceName, results);
        }

        /// <summary>
        /// Вывод результата выполнения теста с предупрежадением
        /// </summary>
        /// <param name="instanceName">Имя экземпляра сервиса для записи в выходной поток</param>
        /// <param name="results">Информация о завершении тестов</param>
        public void TestResultsWarningEvent(string instanceName, string results)
        {
            if (!IsInfoChannelActive)
                return;
            eventSource.TestResultsWarningEvent(instanceName, results);
        }

        /// <summary>
        /// Вывод ошибки при запуске отдельного теста
        /// </summary>
        /// <param name="instanceName">Имя экземпляра сервиса для записи в выходной поток</param>
        /// <param name="testName">Имя теста</param>
        /// <param name="errorMsg">Сообщение</param>
        /// <param name="testType">Тип теста</param>
        public void SingleTestError(string instanceName, string testName, string errorMsg, Type testType)
        {
            // The check runs before the reflection lookup, so a disabled channel costs no
            // reflection.
            if (!IsInfoChannelActive)
                return;
            // использование рефлекшена для ручного указания конкретного метода eventSource
            MethodInfo testErrorMethod = typeof(MonitoringToolEventSource).GetMethod(
                testType.Name + "Error", // ручное именование метода по шаблону "{testType.Name}+Error
                BindingFlags.Instance | BindingFlags.Public);

            // A type-specific method is used only if it is public, instance and named exactly
            // after the type. For a type named PingTest the lookup is "PingTestError"; if no such
            // method exists, the generic SingleTestError is used.
            if (testErrorMethod != null)
            {
                // в случае если имя найдено - вызов именованного EventSource
                testErrorMethod.Invoke(eventSource, new object[] { instanceName, testName, errorMsg });
                // Return here so the message is not written a second time through the generic
                // event.
                return;
            }

            // если указанный метод в логе не реализован, то используем типовой SingleTestError
            eventSource.SingleTestError(instanceName, testName, errorMsg);
        }

        /// <summary>
        /// Вывод предупреждения при запуске отдельного теста
        /// </summary>
        /// <param name="instanceName">Имя экземпляра сервиса для записи в выходной поток</param>
        /// <param name="testName">Имя теста</param>
        /// <param name="errorMsg">Сообщение</param>
        /// <param name="testType">Тип теста</param>
        public void SingleTestWarning(string instanceName, string testName, string errorMsg, Type testType)
        {
            // Same lookup as SingleTestError with the "Warning" suffix; a matching method must
            // take exactly three string arguments, or Invoke throws.
            if (!IsInfoChannelActive)
                return;
            // использование рефлекшена для ручного указания конкретного метода eventSource
            MethodInfo testErrorMethod =
                typeof(MonitoringToolEventSource)
                .GetMethod(testType.Name + "Warning", // ручное именование метода по шаблону "{testType.Name}+Warning
                BindingFlags.Instance | BindingFlags.Public);

            // A null result is the normal case for test types without their own warning event.
            if (testErrorMethod != null)
            {
                // в случае если имя найдено - вызов именованного EventSource
                testErrorMethod.Invoke(eventSource, new object[] { instanceName, testName, errorMsg });
                // Return here so the warning is not written twice.
                return;
            }

            // если указанный метод в логе не реализован, то используем типовой SingleTestWarning
            eventSource.SingleTestWarning(instanceName, testName, errorMsg);
        }

        /// <summary>
        /// Выод информационного сообщения о работе службы
        /// </summary>
        /// <param name="eventType">Тип сообщения</param>
        public void GenericInfoEvent(
            GenericInfoEvents eventType)
        {
            // The whole mapping is skipped unless the Admin channel is enabled at informational
            // level.
            if (!IsInfoChannelActive)
                return;
            // Each enum value maps to one argument-less event; a value with no case, such as
            // GenericInfoEvent or TestsResult, falls to the default branch as a warning naming the
            // value.
            switch (eventType)
            {
                case GenericInfoEvents.ServiceStarting:
                    eventSource.ServiceStartBeginInfoEvent();
                    break;
                case GenericInfoEvents.ServiceStarted:
                    eventSource.ServiceStartEndInfoEvent();
                    break;
                case GenericInfoEvents.TestsConfiguredSuccessfully:
                    eventSource.TestsConfiguredSuccessfullyEvent();
                    break;
                case GenericInfoEvents.ServiceStopping:
                    eventSource.ServiceStopBeginInfoEvent();
                    break;
                case GenericInfoEvents.ServiceStopped:
                    eventSource.ServiceStopEndInfoEvent();
                    break;
                case GenericInfoEvents.WaitingForTestsToStop:
                    eventSource.WaitingForTestsToStopEvent();
                    break;
                case GenericInfoEvents.TestsStart:
                    eventSource.TestStartEvent();
                    break;
                case GenericInfoEvents.TestFinish:
                    eventSource.TestFinishtEvent();
                    break;
                case GenericInfoEvents.SuccessSmtpConfiguration:
                    eventSource.SuccessSmtpConfigurationEvent();
                    break;
                case GenericInfoEvents.SuccessWebService:
                    eventSource.SuccessWebServiceConfigurationEvent();
                    break;
                case GenericInfoEvents.SuccessSmsConfiguration:
                    eventSource.SuccessSmsConfigurationEvent();
                    break;
                case GenericInfoEvents.ReloadConfig:
                    eventSource.ReloadConfigEvent();
                    break;
                // Unmapped values are still logged, as a warning with the value's name, so they
                // stay visible.
                default:
                    eventSource.GenericWarningEvent(
                        $"Неизвестный тип информационного сообщения: [{eventType}]");
                    break;
            }
        }

        /// <summary>
        /// There is no channel check here, so this event is passed to the source whatever the Admin
        /// channel state.
        /// </summary>
        public void TrackingTestStatusRestored(
            string testName,
            string testContainerName)
        {
            eventSource.TrackingTestStatusRestored(testName, testContainerName);
        }

        /// <summary>
        /// Вывод ошибки мониторинга
        /// </summary>
        /// <param name="eventType">Тип ошибки</param>
        /// <param name="errMsg">Полная информация об исключении</param>
        public void GenericErrorEvent(
            GenericErrorEvents eventType,
            string errMsg)
        {
            // Error events are gated by the Admin channel at error level, which is independent of
            // the informational check.
            if (!IsErrorChannelActive)
                return;
            // GenericError, TestErrorResult and SingleTestError have no case of their own, so they
            // reach the default branch and are logged as a service error with the value name
            // prepended to errMsg.
            switch (eventType)
            {
                case GenericErrorEvents.ReadTestConfigurationFailed:
                    eventSource.ReadTestConfigurationFailed(errMsg);
                    break;
                case GenericErrorEvents.TestInitFailed:
                    eventSource.TestInitFailed(errMsg);
                    break;
                case GenericErrorEvents.MailNotifierConfigurationFailed:
                    eventSource.MailConfigurationFailed(errMsg);
                    break;
                case GenericErrorEvents.StartTimerFailed:
                    eventSource.StartTestTimerFailed(errMsg);
                    break;
                case GenericErrorEvents.SendMailError:
                    eventSource.SendEmailFailed(errMsg);
                    break;
                case GenericErrorEvents.WcfConfigurationError:
                    eventSource.WcfServiceStartFail(errMsg);
                    break;
                case GenericErrorEvents.SendSmsError:
                    eventSource.SmsSendFail(errMsg);
                    break;
                case GenericErrorEvents.SmsNotifierConfigurationFailed:
                    eventSource.SmsConfigurationFail(errMsg);
                    break;
                // The original message is kept after the type name so no error detail is lost.
                default:
                    eventSource.ServiceGenericErrorEvent(
                        $"Неизвестный тип ошибки [{eventType}]. {errMsg}");
                    break;
            }
        }
    }

    /// <summary>
    /// Adding a value here needs a matching case in GenericErrorEvents; otherwise it is logged
    /// through the default branch.
    /// </summary>
    public enum GenericErrorEvents
    {
        /// <summary>
        /// Generic service error
        /// </summary>
        GenericError,
        /// <summary>
        /// Read test configuration failed
        /// </summary>
        ReadTestConfigurationFailed,
        /// <summary>
        /// Test init failed
        /// </summary>
        TestInitFailed,
        /// <summary>
        /// Mail notifier configuration failed
        /// </summary>
        MailNotifierConfigurationFailed,
        /// <summary>
        /// Start test timer failed
        /// </summary>
        StartTimerFailed,
        /// <summary>
        /// Test error result
        /// </summary>
        TestErrorResult,
        /// <summary>
        /// Single test error
        /// </summary>
        SingleTestError,
        /// <summary>
        /// Send email failed
        /// </summary>
        SendMailError,
        /// <summary>
        /// WCF config error
        /// </summary>
        WcfConfigurationError,
        /// <summary>
        /// Send sms failed
        /// </summary>
        SendSmsError,
        /// <summary>
        /// Sms notifier configuration failed
        /// </summary>
        SmsNotifierConfigurationFailed
    }

    /// <summary>
    /// Adding a value here needs a matching case in GenericInfoEvent; otherwise it is logged as an
    /// unknown-type warning.
    /// </summary>
    public enum GenericInfoEvents
    {
        /// <summary>
        /// Starting service
        /// </summary>
        ServiceStarting,
        /// <summary>
        /// Service started
        /// </summary>
        ServiceStarted,
        /// <summary>
        /// Tests Configured Successfully
        /// </summary>
        TestsConfiguredSuccessfully,
        /// <summary>
        /// Generic Info Event
        /// </summary>
        GenericInfoEvent,
        /// <summary>
        /// Starting of service stop
        /// </summary>
        ServiceStopping,
        /// <summary>
        /// Service stopped
        /// </summary>
        ServiceStopped,
        /// <summary>
        /// Waiting for tests
        /// </summary>
        WaitingForTestsToStop,
        /// <summary>
        /// Test start
        /// </summary>
        TestsStart,
        /// <summary>
        /// Test finish
        /// </summary>
        TestFinish,
        /// <summary>
        /// Test result
        /// </summary>
        TestsResult,
        /// <summary>
        /// Success smtp configuration
        /// </summary>
        SuccessSmtpConfiguration,
        /// <summary>
        /// Success web service configuration
        /// </summary>
        SuccessWebService,
        /// <summary>
        /// Success sms configuration
        /// </summary>
        SuccessSmsConfiguration,
        /// <summary>
        /// Reload config event
        /// </summary>
        ReloadConfig
    }
}
