/*
 * Runs one test container's tests in steps that follow in order. CreateTests builds a TestBase for
 * each name in the container's test list. Init initialises the tests the licence allows. Run
 * executes the initialised tests and records each failure on its test, and GetResult returns the
 * list keyed by container name. The calls share the current container, the ordered result list and
 * two sets marking unlicensed and initialised tests. Init, Reset, Run and GetResult throw until
 * CreateTests has run, and every method except Dispose throws after Dispose, which also disposes
 * the created tests.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;

using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Configuration.Helpers;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Results;
using NortaVio.DSS.MonitoringTool.Tester.Test;

namespace NortaVio.DSS.MonitoringTool.Tester
{
    /// <summary>
    /// Набор тестов одного экземпляра тестирования: создание по конфигурации, инициализация,
    /// прогон и результаты.
    /// </summary>
    public class TestEngine : IDisposable
    {
        private TestContainerConfiguration container;
        private List<TestEngineResult> tests;
        /// <summary>
        /// Tests whose licence the given LicenceTestType does not support; Init skips them and Run
        /// records a licence error on them. Membership is by reference.
        /// </summary>
        private readonly HashSet<TestBase> unlicensedTests = new HashSet<TestBase>();
        /// <summary>
        /// Rebuilt by each Init. It holds the tests whose InitAsync succeeded or ended in a
        /// WarningException, and Run executes only these.
        /// </summary>
        private readonly HashSet<TestBase> initializedTests = new HashSet<TestBase>();
        private bool disposed;

        /// <summary>
        /// The default token never cancels. Set it before Init or Run to pass cancellation to
        /// InitAsync and to stop Run between tests.
        /// </summary>
        public CancellationToken CancelationToken { private get; set; }

        /// <summary>
        /// Ошибки инициализации тестов (последний вызов Init).
        /// </summary>
        public List<Exception> ConfigurationExceptions { get; } = new List<Exception>();

        /// <summary>
        /// Предупреждения инициализации тестов (последний вызов Init).
        /// </summary>
        public List<Exception> ConfigurationWarnings { get; } = new List<Exception>();

        /// <summary>
        /// Cleared in a finally block, so an exception leaving Run still resets it.
        /// </summary>
        public bool IsRuning { get; private set; }

        /// <summary>
        /// Создаёт тесты экземпляра в порядке container.Tests. Тест, не поддерживаемый лицензией,
        /// создаётся, но не выполняется: при прогоне он получает ошибку лицензии.
        /// </summary>
        public void CreateTests(TestContainerConfiguration container, List<TestConfiguration> testConfigurations, LicenceTestType licence)
        {
            this.CheckDisposed();
            this.container = container;
            this.tests = new List<TestEngineResult>();
            // Order follows container.Tests, not testConfigurations. A name with no configuration
            // aborts creation with an ArgumentException, and the tests created so far stay in the
            // list.
            foreach (var testName in container.Tests)
            {
                var configuration = testConfigurations.FirstOrDefault(x => x.TestName == testName)
                    ?? throw new ArgumentException(Resources.TestCreationConfigNameNotFoundError + " " + testName);
                Type type;
                try
                {
                    // A sample object is created and disposed only to learn its concrete type. Any
                    // failure here, including an unknown type, becomes a TypeLoadException.
                    using (var sample = configuration.GetTestObject())
                    {
                        type = sample.GetType();
                    }
                }
                catch (Exception ex)
                {
                    throw new TypeLoadException(Resources.TestCreationClassNameError + " " + configuration.TestType, ex);
                }

                TestBase test;
                try
                {
                    // The type needs a constructor taking (container, configuration). An
                    // ArgumentException thrown inside it is unwrapped and reported as a parameter
                    // error; any other failure is reported as a constructor error that keeps the
                    // inner cause.
                    test = (TestBase)Activator.CreateInstance(type, container, configuration);
                }
                catch (TargetInvocationException ex) when (ex.InnerException is ArgumentException)
                {
                    throw new ArgumentException(string.Format(Resources.TestParamsError, testName), ex.InnerException);
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException(string.Format(Resources.TestCreationConstructorError, testName), ex.InnerException ?? ex);
                }

                if (!licence.IsSupportedLicence(test.GetLicence()))
                {
                    this.unlicensedTests.Add(test);
                }

                this.tests.Add(new TestEngineResult(testName, test));
            }
        }

        /// <summary>
        /// Инициализирует лицензированные тесты; false, если хотя бы один тест не инициализирован.
        /// Предупреждения (WarningException) не мешают запуску теста.
        /// </summary>
        public bool Init()
        {
            this.CheckCreated();
            this.ConfigurationExceptions.Clear();
            this.ConfigurationWarnings.Clear();
            this.initializedTests.Clear();
            // Tests are initialised one at a time, blocking on each InitAsync. A failure is
            // recorded and the loop moves on to the next test.
            foreach (var entry in this.tests.Where(x => !this.unlicensedTests.Contains(x.Test)))
            {
                var test = entry.Test;
                try
                {
                    test.InitAsync(this.CancelationToken).GetAwaiter().GetResult();
                    this.initializedTests.Add(test);
                }
                catch (WarningException ex)
                {
                    this.ConfigurationWarnings.Add(ex);
                    this.initializedTests.Add(test);
                }
                catch (Exception ex)
                {
                    // The wrapper's message carries the test name and the original message, and
                    // keeps the original as its inner exception.
                    this.ConfigurationExceptions.Add(new Exception(
                        string.Format(Resources.TestInitializationError, entry.GetTestName(), ex.Message), ex));
                }
            }

            // Warnings do not affect the result. If every test is unlicensed, nothing is
            // initialised and true is returned.
            return this.ConfigurationExceptions.Count == 0;
        }

        public void Reset()
        {
            this.CheckCreated();
            // Resets every test, unlicensed ones included; the engine's licence and initialisation
            // sets are left unchanged.
            this.tests.ForEach(x => x.Test.Reset());
        }

        /// <summary>
        /// Прогоняет тесты по порядку; ошибки попадают в список ошибок теста. Останавливается
        /// при отмене и, если задано StopTestsOnFirstError, после первого неуспешного теста.
        /// </summary>
        public void Run()
        {
            this.CheckCreated();
            this.IsRuning = true;
            try
            {
                foreach (var entry in this.tests)
                {
                    var test = entry.Test;
                    // Cancellation is checked only before each test; a test already running is not
                    // interrupted here.
                    if (this.CancelationToken.IsCancellationRequested)
                    {
                        break;
                    }

                    if (this.unlicensedTests.Contains(test))
                    {
                        // Errors go into the test's own exception list, which
                        // TestEngineResult.GetExceptions reads.
                        test.GetExceptionList().Add(new Exception(Resources.TestCreationLicenceError));
                    }
                    else if (!this.initializedTests.Contains(test))
                    {
                        test.GetExceptionList().Add(new Exception(string.Format(Resources.TestNotInitializedForRun, entry.GetTestName())));
                    }
                    else
                    {
                        try
                        {
                            test.Test();
                        }
                        catch (WarningException ex)
                        {
                            // A warning is kept as thrown, while other errors are wrapped with the
                            // test name.
                            test.GetExceptionList().Add(ex);
                        }
                        catch (Exception ex)
                        {
                            test.GetExceptionList().Add(new Exception(string.Format(Resources.TestExecutionError, entry.GetTestName()), ex));
                        }
                    }

                    // This check runs for unlicensed and uninitialised tests too; whether they
                    // count as not completed is decided by the test's own GetResult.
                    if (this.container.StopTestsOnFirstError && !test.GetResult().Completed)
                    {
                        break;
                    }
                }
            }
            finally
            {
                this.IsRuning = false;
            }
        }

        /// <summary>
        /// Результаты последнего прогона: имя экземпляра -> результаты его тестов.
        /// </summary>
        public Dictionary<string, List<TestEngineResult>> GetResult()
        {
            this.CheckCreated();
            // The list is new, but it holds the same TestEngineResult objects, and those read live
            // test state.
            return new Dictionary<string, List<TestEngineResult>>
            {
                { this.container.ContainerName, this.tests.ToList() }
            };
        }

        public void Dispose()
        {
            if (this.disposed)
            {
                return;
            }

            this.disposed = true;
            // tests is null if CreateTests never ran, hence the null check; results already handed
            // out still refer to the disposed tests.
            this.tests?.ForEach(x => x.Test.Dispose());
        }

        private void CheckDisposed()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException(nameof(TestEngine), Resources.TestEngineIsDisposed);
            }
        }

        private void CheckCreated()
        {
            this.CheckDisposed();
            if (this.tests == null)
            {
                throw new InvalidOperationException(Resources.TestNotSetUpError);
            }
        }
    }

    /// <summary>
    /// Результат одного теста после прогона.
    /// </summary>
    public class TestEngineResult
    {
        private readonly string testName;

        /// <summary>
        /// Created only by TestEngine. The name is the one taken from container.Tests, not from the
        /// test object.
        /// </summary>
        internal TestEngineResult(string testName, TestBase test)
        {
            this.testName = testName;
            this.Test = test;
        }

        internal TestBase Test { get; }

        public string GetTestName() => this.testName;

        /// <summary>
        /// The result and the exceptions are read from the test at call time, so they change if the
        /// test runs again.
        /// </summary>
        public TestResult GetResult() => this.Test.GetResult();

        public List<Exception> GetExceptions() => this.Test.GetExceptionList();

        public Type GetTestType() => this.Test.GetType();
    }
}
