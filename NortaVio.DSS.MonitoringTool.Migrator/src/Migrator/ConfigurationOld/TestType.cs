/*
 * A fixed set of test kinds used by the older configuration format. Each kind holds a display
 * name, the assembly-qualified class name of its test implementation, and a flag saying whether it
 * is offered in the minimal monitoring mode. The instances exist only as the 20 static fields, and
 * each registers itself in TestDictionary under its display name when the type is initialized.
 * GetTypeByName resolves a name through that dictionary and GetAllTestTypes lists its values,
 * while the migrator compares instances by reference and cuts class names at the first comma.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NortaVio.DSS.MonitoringTool.Migrator.ConfigurationOld
{
    public sealed class TestType
    {
        /// <summary>
        /// Static initializers run in textual order, so this dictionary must stay declared above
        /// the instance fields. Otherwise it would still be null when the first constructor calls
        /// Add, and type initialization would fail. It is keyed by display name with the default
        /// case-sensitive comparer.
        /// </summary>
        private static readonly Dictionary<string, TestType> TestDictionary = new Dictionary<string, TestType>();

        private readonly string displayname;
        private readonly string fullClassName;
        /// <summary>
        /// This flag is set for 13 of the 20 instances. The other 7 (CRYPTO_PROVIDER, ENROLLS, the
        /// two data base connection tests and the three certificate tests) are left out when
        /// GetAllTestTypes is asked for min-mode types only.
        /// </summary>
        private readonly bool minModeAvailability;

        #region [public utils]

        /// <summary>
        /// Тест OCSP службы
        /// </summary>
        public static readonly TestType OCSP = new TestType("Тест OCSP службы",
                                                            GetFullTypeString("OcspTest"), true);
        /// <summary>
        /// Тест криптопровайдеров
        /// </summary>
        public static readonly TestType CRYPTO_PROVIDER = new TestType("Тест криптопровайдеров",
                                                                       GetFullTypeString("NortaVioviderTest"), false);

        /// <summary>
        /// Тест TSP службы
        /// </summary>
        public static readonly TestType TSP = new TestType("Тест TSP службы",
                                                                       GetFullTypeString("TspTest"), true);

        /// <summary>
        /// Тест CRL
        /// </summary>
        public static readonly TestType CRL = new TestType("Тест CRL",
                                                           GetFullTypeString("CrlTest"), true);

        /// <summary>
        /// Тест SVS
        /// </summary>
        public static readonly TestType SVS = new TestType("Тест службы проверки подписи",
                                                           GetFullTypeString("SvsTest"), true);

        /// <summary>
        /// Тест УЦ
        /// </summary>
        public static readonly TestType ENROLLS = new TestType("Тест доступности УЦ",
                                                               GetFullTypeString("EnrollsTest"), false);

        /// <summary>
        /// Тест EndPoints
        /// </summary>
        public static readonly TestType ENDPOINT = new TestType("Тест конечных точек",
                                                                GetFullTypeString("EndpointTest"), true);

        /// <summary>
        /// Тест подключения к базе данных сервиса подписи
        /// </summary>
        public static readonly TestType SS_DATA_BASE_CONNECTION = new TestType("Тест подключения к базе данных сервиса подписи",
                                                                               GetFullTypeString("SsDataBaseConnectionTest"), false);

        /// <summary>
        /// Тест подключения к базе данных сервиса ЦИ
        /// </summary>
        public static readonly TestType STS_DATA_BASE_CONNECTION = new TestType("Тест подключения к базе данных сервиса ЦИ",
                                                                                GetFullTypeString("StsDataBaseConnectionTest"), false);

        /// <summary>
        /// Тест подписи
        /// </summary>
        public static readonly TestType COMPLEX_SIGNATURE = new TestType("Тестовая подпись",
                                                           GetFullTypeString("ComplexSignatureTest"), true);

        /// <summary>
        /// Тест сертификата SS
        /// </summary>
        public static readonly TestType SS_CERTIFICATES = new TestType("Проверка сертификатов сервиса подписи",
                                                                       GetFullTypeString("SsCertificateValidationTest"), false);

        /// <summary>
        /// Тест сертификата STS
        /// </summary>
        public static readonly TestType STS_CERTIFICATES = new TestType("Проверка сертификатов сервиса ЦИ",
                                                                       GetFullTypeString("StsCertificateValidationTest"), false);

        /// <summary>
        /// Тест сертификата Frontend
        /// </summary>
        public static readonly TestType FE_CERTIFICATES = new TestType("Проверка сертификатов веб интерфейса",
                                                                       GetFullTypeString("FeCertificateValidationTest"), false);

        /// <summary>
        /// Тест аутентификации
        /// </summary>
        public static readonly TestType AUTHENTICATION = new TestType("Тестовая аутентификация",
                                                           GetFullTypeString("AuthenticationTest"), true);

        /// <summary>
        /// Тесты hsm журналов
        /// </summary>
        public static readonly TestType HSM = new TestType("Загрузка журналов HSM",
                                                           GetFullTypeString("HsmLogTest"), true);

        /// <summary>
        /// Тест заданного криптопровайдера
        /// </summary>
        public static readonly TestType SIMPLE_CRYPTO_PROVIDER = new TestType("Тест указанного криптопровайдера",
                                                                              GetFullTypeString("SimpleNortaVioviderTest"), true);

        /// <summary>
        /// Тест утановки заданного сертификата
        /// </summary>
        public static readonly TestType SIMPLE_CERTIFICATE = new TestType("Тест указанного сертификата",
                                                                          GetFullTypeString("SimpleCertificateTest"), true);

        /// <summary>
        /// Тест подключения к заданной БД
        /// </summary>
        public static readonly TestType SIMPLE_DATA_BASE_CONNECTION = new TestType("Тест указанной базы данных",
                                                                                   GetFullTypeString("SimpleDataBaseConnectionTest"), true);

        /// <summary>
        /// Тест установки соединения с заданным сервисом
        /// </summary>
        public static readonly TestType SIMPLE_SERVICE_TEST = new TestType("Тест указанной службы",
                                                                           GetFullTypeString("SimpleServiceTest"), true);

        /// <summary>
        /// Тест доступности заданной веб службы
        /// </summary>
        public static readonly TestType SIMPLE_HTTP_AVAILABILITY_TEST = new TestType("Тест доступности указанной веб службы",
                                                                                     GetFullTypeString("SimpleHttpAvailabilityTest"), true);

        #endregion

        /// <summary>
        /// The constructor is private, so no test kinds exist beyond the static fields. Null or
        /// empty names throw ArgumentException before anything is registered. The default for
        /// minModeAvailability is never relied on, since every field passes it explicitly.
        /// </summary>
        private TestType(string displayname, string fullClassName, bool minModeAvailability = false)
        {
            if (string.IsNullOrEmpty(displayname))
            {
                throw new ArgumentException("Отображаемое имя не может быть пустым", "displayname");
            }

            if (string.IsNullOrEmpty(fullClassName))
            {
                throw new ArgumentException("Имя класса не может быть пустым", "fullClassName");
            }

            this.minModeAvailability = minModeAvailability;
            this.displayname = displayname;
            this.fullClassName = fullClassName;
            // Registration happens inside the constructor. A second instance with an already used
            // display name would make Add throw, and because this runs in a static initializer,
            // the whole type would become unusable.
            TestDictionary.Add(this.displayname, this);
        }

        /// <summary>
        /// Returns the full assembly-qualified string. The migrator keeps only the text before its
        /// first comma, e.g. NortaVio.DSS.MonitoringTool.Tester.Test.TspTest for TSP.
        /// </summary>
        public string GetClassName()
        {
            return fullClassName;
        }

        /// <summary>
        /// Returns the dictionary key, so GetTypeByName applied to an instance's display name
        /// yields that same instance.
        /// </summary>
        public string GetDisplayName()
        {
            return displayname;
        }

        /// <summary>
        /// Returns the test type registered under the given display name
        /// </summary>
        /// <param name="stringToParse">The display name.</param>
        /// <returns>An single enum value</returns>
        public static TestType GetTypeByName(string stringToParse)
        {
            // The match is exact and case-sensitive. An unknown name throws ArgumentException
            // rather than returning null, and a null name fails inside ContainsKey.
            if (TestDictionary.ContainsKey(stringToParse))
            {
                return TestDictionary[stringToParse];
            }
            throw new ArgumentException(string.Format("Тест заданного типа {0} не найден", stringToParse));
        }

        /// <summary>
        /// A new list is built on every call, so callers may change it without touching the
        /// registry.
        /// </summary>
        public static List<TestType> GetAllTestTypes(bool minModeAvailability = false)
        {
            var result = new List<TestType>();
            if (minModeAvailability)
            {
                // With the flag set, only the 13 min-mode kinds are returned; without it, all 20
                // are.
                result.AddRange(TestDictionary.Values.Where(v => v.minModeAvailability));
            }
            else
            {
                result.AddRange(TestDictionary.Values);
            }

            return result;
        }

        /// <summary>
        /// Builds an assembly-qualified name with a fixed version and key token, e.g.
        /// "…Test.TspTest,NortaVio.DSS.MonitoringTool, Version=…".
        /// </summary>
        private static string GetFullTypeString(string ClassName)
        {
            // Only the class name varies between test kinds. The namespace prefix and the assembly
            // part are identical for every kind, so every registered class name splits at the same
            // first comma.
            return
                "NortaVio.DSS.MonitoringTool.Tester.Test." + ClassName +
                ",NortaVio.DSS.MonitoringTool, Version=1.17.0.0, Culture=neutral, PublicKeyToken=cb703a801b9b4b55";
        }
    }
}
