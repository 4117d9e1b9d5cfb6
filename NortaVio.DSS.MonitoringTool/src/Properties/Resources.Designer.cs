namespace NortaVio.DSS.MonitoringTool.Properties {
    
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("NortaVio.DSS.MonitoringTool.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка аутентификации пользователя.
        /// </summary>
        internal static string AuthenticationTestDescription {
            get {
                return ResourceManager.GetString("AuthenticationTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Получение статистики по операциям из Op store.
        /// </summary>
        internal static string CaDataBaseTestDescription {
            get {
                return ResourceManager.GetString("CaDataBaseTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при запросе статистики по операциям в CA {0}: {1}.
        /// </summary>
        internal static string CaDataBaseTestLogError {
            get {
                return ResourceManager.GetString("CaDataBaseTestLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удаётся выделить память под результирующий массив; размер buffer задан неверно.
        /// </summary>
        internal static string CanNotAllocMemoryError {
            get {
                return ResourceManager.GetString("CanNotAllocMemoryError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка получения сертификата по {0}: {1}.
        /// </summary>
        internal static string CanNotDowloadObjectError {
            get {
                return ResourceManager.GetString("CanNotDowloadObjectError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно выполнить sql-запрос {0} по причине: {1} {2}.
        /// </summary>
        internal static string CanNotExecuteSqlReader {
            get {
                return ResourceManager.GetString("CanNotExecuteSqlReader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Can&apos;t find ra_path section in config..
        /// </summary>
        internal static string CanNotFindRaDisk {
            get {
                return ResourceManager.GetString("CanNotFindRaDisk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось найти сервис {0}. Описание ошибки: {1}.
        /// </summary>
        internal static string CanNotFindServiceError {
            get {
                return ResourceManager.GetString("CanNotFindServiceError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при получении строки подключения для {0}.
        /// </summary>
        internal static string CanNotGetCaConnectionString {
            get {
                return ResourceManager.GetString("CanNotGetCaConnectionString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось получить секцию {0} из конфигурационного файла {1}.
        /// </summary>
        internal static string CanNotGetSection {
            get {
                return ResourceManager.GetString("CanNotGetSection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось загрузить модуль Powershell {0}: {1}.
        /// </summary>
        internal static string CanNotImportPsModuleError {
            get {
                return ResourceManager.GetString("CanNotImportPsModuleError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удаётся открыть хранилище {0} на {1}: {2}.
        /// </summary>
        internal static string CanNotOpenCertificateStoreError {
            get {
                return ResourceManager.GetString("CanNotOpenCertificateStoreError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось прочитать значение параметра {0} из конфигурационного файла {1}.
        /// </summary>
        internal static string CanNotReadParamError {
            get {
                return ResourceManager.GetString("CanNotReadParamError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при получении сертификата из хранилища: {0}.
        /// </summary>
        internal static string CertDuplicateContextError {
            get {
                return ResourceManager.GetString("CertDuplicateContextError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Срок действия сертификата "{0}" подходит к концу.
        /// </summary>
        internal static string CertificateExpireWarning {
            get {
                return ResourceManager.GetString("CertificateExpireWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Указанный в конфигурационном файле сертификат со {0}, {1} не найден в хранилище на {2}..
        /// </summary>
        internal static string CertificateMissingError {
            get {
                return ResourceManager.GetString("CertificateMissingError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Срок действия закрытого ключа сертификата "{0}" подходит к концу.
        /// </summary>
        internal static string CertificatePrivateKeyExperationWarning {
            get {
                return ResourceManager.GetString("CertificatePrivateKeyExperationWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Срок действия закрытого ключа сертификата {0} в контейнере {1} истек.
        /// </summary>
        internal static string CertificatePrivateKeyValidationFailedError {
            get {
                return ResourceManager.GetString("CertificatePrivateKeyValidationFailedError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при проверке сертификата: {0}.
        /// </summary>
        internal static string CertificateValidationFailedError {
            get {
                return ResourceManager.GetString("CertificateValidationFailedError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при выполнении метода аутентификации {0}. Описание ошибки: {1}.
        /// </summary>
        internal static string ClientAuthorizationError {
            get {
                return ResourceManager.GetString("ClientAuthorizationError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка в ходе тестирования компонентной подписи.
        /// </summary>
        internal static string ComplexSingatureTestLogError {
            get {
                return ResourceManager.GetString("ComplexSingatureTestLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не запущен демон конфигурации.
        /// </summary>
        internal static string ConfigDemonError {
            get {
                return ResourceManager.GetString("ConfigDemonError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при создании канала с ис {0}: {1}.
        /// </summary>
        internal static string CreateSignServiceChannelLogError {
            get {
                return ResourceManager.GetString("CreateSignServiceChannelLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка доступности точек распространения списков отзыва сертификатов.
        /// </summary>
        internal static string CrlAvailiabilityTestDescription {
            get {
                return ResourceManager.GetString("CrlAvailiabilityTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ваш CRL просрочен!.
        /// </summary>
        internal static string CrlExpired {
            get {
                return ResourceManager.GetString("CrlExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка - CRL ThisUpdate больше текущей даты более чем на 1 день..
        /// </summary>
        internal static string CrlExpiredThisUpdate {
            get {
                return ResourceManager.GetString("CrlExpiredThisUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ваш CRL просрочен или скоро просрочится!.
        /// </summary>
        internal static string CrlPublicationExpired {
            get {
                return ResourceManager.GetString("CrlPublicationExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при проверке CRL.
        /// </summary>
        internal static string CrlValidationError {
            get {
                return ResourceManager.GetString("CrlValidationError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось найти файл, описанный в CrlVerificationFilePath.
        /// </summary>
        internal static string CrlVerificationFileError {
            get {
                return ResourceManager.GetString("CrlVerificationFileError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при проверке хранилища списков отзыва сертификатов.
        /// </summary>
        internal static string CrlVerificationStoreError {
            get {
                return ResourceManager.GetString("CrlVerificationStoreError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка целостности CRL.
        /// </summary>
        internal static string CrlVerificationTestDescription {
            get {
                return ResourceManager.GetString("CrlVerificationTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на URL для получения CRL не задан в CrlVerificationFilePath.
        /// </summary>
        internal static string CrlVerificationUrlError {
            get {
                return ResourceManager.GetString("CrlVerificationUrlError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Срок действия закрытого ключа в контейнере &quot;{0}&quot; истекает &lt;{1}&gt;.
        /// </summary>
        internal static string CryptoContainerKeyExpiredAt {
            get {
                return ResourceManager.GetString("CryptoContainerKeyExpiredAt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Срок действия закрытого ключа в контейнере истек.
        /// </summary>
        internal static string CryptoContainerKeyExpiredError {
            get {
                return ResourceManager.GetString("CryptoContainerKeyExpiredError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при подключении к БД: {0}.
        /// </summary>
        internal static string DataBaseConnectError {
            get {
                return ResourceManager.GetString("DataBaseConnectError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при выполнении sql-запроса: {0}.
        /// </summary>
        internal static string DataBaseError {
            get {
                return ResourceManager.GetString("DataBaseError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось определить путь установки DSS на подключившейся консоли управления DSS..
        /// </summary>
        internal static string DssInstallPathNotResolved {
            get {
                return ResourceManager.GetString("DssInstallPathNotResolved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тестирование компонентов DSS: {0} ({1}).
        /// </summary>
        internal static string DssMonitoringTestError {
            get {
                return ResourceManager.GetString("DssMonitoringTestError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Результат тестирования компонентов DSS: {0}..
        /// </summary>
        internal static string DssMonitorResult {
            get {
                return ResourceManager.GetString("DssMonitorResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нет названия для подключения к БД. Проверьте конфигурационный файл.
        /// </summary>
        internal static string DssNameNotFoundInConfigError {
            get {
                return ResourceManager.GetString("DssNameNotFoundInConfigError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Получение данных о статистике успешно/ошибочно завершившихся операций с заданного закрытого ключа.
        /// </summary>
        internal static string DssOperationStatisticTestSecription {
            get {
                return ResourceManager.GetString("DssOperationStatisticTestSecription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Email отправителя письма о тестах для реакций не задан.
        /// </summary>
        internal static string EmailSentToNotSet {
            get {
                return ResourceManager.GetString("EmailSentToNotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка доступности DSS с подключениями портов: wsHttp - 9095 и 9097, mtls - 9096 и 9098.
        /// </summary>
        internal static string EndpointTestDescription {
            get {
                return ResourceManager.GetString("EndpointTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка во время проверки точек подключения DSS {0}.
        /// </summary>
        internal static string EndpointTestLogError {
            get {
                return ResourceManager.GetString("EndpointTestLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметры конфигурации прочитаны некорректно.
        /// </summary>
        internal static string ErrMsgCfgParamParseFailed {
            get {
                return ResourceManager.GetString("ErrMsgCfgParamParseFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Истек срок действия лицензии.
        /// </summary>
        internal static string ErrMsgLicenseExpired {
            get {
                return ResourceManager.GetString("ErrMsgLicenseExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В строку входят недопустимые символы..
        /// </summary>
        internal static string ErrMsgLicenseInvalidChar {
            get {
                return ResourceManager.GetString("ErrMsgLicenseInvalidChar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Указанное имя компании или серийный номер не подходят для данной строки.
        /// </summary>
        internal static string ErrMsgLicenseInvalidCompanyNameOrLicense {
            get {
                return ResourceManager.GetString("ErrMsgLicenseInvalidCompanyNameOrLicense", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неправильный код продукта.
        /// </summary>
        internal static string ErrMsgLicenseInvalidProductCode {
            get {
                return ResourceManager.GetString("ErrMsgLicenseInvalidProductCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Превышен нижний порог отслеживания ошибки.
        /// </summary>
        internal static string ErrorLevelExceededLower {
            get {
                return ResourceManager.GetString("ErrorLevelExceededLower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Превышен верхний порог отслеживания ошибки.
        /// </summary>
        internal static string ErrorLevelExceededUpper {
            get {
                return ResourceManager.GetString("ErrorLevelExceededUpper", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на При тестировании компонентов DSS обнаружены ошибки!.
        /// </summary>
        internal static string ErrorMessageBoxTitle {
            get {
                return ResourceManager.GetString("ErrorMessageBoxTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Количество ошибок превышает допустимый порог в {0} % ({1} из {2}).  Выполнение операций не доступно длительное время. Возможно, недоступно DSS серверов: {3}.
        /// </summary>
        internal static string ErrorOperationPercentTestFailed {
            get {
                return ResourceManager.GetString("ErrorOperationPercentTestFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на 2) Метод недоступен для групповых операций.
        /// </summary>
        internal static string ErrorOperationPercentTestFailed2 {
            get {
                return ResourceManager.GetString("ErrorOperationPercentTestFailed2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Файл {0} не найден.
        /// </summary>
        internal static string FileNotExists {
            get {
                return ResourceManager.GetString("FileNotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тест на рабочем контейнере ГН.
        /// </summary>
        internal static string GammaNortaVioviderTestDescription {
            get {
                return ResourceManager.GetString("GammaNortaVioviderTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Получить статус последнего теста из БД.
        /// </summary>
        internal static string GetLastTestStatusTestDescription {
            get {
                return ResourceManager.GetString("GetLastTestStatusTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка доступности и работоспособности доступных логов.
        /// </summary>
        internal static string GetLogsTestDescription {
            get {
                return ResourceManager.GetString("GetLogsTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при проверке доступности логов: {0}.
        /// </summary>
        internal static string GetLogTestLogError {
            get {
                return ResourceManager.GetString("GetLogTestLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        internal static byte[] GoogleDOCX {
            get {
                object obj = ResourceManager.GetObject("GoogleDOCX", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        internal static byte[] GooglePDF {
            get {
                object obj = ResourceManager.GetObject("GooglePDF", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static string GoogleXML {
            get {
                return ResourceManager.GetString("GoogleXML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &lt;ds:Signature Id=&quot;SIG-ee1f09fe-0bdc-49d0-8678-10740263b71b&quot; xmlns:ds=&quot;http://www.w3.org/2000/09/xmldsig#&quot;&gt;
        ///    &lt;ds:Object&gt;
        ///        &lt;xades:QualifyingProperties xmlns:xades=&quot;http://uri.etsi.org/01903/v1.3.2#&quot; Target=&quot;#SIG-ee1f09fe-0bdc-49d0-8678-10740263b71b&quot;&gt;
        ///            &lt;xades:SignedProperties Id=&quot;SignedProperties-ee1f09fe-0bdc-49d0-8678-10740263b71b&quot;&gt;
        ///                &lt;xades:SignedSignatureProperties&gt;
        ///                    &lt;xades:SigningTime&gt;2016-10-21T20:55:57.487+04:00&lt;/xades:SigningTime&gt;
        ///                    &lt;xades:SigningCertificate&gt;
        ///                        &lt;xades:Cert&gt;
        ///                            &lt;xades:CertDigest&gt;
        ///                                &lt;  [остаток строки удален].
        /// </summary>
        internal static string GoogleXML2012_256 {
            get {
                return ResourceManager.GetString("GoogleXML2012_256", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &lt;ds:Signature Id=&quot;SIG-ede27ede-ad65-482d-b77e-13912c069416&quot; xmlns:ds=&quot;http://www.w3.org/2000/09/xmldsig#&quot;&gt;
        ///    &lt;ds:Object&gt;
        ///        &lt;xades:QualifyingProperties xmlns:xades=&quot;http://uri.etsi.org/01903/v1.3.2#&quot; Target=&quot;#SIG-ede27ede-ad65-482d-b77e-13912c069416&quot;&gt;
        ///            &lt;xades:SignedProperties Id=&quot;SignedProperties-ede27ede-ad65-482d-b77e-13912c069416&quot;&gt;
        ///                &lt;xades:SignedSignatureProperties&gt;
        ///                    &lt;xades:SigningTime&gt;2016-10-21T20:57:32.411+04:00&lt;/xades:SigningTime&gt;
        ///                    &lt;xades:SigningCertificate&gt;
        ///                        &lt;xades:Cert&gt;
        ///                            &lt;xades:CertDigest&gt;
        ///                                &lt;  [остаток строки удален].
        /// </summary>
        internal static string GoogleXML2012_512 {
            get {
                return ResourceManager.GetString("GoogleXML2012_512", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Срок действия сертификата администратора безопасности к концу подходит.
        /// </summary>
        internal static string HsmAuditorCertificateMissingError {
            get {
                return ResourceManager.GetString("HsmAuditorCertificateMissingError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Заканчивается место в /opt/cprocsp/tmpgamma.
        /// </summary>
        internal static string HsmFreeSpaceEnding {
            get {
                return ResourceManager.GetString("HsmFreeSpaceEnding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на HSM gamma records pool is empty.
        /// </summary>
        internal static string HsmGammaEnded {
            get {
                return ResourceManager.GetString("HsmGammaEnded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значение ГС меньше ожидаемого, пожалуйста проверьте степень использования.
        /// </summary>
        internal static string HsmGammaIsLessThanExpected {
            get {
                return ResourceManager.GetString("HsmGammaIsLessThanExpected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка логов на HSM.
        /// </summary>
        internal static string HsmLogTestDescription {
            get {
                return ResourceManager.GetString("HsmLogTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на HSM post gamma records to Provider.
        /// </summary>
        internal static string HsmPostGetGamma {
            get {
                return ResourceManager.GetString("HsmPostGetGamma", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка в ходе проверки состояния HSM: {0}.
        /// </summary>
        internal static string HsmStatusLogError {
            get {
                return ResourceManager.GetString("HsmStatusLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка доступности и корректности HSM сервера.
        /// </summary>
        internal static string HsmStatusTestDescription {
            get {
                return ResourceManager.GetString("HsmStatusTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка доступности HTTP(S) через веб-сервер и nginx для DSS.
        /// </summary>
        internal static string HttpAvailabilityTestDescription {
            get {
                return ResourceManager.GetString("HttpAvailabilityTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на invalid email_counter.
        /// </summary>
        internal static string InvalidEmailCounter {
            get {
                return ResourceManager.GetString("InvalidEmailCounter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверное имя лога.
        /// </summary>
        internal static string InvalidLogName {
            get {
                return ResourceManager.GetString("InvalidLogName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Недопустимое значение параметра в конфигурационной файле.
        /// </summary>
        internal static string InvalidParamValue {
            get {
                return ResourceManager.GetString("InvalidParamValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверный тип теста.
        /// </summary>
        internal static string InvalidTestingMode {
            get {
                return ResourceManager.GetString("InvalidTestingMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверный период прогона тестов.
        /// </summary>
        internal static string InvalidTestingPeriod {
            get {
                return ResourceManager.GetString("InvalidTestingPeriod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверный период срабатывания оповещений.
        /// </summary>
        internal static string InvalidWarningPeriod {
            get {
                return ResourceManager.GetString("InvalidWarningPeriod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверно задано время тревоги.
        /// </summary>
        internal static string InvalidWarningScale {
            get {
                return ResourceManager.GetString("InvalidWarningScale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Срок действия лицензии истек или лицензия не зарегистрирована..
        /// </summary>
        internal static string LicenseExpiredOrNotFoundError {
            get {
                return ResourceManager.GetString("LicenseExpiredOrNotFoundError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Срок действия лицензии подходит к концу.
        /// </summary>
        internal static string LicenseExpiredWarning {
            get {
                return ResourceManager.GetString("LicenseExpiredWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на количество пользователей в сервисе подписи превышает регистрационные данные MonitoringTool.
        /// </summary>
        internal static string LicenseUserCountExiperdError {
            get {
                return ResourceManager.GetString("LicenseUserCountExiperdError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на количество пользователей в сервисе подписи близко к пороговому значению.
        /// </summary>
        internal static string LicenseUserCountExiperdWarning {
            get {
                return ResourceManager.GetString("LicenseUserCountExiperdWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка логов.
        /// </summary>
        internal static string LogMonitoring {
            get {
                return ResourceManager.GetString("LogMonitoring", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при тестировании логов.
        /// </summary>
        internal static string LogMonitoringLogError {
            get {
                return ResourceManager.GetString("LogMonitoringLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при отправке письма о тестах для реакций.
        /// </summary>
        internal static string MailSendError {
            get {
                return ResourceManager.GetString("MailSendError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отсутствует сертификат с {0}, {1}, {2}.
        /// </summary>
        internal static string MissingCertificateError {
            get {
                return ResourceManager.GetString("MissingCertificateError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пустая строка подключения к БД: {0}.
        /// </summary>
        internal static string MissingDbConnectionStringError {
            get {
                return ResourceManager.GetString("MissingDbConnectionStringError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найден сертификат {0} {1} в {2}.
        /// </summary>
        internal static string MissingUserCertificateOfTypeAndIdError {
            get {
                return ResourceManager.GetString("MissingUserCertificateOfTypeAndIdError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно получить сертификат типа &lt;{0}&gt; у пользователя {1}.
        /// </summary>
        internal static string MissingUserCertificateOfTypeError {
            get {
                return ResourceManager.GetString("MissingUserCertificateOfTypeError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на У пользователя {0} нет сохранённых сертификатов.
        /// </summary>
        internal static string MissingUserCertificatesError {
            get {
                return ResourceManager.GetString("MissingUserCertificatesError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найден сертификат со {0} = {1}, {2} = {3} в {4}.
        /// </summary>
        internal static string MissingUserCertificatesWithIdError {
            get {
                return ResourceManager.GetString("MissingUserCertificatesWithIdError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка доступности операции simpleSign.
        /// </summary>
        internal static string NGateTestDescription {
            get {
                return ResourceManager.GetString("NGateTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при тестировании NGate {0}.
        /// </summary>
        internal static string NGateTestLogError {
            get {
                return ResourceManager.GetString("NGateTestLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Состояние nginx отлично от &quot;Running&quot;.
        /// </summary>
        internal static string NginxError {
            get {
                return ResourceManager.GetString("NginxError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка доступности точек распространения ответов OCSP.
        /// </summary>
        internal static string OcspAvailiabilityTestDescription {
            get {
                return ResourceManager.GetString("OcspAvailiabilityTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при проверке OCSP: {0}.
        /// </summary>
        internal static string OcspTestError {
            get {
                return ResourceManager.GetString("OcspTestError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на При тестировании DSS обнаружены ошибки:.
        /// </summary>
        internal static string OneOrMoreTestsErrors {
            get {
                return ResourceManager.GetString("OneOrMoreTestsErrors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметр {0} не является валидным целочисленным {1}.
        /// </summary>
        internal static string ParamIsNotValidIntError {
            get {
                return ResourceManager.GetString("ParamIsNotValidIntError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметр {0} имеет в качестве значения {1} но от него требуется значение {2}.
        /// </summary>
        internal static string ParamIsNotValidSignatureType {
            get {
                return ResourceManager.GetString("ParamIsNotValidSignatureType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметр {0} не является валидным для {1}.
        /// </summary>
        internal static string ParamIsNotValidUriError {
            get {
                return ResourceManager.GetString("ParamIsNotValidUriError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тестирование счетчиков производительности.
        /// </summary>
        internal static string PerfomanceCounterTestDescription {
            get {
                return ResourceManager.GetString("PerfomanceCounterTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка доступности хостов, указанных в CAConfig.
        /// </summary>
        internal static string PingCaTestDescription {
            get {
                return ResourceManager.GetString("PingCaTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при выполнении ping.
        /// </summary>
        internal static string PingCaTestLogError {
            get {
                return ResourceManager.GetString("PingCaTestLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Кол-во записей в файле меньше ожидаемого, пожалуйста проверьте степень использования.
        /// </summary>
        internal static string ProvGammaIsLessThanExpected {
            get {
                return ResourceManager.GetString("ProvGammaIsLessThanExpected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Прием документов в БД запрещен.
        /// </summary>
        internal static string QueueIsNotEnable {
            get {
                return ResourceManager.GetString("QueueIsNotEnable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В одной или нескольких очередях необработанных запросов, ожидающих проверки полномочий число превысило допустимый порог..
        /// </summary>
        internal static string QueueOverflowError {
            get {
                return ResourceManager.GetString("QueueOverflowError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Получение статистики по операциям из RA store.
        /// </summary>
        internal static string RaDataBaseTestDescription {
            get {
                return ResourceManager.GetString("RaDataBaseTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при получении статистики по операциям из RA store: {0}.
        /// </summary>
        internal static string RaDataBaseTestLogError {
            get {
                return ResourceManager.GetString("RaDataBaseTestLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Получение данных об общем количестве очередей обработки запросов, ожидающих проверки полномочий и количестве заблокированных очередей.
        /// </summary>
        internal static string RaQueuesOverflowTestDescription {
            get {
                return ResourceManager.GetString("RaQueuesOverflowTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при запросе данных об общем количестве очередей RA при их переполнении в RA {0}: {1}.
        /// </summary>
        internal static string RaQueuesOverflowTestLogError {
            get {
                return ResourceManager.GetString("RaQueuesOverflowTestLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В MsmqQueuesConfig в разделе AdditionalTable на одном из RA-серверов отключен прием сообщений.
        /// </summary>
        internal static string RaQueuesReseiveDeisabled {
            get {
                return ResourceManager.GetString("RaQueuesReseiveDeisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка состояния Операционных и Неоперационных очередей.
        /// </summary>
        internal static string RaQueuesStateTestDescription {
            get {
                return ResourceManager.GetString("RaQueuesStateTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при проверке очередей.
        /// </summary>
        internal static string RaQueuesStateTestLogError {
            get {
                return ResourceManager.GetString("RaQueuesStateTestLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка работоспособности брокера RA PlatformMS SQL.
        /// </summary>
        internal static string RaServiceBrokerTestDescription {
            get {
                return ResourceManager.GetString("RaServiceBrokerTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Брокер Platform MS SQL не работает..
        /// </summary>
        internal static string RaServiceBrokerTestError {
            get {
                return ResourceManager.GetString("RaServiceBrokerTestError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Данный раздел в файле конфигурации {0} не найден: {1}.
        /// </summary>
        internal static string SectionConfigError {
            get {
                return ResourceManager.GetString("SectionConfigError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при получении списка сертификатов: {0}.
        /// </summary>
        internal static string ServiceCertificatesValidationLogError {
            get {
                return ResourceManager.GetString("ServiceCertificatesValidationLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Служба {0} не отвечает.
        /// </summary>
        internal static string ServiceNotRespond {
            get {
                return ResourceManager.GetString("ServiceNotRespond", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сервис {0} находится в состоянии {1}, но должен быть в {2}..
        /// </summary>
        internal static string ServiceStateNotRunningError {
            get {
                return ResourceManager.GetString("ServiceStateNotRunningError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка корректности создания сигнатур.
        /// </summary>
        internal static string SignatureTestDescription {
            get {
                return ResourceManager.GetString("SignatureTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка наличия и срока действия закрытого ключа сертификата подписи Администратора/Оператора RA (для организации с помощью HSM).
        /// </summary>
        internal static string SimpleCertificateTestDescription {
            get {
                return ResourceManager.GetString("SimpleCertificateTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка наличия и срока действия закрытого ключа сертификата HSM-аудитора (для организации с помощью HSM).
        /// </summary>
        internal static string SimpleCryptoContainerTestDescription {
            get {
                return ResourceManager.GetString("SimpleCryptoContainerTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тест на РКГ.
        /// </summary>
        internal static string SimpleNortaVioviderAvailiabilityTestDescription {
            get {
                return ResourceManager.GetString("SimpleNortaVioviderAvailiabilityTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка работоспособности БД xpki.
        /// </summary>
        internal static string SimpleDbConnectionTestDescription {
            get {
                return ResourceManager.GetString("SimpleDbConnectionTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при тестирование powershell скриптов.
        /// </summary>
        internal static string SimplePowerShellLogError {
            get {
                return ResourceManager.GetString("SimplePowerShellLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка работоспособности powershell скриптов для CA и RA.
        /// </summary>
        internal static string SimplePowershellTestDescription {
            get {
                return ResourceManager.GetString("SimplePowershellTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка работоспособности DssWindowsSevice.
        /// </summary>
        internal static string SimpleServiceTestDescription {
            get {
                return ResourceManager.GetString("SimpleServiceTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при проверке состояния ssh.
        /// </summary>
        internal static string SshError {
            get {
                return ResourceManager.GetString("SshError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отправка тестового SMS
        /// прошла успешно
        /// .
        /// </summary>
        internal static string SuccessSmsConfiguration {
            get {
                return ResourceManager.GetString("SuccessSmsConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно подключиться к сервису {0}: {1}.
        /// </summary>
        internal static string SvcConnectionTestError {
            get {
                return ResourceManager.GetString("SvcConnectionTestError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка доступности веб-сервиса.
        /// </summary>
        internal static string SvsAvailiabilityTestDescription {
            get {
                return ResourceManager.GetString("SvsAvailiabilityTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В конфигурационном файле указано неверное название класса теста.
        /// </summary>
        internal static string TestCreationClassNameError {
            get {
                return ResourceManager.GetString("TestCreationClassNameError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось найти в конфигурационном файле заданное название теста.
        /// </summary>
        internal static string TestCreationConfigNameNotFoundError {
            get {
                return ResourceManager.GetString("TestCreationConfigNameNotFoundError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось создать тест: {0}.
        /// </summary>
        internal static string TestCreationConstructorError {
            get {
                return ResourceManager.GetString("TestCreationConstructorError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на У теста отсутствует сертификат лицензии или срок действия лицензии закончился.
        /// </summary>
        internal static string TestCreationLicenceError {
            get {
                return ResourceManager.GetString("TestCreationLicenceError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при тестировании списка отзыва сертификатов.
        /// </summary>
        internal static string TestCrlVerificationLogError {
            get {
                return ResourceManager.GetString("TestCrlVerificationLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при тестировании контейнера.
        /// </summary>
        internal static string TestCryptoContainerLogError {
            get {
                return ResourceManager.GetString("TestCryptoContainerLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Контейнер удалён.
        /// </summary>
        internal static string TestEngineIsDisposed {
            get {
                return ResourceManager.GetString("TestEngineIsDisposed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при выполнении теста на active.
        /// </summary>
        internal static string TestEnrollsLogError {
            get {
                return ResourceManager.GetString("TestEnrollsLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при выполнении теста {0}.
        /// </summary>
        internal static string TestExecutionError {
            get {
                return ResourceManager.GetString("TestExecutionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тест {0} провалился.
        /// </summary>
        internal static string TestFail {
            get {
                return ResourceManager.GetString("TestFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при тестировании HSMLogTest.
        /// </summary>
        internal static string TestHsmLogError {
            get {
                return ResourceManager.GetString("TestHsmLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка инициализации для теста: {0}. Описание ошибки: {1}.
        /// </summary>
        internal static string TestInitializationError {
            get {
                return ResourceManager.GetString("TestInitializationError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нет названия для теста. Проверьте конфигурационный файл.
        /// </summary>
        internal static string TestNameNotFoundInConfigError {
            get {
                return ResourceManager.GetString("TestNameNotFoundInConfigError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тест {0} не был настроен.
        /// </summary>
        internal static string TestNotInitializedForRun {
            get {
                return ResourceManager.GetString("TestNotInitializedForRun", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тест не был настроен.
        /// </summary>
        internal static string TestNotSetUpError {
            get {
                return ResourceManager.GetString("TestNotSetUpError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В конфигурационном файле не найдены или некорректны параметры {0} для теста.
        /// </summary>
        internal static string TestParamsError {
            get {
                return ResourceManager.GetString("TestParamsError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при тестировании подключения к БД Service Brokers PlatformMSSQL.
        /// </summary>
        internal static string TestSignServerDbConnectionLogError {
            get {
                return ResourceManager.GetString("TestSignServerDbConnectionLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при тестировании криптопровайдера.
        /// </summary>
        internal static string TestSimpleNortavioviderLogError {
            get {
                return ResourceManager.GetString("TestSimpleNortavioviderLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при тестировании подключения к сервису.
        /// </summary>
        internal static string TestSimpleServiceError {
            get {
                return ResourceManager.GetString("TestSimpleServiceError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тестирование контейнера не запускалось.
        /// </summary>
        internal static string TestsNotRunForThisContainer {
            get {
                return ResourceManager.GetString("TestsNotRunForThisContainer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тест {0} прошел успешно.
        /// </summary>
        internal static string TestSuccess {
            get {
                return ResourceManager.GetString("TestSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при выполнении теста проверки свободного места.
        /// </summary>
        internal static string TestUsedDiskSpaceTestLogError {
            get {
                return ResourceManager.GetString("TestUsedDiskSpaceTestLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при выполнении теста проверки занятой памяти.
        /// </summary>
        internal static string TestUsedMemoryTestLogError {
            get {
                return ResourceManager.GetString("TestUsedMemoryTestLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при выполнении операции получения сертификата по {0}. Отсутствует thumbprint сертификата.
        /// </summary>
        internal static string ThumprintNotSetError {
            get {
                return ResourceManager.GetString("ThumprintNotSetError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка доступности TSP серверов.
        /// </summary>
        internal static string TspAvailiabilityTestDescription {
            get {
                return ResourceManager.GetString("TspAvailiabilityTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Время на OCSP сервере отличается от локального.
        /// </summary>
        internal static string TspOcspTimeIsOutOfSync {
            get {
                return ResourceManager.GetString("TspOcspTimeIsOutOfSync", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Получение времени с OCSP и с локального ПК и сравнение. Формат даты: dd/MM/yyyy hh:mm:ss.
        /// </summary>
        internal static string TspOcspTimeTestDescription {
            get {
                return ResourceManager.GetString("TspOcspTimeTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при проверке времени OCSP.
        /// </summary>
        internal static string TspOcspTimeTestError {
            get {
                return ResourceManager.GetString("TspOcspTimeTestError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на При выполнении операции TSP возникла ошибка {0} {1}.
        /// </summary>
        internal static string TspTestError {
            get {
                return ResourceManager.GetString("TspTestError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на HSM gamma records in pool {0} less than expected {1}.
        /// </summary>
        internal static string UnexpectedReultErrror {
            get {
                return ResourceManager.GetString("UnexpectedReultErrror", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Данный вид конфигурационного файла не поддерживается.
        /// </summary>
        internal static string UnknownConfigurationTypeError {
            get {
                return ResourceManager.GetString("UnknownConfigurationTypeError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Данный тип конфигурационного файла не поддерживается.
        /// </summary>
        internal static string UnsupportedConfigurationTypeError {
            get {
                return ResourceManager.GetString("UnsupportedConfigurationTypeError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при проверке свободного места.
        /// </summary>
        internal static string UsedDiscSpaceTestError {
            get {
                return ResourceManager.GetString("UsedDiscSpaceTestError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на получение информации о свободном месте на текущей машине.
        /// </summary>
        internal static string UsedDiskSpaceTestDescription {
            get {
                return ResourceManager.GetString("UsedDiskSpaceTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Получение информации об использовании памяти текущим процессом.
        /// </summary>
        internal static string UsedMemoryTestDescription {
            get {
                return ResourceManager.GetString("UsedMemoryTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при проверке памяти.
        /// </summary>
        internal static string UsedMemoryTestError {
            get {
                return ResourceManager.GetString("UsedMemoryTestError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка аутентификации во время проведения тестового запроса через mTLS: {0}..
        /// </summary>
        internal static string UserAuthenticationTestFailError {
            get {
                return ResourceManager.GetString("UserAuthenticationTestFailError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не запущен демон VPN.
        /// </summary>
        internal static string VpnDemonError {
            get {
                return ResourceManager.GetString("VpnDemonError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверно задана категория счетчика производительности в MonitoringTool.config.
        /// </summary>
        internal static string WrongCounterCategory {
            get {
                return ResourceManager.GetString("WrongCounterCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверно задано значение DeltaValue в MonitoringTool.config.
        /// </summary>
        internal static string WrongDeltaValue {
            get {
                return ResourceManager.GetString("WrongDeltaValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверно задано значение ErrorAmount в MonitoringTool.config.
        /// </summary>
        internal static string WrongErrorAmount {
            get {
                return ResourceManager.GetString("WrongErrorAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверно задано значение ErrorPercent в MonitoringTool.config.
        /// </summary>
        internal static string WrongErrorPercent {
            get {
                return ResourceManager.GetString("WrongErrorPercent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверно задано значение ErrorWindow в MonitoringTool.config.
        /// </summary>
        internal static string WrongErrorWindow {
            get {
                return ResourceManager.GetString("WrongErrorWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверно задана строка для подключения к Opstore.
        /// </summary>
        internal static string WrongOpStoreConnectionString {
            get {
                return ResourceManager.GetString("WrongOpStoreConnectionString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверно задано значение DeltaValue в MonitoringTool.config.
        /// </summary>
        internal static string WrongParamDeltaValue {
            get {
                return ResourceManager.GetString("WrongParamDeltaValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип сервера не является корректным.
        /// </summary>
        internal static string WrongProvType {
            get {
                return ResourceManager.GetString("WrongProvType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверно задан адрес сервиса в секции {2} конфигурационного файла {3}: {0} или {1}.
        /// </summary>
        internal static string WrongServiceAddress {
            get {
                return ResourceManager.GetString("WrongServiceAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверно задан путь приложения в config-файле.
        /// </summary>
        internal static string WrongSystemPath {
            get {
                return ResourceManager.GetString("WrongSystemPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверно задан адрес TSP сервиса {0}:{1}.
        /// </summary>
        internal static string WrongTspAddress {
            get {
                return ResourceManager.GetString("WrongTspAddress", resourceCulture);
            }
        }
    }
}
