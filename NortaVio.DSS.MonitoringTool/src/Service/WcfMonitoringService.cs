/*
 * Serves the monitoring WCF requests from one shared instance. GetLog filters a Windows event log
 * by time range and, optionally, by level. RunTests builds and runs the named tests for one
 * container through a TestEngine. The two GetLastTestResult methods answer from an in-memory cache
 * of per-container statuses; that cache is filled through SetLogStatusCache and pruned each time
 * TestContainerConfiguration is assigned. The status methods return normally on success and signal
 * failure by throwing WebFaultException with HTTP 500.
 */
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Diagnostics;
using NortaVio.DSS.MonitoringTool.Tester;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.Eventing.Reader;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;

namespace NortaVio.DSS.MonitoringTool.Service
{
    /// <summary>
    /// With a single instance, one object, and so one LogStatusCache, serves every request.
    /// UseSynchronizationContext = false keeps calls from being marshalled to a captured
    /// synchronization context.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single,
         UseSynchronizationContext = false,
         MaxItemsInObjectGraph = int.MaxValue)]
    internal class WcfMonitoringService : IWcfMonitoringService
    {
        private MonitoringToolTrace log;

        private ReadOnlyCollection<TestContainerConfiguration> testContainerConfiguration;
        public ReadOnlyCollection<TestContainerConfiguration> TestContainerConfiguration
        {
            get { return testContainerConfiguration; }
            // Container names are compared here with != (case-sensitive), while the cache itself
            // ignores case. For example, with cache {A, B} and a new config of [A active, C
            // inactive], B is removed because it is no longer configured, and removing C does
            // nothing because it was never cached.
            set
            {
                //Удалим старые данные которые могли остаться после изменения конфига 
                LogStatusCache.Keys.Where(cache => value.All(n => n.ContainerName != cache)).ToList().
                ForEach(e => LogStatusCache.Remove(e));
                testContainerConfiguration = value;

                //Удалим данные по выключенному тесту
                value.Where(e => e.Active == false).Select(e => e.ContainerName).ToList().
                    ForEach(e => LogStatusCache.Remove(e));
            }
        }

        public ReadOnlyCollection<TestConfiguration> TestCollection { get; set; }

        //так как в service сервис получает обновление данных то можно использовать memory cache.
        //Без guard так как обработчик WCF запросов обрабатывает их последовательно.
        private Dictionary<string, TestResultsStatusCache> LogStatusCache { get; } = new Dictionary<string, TestResultsStatusCache>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// ReadOnlyCollection wraps the passed lists without copying them, so later changes to
        /// those lists show through both properties. Assigning through the property runs the
        /// pruning setter, which removes nothing while the cache is still empty.
        /// </summary>
        public WcfMonitoringService(List<TestContainerConfiguration> testContainerConfiguration, List<TestConfiguration> testCollection)
        {
            TestContainerConfiguration = new ReadOnlyCollection<TestContainerConfiguration>(testContainerConfiguration);
            TestCollection = new ReadOnlyCollection<TestConfiguration>(testCollection);
            log = MonitoringToolTrace.Current;
            //Тесты - элементы управления WinForms, RunTests создаёт их в потоках пула. Цикла сообщений в службе нет:
            //контекст синхронизации WinForms, поставленный ими, остался бы на потоке пула, и продолжения await,
            //захватившие его, не выполнились бы никогда.
            System.Windows.Forms.WindowsFormsSynchronizationContext.AutoInstall = false;
        }

        /// <summary>
        /// Replaces any earlier status stored under the name (the key ignores case) with one
        /// stamped with the current UTC time.
        /// </summary>
        public void SetLogStatusCache(string intanceName, ErrorData error = null)
        {
            var lastStatus = new TestResultsStatusCache(DateTime.UtcNow, error);
            LogStatusCache[intanceName] = lastStatus;
        }

        #region External interface

        /// <summary>
        /// Builds an XPath filter over System/TimeCreated with both bounds inclusive. It reads the
        /// matches and returns each event's id, time, level, level name and description, skipping
        /// ids listed in Exclude.
        /// </summary>
        public DssLogResultContract GetLog(DssGetLogContract logContract)
        {
            /* 
             * Временные рамки приходят в формате DateTimeKind.Unspecified, хотя по сути это UTC,
             * поэтому в запросе к журналу они переводятся в UTC через ToUniversalSafe.
             */
            DssLogResultContract output = new DssLogResultContract
            {
                LogMessages = new List<MonitoringLogEvent>()
            };

            EventLogQuery query;
            // Format 's' drops fractions of a second and 'Z' is appended, so both bounds are whole
            // UTC seconds. An unspecified-kind time keeps its clock value and is treated as UTC.
            // With ErrorsOnly, only levels 1 to 3 are selected.
            if (logContract.ErrorsOnly) //получить только сообщения об ошибках
                query = new EventLogQuery(
                    logContract.LogName,
                    PathType.LogName,
                    $"*[System[(Level=1 " + //Критическая ошибка
                               $" or Level=2" + //Ошибка
                               $" or Level=3)" + //Предупреждение
                    $" and TimeCreated[@SystemTime >='{logContract.StartTime.ToUniversalSafe().ToString("s")}Z' " +
                    $"and @SystemTime <='{logContract.EndTime.ToUniversalSafe().ToString("s")}Z']" +
                    $"]" +
                    $"]");
            else  //получить все события, в том числе и ошибки
                query = new EventLogQuery(
                    logContract.LogName,
                    PathType.LogName,
                    $"*[System[" +
                    $"TimeCreated[@SystemTime >='{logContract.StartTime.ToUniversalSafe().ToString("s")}Z' " +
                    $"and @SystemTime <='{logContract.EndTime.ToUniversalSafe().ToString("s")}Z']" +
                    $"]]");

            // Reads from oldest to newest, so LogMessages comes out in chronological order.
            query.ReverseDirection = false;
            using (EventLogReader eventLogReader = new EventLogReader(query))
            {
                EventRecord evt;
                while ((evt = eventLogReader.ReadEvent()) != null)
                {
                    // When ErrorsOnly is set, only levels 1 to 3 are kept, the same levels as the
                    // query filter.
                    if (logContract.ErrorsOnly && !(evt.Level == 1 || evt.Level == 2 || evt.Level == 3))
                        continue;

                    //В связи с наличием в некоторых журналах переносов в таблицах раширением для наглядности
                    string description = LogSender.SenderBase.GetEventDescriptionSafe(evt);
                    // A single pass collapses each double newline into one, so three newlines in a
                    // row become two.
                    description = description.Replace("\n\n", "\n");

                    // A null Exclude list excludes nothing.
                    if (logContract.Exclude == null || logContract.Exclude.Contains(evt.Id) == false)
                    {
                        // TimeCreated and Level are nullable, so a missing value becomes an empty
                        // string here.
                        output.LogMessages.Add(new MonitoringLogEvent
                        {
                            Id = evt.Id.ToString(),
                            TimeCreated = evt.TimeCreated.ToString(),
                            LevelDisplay = evt.LevelDisplayName,
                            Message = description,
                            Level = evt.Level.ToString()

                        });
                    }
                }
            }

            return output;
        }

        /// <summary>
        /// Runs the requested tests for one container and reports one line per test plus any error
        /// details. Every exception, including an unknown container or a failed Init, ends up as
        /// one message in TestErrors, so the call itself returns normally.
        /// </summary>
        public RemoteTestsResultContract RunTests(DssTestsToRunContract testToRun)
        {
            RemoteTestsResultContract output = new RemoteTestsResultContract
            {
                DssName = testToRun.DssName,
                TestResults = new List<string>(),
                TestErrors = new List<string>(),
            };

            try
            {
                // Requested names that are not in TestCollection are dropped without notice. The
                // container name is matched below with case-sensitive ==.
                var testConfiurations = TestCollection.Where(e => testToRun.TestNames.Contains(e.TestName)).ToList();
                var config = TestContainerConfiguration.Where(e => e.ContainerName == testToRun.DssName).ToList().
                    FirstOrDefault();

                if (config is null)
                    throw new Exception(string.Format(Properties.Resources.DssNameNotFoundInConfigError));

                // Overwrites the Tests list on the configuration object held by
                // TestContainerConfiguration, so the change stays on that shared instance after
                // the call.
                config.Tests = testConfiurations.Select(e => e.TestName).ToList();

                using (TestEngine testEngine = new TestEngine() )
                {
                    testEngine.CreateTests(config, testConfiurations, LicenceTestType.Complite);

                    // When Init fails, each configuration exception's chain of messages is joined
                    // with '-> ' and put on its own line. The combined text is thrown and then
                    // caught below as a single TestErrors entry.
                    if (testEngine.Init() == false)
                    {
                        var exceptionBuilder = new StringBuilder();
                        foreach (var configurationEx in testEngine.ConfigurationExceptions)
                        {
                            var fullException = string.Join("-> ", MonitoringHelper.GetAllInnerExceptionMessages(configurationEx).ToArray());
                            exceptionBuilder.AppendLine(fullException);
                        }
                        throw new InvalidOperationException(exceptionBuilder.ToString());
                    }

                    testEngine.Run();
                    
                    var result = testEngine.GetResult();
                    // Makes two passes per container. The first adds a 'Успех' or 'Ошибка' line
                    // per test to TestResults. The second adds one TestErrors entry for each test
                    // that has exceptions, with each exception's inner chain on its own line.
                    foreach (var container in result.Keys)
                    {
                        //анализ 
                        foreach (var test in result[container])
                        {
                            string status = test.GetResult().Completed ? "Успех" : "Ошибка";
                            output.TestResults.Add($"{test.GetTestName()}: {status}");
                            
                        }
                        foreach (var test in result[container])
                        {
                            //вывод ошибок в подробной информации
                            if (test.GetExceptions().Count != 0)
                            {
                                var exceptionBuilder = new StringBuilder();
                                foreach (var exception in test.GetExceptions())
                                {
                                    exceptionBuilder.AppendLine(string.Join("-> ", MonitoringHelper.GetAllInnerExceptionMessages(exception).ToArray()));
                                }
                                output.TestErrors.Add($"{test.GetTestName()}:{exceptionBuilder}");
                            }
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                // Only the top-level message is kept here, unlike the inner-exception chains built
                // above.
                output.TestErrors.Add(ex.Message);
            }
            return output;
        }

        /// <summary>
        /// Success is signalled by returning normally, with a 200 trace. A cached error throws
        /// WebFaultException with the stored ErrorData and HTTP 500. A container that was never
        /// cached throws a 'tests not run' ErrorData with HTTP 500.
        /// </summary>
        public void GetLastTestResult(string dssName)
        {
            if (LogStatusCache.ContainsKey(dssName))
            {
                //в этом случае был какой-то сбой при тестировании, просто возвращаем тоже что и сказал последний раз в тесте
                if (LogStatusCache.ContainsKey(dssName) && LogStatusCache[dssName].NoErrors)
                {
                    log.GenericTrace($"{dssName}/GetLastTestStatus 200");
                    return;
                }

                log.GenericTrace($"{dssName}/GetLastTestStatus 500, [{JsonConvert.SerializeObject(LogStatusCache[dssName].Error)}]");
                throw new WebFaultException<ErrorData>(LogStatusCache[dssName].Error, HttpStatusCode.InternalServerError);
            }
            else
            {
                //поступил запрос но при этом OnlineTest не выполнялись
                log.GenericTrace($"{dssName}/GetLastTestStatus 500, [{string.Format(Properties.Resources.TestsNotRunForThisContainer, dssName)}]");
                throw new WebFaultException<ErrorData>(new ErrorData
                {
                    ErrorMessage = string.Format(Properties.Resources.TestsNotRunForThisContainer, dssName),
                    DetailedInformation = null,
                }, HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Checks several containers at once from one string split on '_@_', skipping empty pieces.
        /// For example, 'A_@_B' with A passing and B not cached throws one fault listing only B's
        /// 'tests not run' error. An empty string gives no names and returns normally.
        /// </summary>
        public void GetLastTestResultAggregated(string dssNames)
        {
            const string dssNameDelimiter = "_@_";

            var errors = new List<ErrorData>();
                        
            foreach (var dssName in dssNames.Split(new[] { dssNameDelimiter }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (LogStatusCache.ContainsKey(dssName))
                {
                    //в этом случае был какой-то сбой при тестировании, просто возвращаем тоже что и сказал последний раз в тесте
                    if (LogStatusCache.ContainsKey(dssName) && LogStatusCache[dssName].NoErrors == false)
                        errors.Add(LogStatusCache[dssName].Error);
                }
                else
                {
                    //поступил запрос но при этом OnlineTest не выполнялись
                    errors.Add(new ErrorData
                    {
                        ErrorMessage = string.Format(Properties.Resources.TestsNotRunForThisContainer, dssName),
                        DetailedInformation = null,
                    });
                }
            }

            // All collected errors go out together in one HTTP 500 fault, so passing containers
            // add nothing to it.
            if (errors.Count != 0)
                throw new WebFaultException<List<ErrorData>>(errors, HttpStatusCode.InternalServerError);
        }
        #endregion
    }

    static class DateTimeExtension
    {
        /// <summary>
        /// В случае, если value == null: вернем 1(то есть что *дата получения письма* > *null*), 
        /// то есть условие сравнения всегда будет верным
        /// </summary>
        public static int SafeCompare(this DateTime dateTime, DateTime? value)
        {
            // A null value counts as earlier than any date, so the result is 1. Otherwise both
            // sides are converted to UTC before comparing.
            if (value is null)
                return 1;

            var dt1 = dateTime.ToUniversalSafe();
            var dt2 = value.Value.ToUniversalSafe();
            return dt1.CompareTo(dt2);
        }

        /// <summary>
        /// В случае, если у объекта дата DateTimeKind.Unspecified, вернем значение с DateTimeKind.Utc,
        /// иначе - результат ToUniversalTime.
        /// </summary>
        public static DateTime ToUniversalSafe(this DateTime datetime)
        {
            // An unspecified kind is relabelled as UTC without shifting the clock value. A Local
            // value is converted by its offset, and a Utc value comes back unchanged.
            if (datetime.Kind == DateTimeKind.Unspecified)
                return DateTime.SpecifyKind(datetime, DateTimeKind.Utc);

            return datetime.ToUniversalTime();
        }
    }


}
