using System;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.Common.Utils.Extensions;
using System.Net.Http;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    /// <summary>
    /// Тест выполняет проверку конечных точек DSS.
    /// </summary>
    class EndpointTest : NoParamsTestBase
    {
        /// <summary>
        /// Set only by the parameterized constructor; the default constructor leaves it false, so
        /// such an instance always runs the metadata checks.
        /// </summary>
        private bool useRestApi;

        /// <summary>
        /// Псевдоним теста. Выводится в интерфейсе при выводе
        /// краткой сводки по тестированию.
        /// </summary>
        private readonly string displayName = "Тест конечных точек DSS";

        /// <summary>
        /// Описание теста. Выводится в интерфейсе при задаии
        /// различных параметров при тестах.
        /// </summary>
        private readonly string friendlyDescription =
            Resources.EndpointTestDescription;
       
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="configSettings">Конфигурация.</param>
        /// <param name="testConfiguration">Конфигурация тестирования.</param>
        public EndpointTest(TestContainerConfiguration configSettings,
            TestConfiguration testConfiguration)
        :
            base(configSettings, testConfiguration)
        {
            // A missing "DssConnectionType" entry falls back to WCF, so only the exact value
            // "RestApi" (case-sensitive) selects the HTTP checks; any other value also takes the
            // metadata branch.
            if (!ContainerSettings.ContainerParams.TryGetValue(
                "DssConnectionType",
                out var dssConnectionType
            ))
            {
                dssConnectionType = "WCF";
            }
            useRestApi = dssConnectionType == "RestApi";
        }

        /// <summary>
        /// Конструктор с параметрами по умолчанию
        /// </summary> 
        public EndpointTest()
            { }

        /// <summary>
        /// Возвращает расширенное описание задачи.
        /// </summary>
        /// <returns>Описание задачи.</returns>
        public override string GetFriendlyDescription()
        {
            return friendlyDescription;
        }

        /// <summary>
        /// Возвращает лицензию, необходимую для выполнения тестирования.
        /// </summary>
        /// <returns>Тип лицнзии из перечисления.</returns>
        public override LicenceTestType GetLicence()
        {
            return LicenceTestType.Dss;
        }

        /// <summary>
        /// Возвращает тип тестового набора выполняемой задачи.
        /// </summary>
        /// <returns>Тип тестового набора из перечисления.</returns>
        public override TestSetType GetTestSet()
        {
            return TestSetType.Dss;
        }

        /// <summary>
        /// Указывает, что тест работает и в минимальном режиме.
        /// </summary>
        /// <returns>Истина, если тест должен запускаться при запуске с
        /// параметром мониторинга /min и ложь в противном случае.</returns>
        public override bool MinModeSupported()
        {
            return true;
        }

        /// <summary>
        /// Возвращает псевдоним теста. Выводится в интерфейсе при выводе
        /// краткой сводки по тестированию.
        /// </summary>
        /// <returns>Псевдоним.</returns>
        public override string GetTestDisplayName()
        {
            return displayName;
        }

        /// <summary>
        /// Метод выполняет начальную инициализацию.
        /// </summary>
        public override void Init()
        {

        }

        /// <summary>
        /// Метод выполняет проверку конечных точек.
        /// </summary>
        public override void Test()
        {
            if (useRestApi)
            {
                var noErrors = true;
                // The client is disposed at the end of the block, after both requests have
                // finished.
                using (HttpClient client = new HttpClient())
                {
                    var stsAddress = ContainerSettings.ContainerParams.GetStsRestAddress();
                    // In the REST branch a failed request or timeout from GetAsync is not caught
                    // here, so it leaves Test before Result.Completed is set; only a non-success
                    // status code is recorded as an error.
                    if (!AsyncHelper.RunSync(() => client.GetAsync(stsAddress + "/FederationMetadata/2007-06/FederationMetadata.xml")).IsSuccessStatusCode)
                    {
                        ExceptionList.Add(new Exception(string.Format(Resources.EndpointTestLogError, "Не удалось получить ответ от службы ЦИ")));
                        noErrors = false;
                    }

                    var ssAddress = ContainerSettings.ContainerParams.GetSsRestAddress();
                    // The signing service is requested even when the identity service has already
                    // failed, so both failures are reported in one run.
                    if (!AsyncHelper.RunSync(() => client.GetAsync(ssAddress + "/rest/api/apiversion")).IsSuccessStatusCode)
                    {
                        ExceptionList.Add(new Exception(string.Format(Resources.EndpointTestLogError, "Не удалось получить ответ от службы Сервиса Подписи")));
                        noErrors = false;
                    }

                    // Completed is true only when both responses had a success status code.
                    Result.Completed = noErrors;
                }
            }
            else
            {
                var noErrors = true;

                // Each metadata load has its own try block so that one unreachable service does
                // not stop the remaining services from being checked and logged.
                try
                {
                    MonitoringHelper.LoadMetadata(ContainerSettings.ContainerParams.GetSsAddress());
                }
                catch (Exception ex)
                {
                    ExceptionList.Add(new Exception(string.Format(Resources.EndpointTestLogError, ex.Message)));
                    noErrors = false;
                }

                try
                {
                    MonitoringHelper.LoadMetadata(ContainerSettings.ContainerParams.GetStsAddress());
                }
                catch (Exception ex)
                {
                    ExceptionList.Add(new Exception(string.Format(Resources.EndpointTestLogError, ex.Message)));
                    noErrors = false;
                }

                try
                {
                    MonitoringHelper.LoadMetadata(ContainerSettings.ContainerParams.GetUserManagementAddress());
                }
                catch (Exception ex)
                {
                    ExceptionList.Add(new Exception(string.Format(Resources.EndpointTestLogError, ex.Message)));
                    noErrors = false;
                }

                // Completed is false if any of the three loads threw; every failure has already
                // been added to ExceptionList with its message.
                Result.Completed = noErrors;
            }
        }
    }
}
