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
        ///   Ищет локализованную строку, похожую на Проверка доступности криптопровайдеров системы аудита.
        /// </summary>
        internal static string AuditNortaVioviderAvailiabilityTestDescription {
            get {
                return ResourceManager.GetString("AuditNortaVioviderAvailiabilityTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Клиент с Id: &quot;{0}&quot; Название: &quot;{1}&quot; Срок действия секрета клиента истек.
        /// </summary>
        internal static string ClientSecretExpireError {
            get {
                return ResourceManager.GetString("ClientSecretExpireError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Клиент с Id: &quot;{0}&quot; Название: &quot;{1}&quot; Срок действия секрета клиента скоро истечет.
        /// </summary>
        internal static string ClientSecretExpireWarning {
            get {
                return ResourceManager.GetString("ClientSecretExpireWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка срока действия Client Secret OAuth клиентов.
        /// </summary>
        internal static string ClientSecretTestDescription {
            get {
                return ResourceManager.GetString("ClientSecretTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка доступности криптопровайдеров Сервера Подписи.
        /// </summary>
        internal static string NortaVioviderAvailiabilityTestDescription {
            get {
                return ResourceManager.GetString("NortaVioviderAvailiabilityTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка подключения к ресурсу по адресу: &quot;{0}&quot;.
        /// </summary>
        internal static string NortaVioviderCollectionInitError {
            get {
                return ResourceManager.GetString("NortaVioviderCollectionInitError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Срок действия мастер-ключа у криптопровайдера: &quot;{0}&quot; истекает {1}.
        /// </summary>
        internal static string NortaVioviderMasterKeyExpiredAt {
            get {
                return ResourceManager.GetString("NortaVioviderMasterKeyExpiredAt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на У криптопровайдера: &quot;{0}&quot; достигнут или скоро достигнется конец срока действия мастер-ключа.
        /// </summary>
        internal static string NortaVioviderMasterKeyExpiredError {
            get {
                return ResourceManager.GetString("NortaVioviderMasterKeyExpiredError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на У криптопровайдера: &quot;{0}&quot; срок действия резервного мастер-ключа скоро закончится.
        /// </summary>
        internal static string NortaVioviderMasterKeyReadOnlyExpired {
            get {
                return ResourceManager.GetString("NortaVioviderMasterKeyReadOnlyExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на У криптопровайдера: &quot;{0}&quot; срок действия резервного мастер-ключа истекает {1}.
        /// </summary>
        internal static string NortaVioviderMasterKeyReadOnlyExpiredAt {
            get {
                return ResourceManager.GetString("NortaVioviderMasterKeyReadOnlyExpiredAt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка подключения к базе данных Сервера Подписи:
        ///{0}.
        /// </summary>
        internal static string DataBaseConnectError {
            get {
                return ResourceManager.GetString("DataBaseConnectError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка счетчика операций.
        /// </summary>
        internal static string EnrollAvailiabilityTestDescription {
            get {
                return ResourceManager.GetString("EnrollAvailiabilityTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Счетчик операций с Id: &quot;{0}&quot; и именем &quot;{1}&quot; неактивен.
        /// </summary>
        internal static string EnrollNotActiveLogError {
            get {
                return ResourceManager.GetString("EnrollNotActiveLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка подключения к ресурсу по адресу: &quot;{0}&quot;.
        /// </summary>
        internal static string EnrollsCollectionInitError {
            get {
                return ResourceManager.GetString("EnrollsCollectionInitError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка.
        /// </summary>
        internal static string ErrorMessageBoxTitle {
            get {
                return ResourceManager.GetString("ErrorMessageBoxTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Период действия сертификата сервера приложений истекает {0}:
        ///{1}..
        /// </summary>
        internal static string FeCertificateExpireWarning {
            get {
                return ResourceManager.GetString("FeCertificateExpireWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось подключиться к сертификату сервера приложений. Возможно, не установлен требуемый сертификат, или некорректные параметры:
        ///{0}..
        /// </summary>
        internal static string FeCertificateMissingError {
            get {
                return ResourceManager.GetString("FeCertificateMissingError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найдена связка закрытого ключа.
        /// </summary>
        internal static string FeCertificatesPrivateKeyValidationFailedError {
            get {
                return ResourceManager.GetString("FeCertificatesPrivateKeyValidationFailedError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найдена связка закрытого ключа.
        /// </summary>
        internal static string FeCertificatesPrivateKeyValidationFailedWarning {
            get {
                return ResourceManager.GetString("FeCertificatesPrivateKeyValidationFailedWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка валидности сертификатов Сервера Приложений.
        /// </summary>
        internal static string FeCertificatesTestDescription {
            get {
                return ResourceManager.GetString("FeCertificatesTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сертификат сервера приложений поврежден или отозван. Требуется его замена:
        ///{0}.
        /// </summary>
        internal static string FeCertificateValidationFailedError {
            get {
                return ResourceManager.GetString("FeCertificateValidationFailedError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось подключиться к сертификату сервера приложений. Возможно, не установлен требуемый сертификат, или некорректные параметры:
        ///{0}..
        /// </summary>
        internal static string FeClaimCertificateMissing {
            get {
                return ResourceManager.GetString("FeClaimCertificateMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Период действия сертификата верификации роли у сертификата сервера приложения истекает {0}:
        ///{1}..
        /// </summary>
        internal static string FeClaimsCertificateExpireWarning {
            get {
                return ResourceManager.GetString("FeClaimsCertificateExpireWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найдена связка закрытого ключа сертификата верификации роли.
        /// </summary>
        internal static string FeClaimsCertificatesPrivateKeyValidationFailedError {
            get {
                return ResourceManager.GetString("FeClaimsCertificatesPrivateKeyValidationFailedError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найдена связка закрытого ключа сертификата верификации роли.
        /// </summary>
        internal static string FeClaimsCertificatesPrivateKeyValidationFailedWarning {
            get {
                return ResourceManager.GetString("FeClaimsCertificatesPrivateKeyValidationFailedWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сертификат верификации роли для сертификата сервера приложений поврежден или отозван. Требуется его замена:
        ///{0}.
        /// </summary>
        internal static string FeClaimsCertificateValidationFailError {
            get {
                return ResourceManager.GetString("FeClaimsCertificateValidationFailError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на -Не удалось получить отпечаток сертификата сервера приложений :&quot;{0}&quot;.
        /// </summary>
        internal static string GetFeThumbprintLogError {
            get {
                return ResourceManager.GetString("GetFeThumbprintLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на -Не удалось получить отпечаток сертификата сервера подписи :&quot;{0}&quot;.
        /// </summary>
        internal static string GetSignServerThumbprintLogError {
            get {
                return ResourceManager.GetString("GetSignServerThumbprintLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на -Не удалось получить отпечаток сертификата общего назначения сервера идентификации и доступа :&quot;{0}&quot;.
        /// </summary>
        internal static string GetStsThumbprintLogError {
            get {
                return ResourceManager.GetString("GetStsThumbprintLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Срок действия лицензии истекает {0} или исчерпывается максимальное число пользователей ({1}).
        /// </summary>
        internal static string LicenseExpiredByTimeAndUsersWarning {
            get {
                return ResourceManager.GetString("LicenseExpiredByTimeAndUsersWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Срок действия лицензии истек або она отсутствует.
        /// </summary>
        internal static string LicenseExpiredOrNotFoundError {
            get {
                return ResourceManager.GetString("LicenseExpiredOrNotFoundError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Срок действия лицензии истекает {0}.
        /// </summary>
        internal static string LicenseExpiredWarning {
            get {
                return ResourceManager.GetString("LicenseExpiredWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Срок действия лицензии пуст.
        /// </summary>
        internal static string LicenseGroupExpiredError {
            get {
                return ResourceManager.GetString("LicenseGroupExpiredError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Количество пользователей превышено.
        /// </summary>
        internal static string LicenseUserCountExiperdError {
            get {
                return ResourceManager.GetString("LicenseUserCountExiperdError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Максимальное количество пользователей ({0}) скоро будет превышено.
        /// </summary>
        internal static string LicenseUserCountExiperdWarning {
            get {
                return ResourceManager.GetString("LicenseUserCountExiperdWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сертификат для {0} не найден, или не установлен.
        /// </summary>
        internal static string MissingCertificateError {
            get {
                return ResourceManager.GetString("MissingCertificateError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на База данных Сервера Подписи: отсутствуют параметры подключения.
        /// </summary>
        internal static string MissingDbConnectionStringError {
            get {
                return ResourceManager.GetString("MissingDbConnectionStringError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сертификат TLS/SSL не найден, или не установлен &quot;{0}&quot;.
        /// </summary>
        internal static string MissingTlsCertificateError {
            get {
                return ResourceManager.GetString("MissingTlsCertificateError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка доступности криптопровайдеров KeyVault сервера приложения .
        /// </summary>
        internal static string MyDssNortaVioviderAvailiabilityTestDescription {
            get {
                return ResourceManager.GetString("MyDssNortaVioviderAvailiabilityTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка проверки лицензии: лицензия не установлена.
        /// </summary>
        internal static string NoLicenceFound {
            get {
                return ResourceManager.GetString("NoLicenceFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Переданный параметр: &quot;{0}&quot; было получить числовое значение...
        /// </summary>
        internal static string ParamIsNotValidIntError {
            get {
                return ResourceManager.GetString("ParamIsNotValidIntError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка проверки сертификатов Сервера Подписи и Сервера Приложений.
        /// </summary>
        internal static string ServiceCertificatesValidationLogError {
            get {
                return ResourceManager.GetString("ServiceCertificatesValidationLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка подключения к Базе данных Сервера Подписи.
        /// </summary>
        internal static string SignServerDbConnectionTestDescription {
            get {
                return ResourceManager.GetString("SignServerDbConnectionTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Период действия сервиса авторизации и распределения заданий сервера подписи истекает {0}:
        ///{1}..
        /// </summary>
        internal static string SsCertificateExpireWarning {
            get {
                return ResourceManager.GetString("SsCertificateExpireWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось подключиться к сервису авторизации и распределения заданий Сервера Подписи. Возможно, не установлен требуемый сертификат, или некорректные параметры:
        ///{0}..
        /// </summary>
        internal static string SsCertificateMissingError {
            get {
                return ResourceManager.GetString("SsCertificateMissingError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найдена связка закрытого ключа сервиса авторизации и распределения заданий Сервера Подписи.
        /// </summary>
        internal static string SsCertificatesPrivateKeyValidationFailedError {
            get {
                return ResourceManager.GetString("SsCertificatesPrivateKeyValidationFailedError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найдена связка закрытого ключа Сервиса авторизации и распределения заданий Сервера Подписи.
        /// </summary>
        internal static string SsCertificatesPrivateKeyValidationFailedWarning {
            get {
                return ResourceManager.GetString("SsCertificatesPrivateKeyValidationFailedWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка валидности сертификатов Сервера Подписи.
        /// </summary>
        internal static string SsCertificatesTestDescription {
            get {
                return ResourceManager.GetString("SsCertificatesTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сертификат сервиса авторизации и распределения заданий Сервера Подписи поврежден или отозван. Требуется его замена:
        ///{0}.
        /// </summary>
        internal static string SsCertificateValidationFailedError {
            get {
                return ResourceManager.GetString("SsCertificateValidationFailedError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось подключиться к сервису авторизации и распределения заданий Сервера Подписи. Возможно, не установлен требуемый сертификат, или некорректные параметры:
        ///{0}..
        /// </summary>
        internal static string SsClaimCertificateMissing {
            get {
                return ResourceManager.GetString("SsClaimCertificateMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Период действия сертификата верификации роли у сервиса авторизации и распределения заданий Сервера Подписи истекает {0}:
        ///{1}..
        /// </summary>
        internal static string SsClaimsCertificateExpireWarning {
            get {
                return ResourceManager.GetString("SsClaimsCertificateExpireWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сертификат верификации роли для сертификата сервиса авторизации и распределения заданий поврежден или отозван. Требуется его замена:
        ///{0}.
        /// </summary>
        internal static string SsClaimsCertificateValidationFailError {
            get {
                return ResourceManager.GetString("SsClaimsCertificateValidationFailError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найдена связка закрытого ключа сертификата верификации роли.
        /// </summary>
        internal static string SsClaimsPrivateKeyValidationFailedError {
            get {
                return ResourceManager.GetString("SsClaimsPrivateKeyValidationFailedError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найдена связка закрытого ключа сертификата верификации роли.
        /// </summary>
        internal static string SsClaimsPrivateKeyValidationFailedWarning {
            get {
                return ResourceManager.GetString("SsClaimsPrivateKeyValidationFailedWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Период действия сертификата сервиса удаленной подписи у сервера подписи истекает {0}:
        ///{1}..
        /// </summary>
        internal static string SsEnrollCertificateExpireWarning {
            get {
                return ResourceManager.GetString("SsEnrollCertificateExpireWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось получить thumbprint сертификата, привязанного к работе по сертификату.
        /// </summary>
        internal static string SsEnrollCertificateThumprintRetrieveError {
            get {
                return ResourceManager.GetString("SsEnrollCertificateThumprintRetrieveError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сертификат сервиса удаленной подписи у сервера подписи не действителен.
        /// </summary>
        internal static string SsEnrollCertificateValidationFailError {
            get {
                return ResourceManager.GetString("SsEnrollCertificateValidationFailError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найдена связка закрытого ключа сертификата сервиса удаленной подписи.
        /// </summary>
        internal static string SsEnrollsPrivateKeyValidationFailedError {
            get {
                return ResourceManager.GetString("SsEnrollsPrivateKeyValidationFailedError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найдена связка закрытого ключа сертификата сервиса удаленной подписи.
        /// </summary>
        internal static string SsEnrollsPrivateKeyValidationFailedWarning {
            get {
                return ResourceManager.GetString("SsEnrollsPrivateKeyValidationFailedWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Для сертификата: &quot;{0}&quot; Срок действия истекает: {0}.
        /// </summary>
        internal static string SslCertificateExpireWarning {
            get {
                return ResourceManager.GetString("SslCertificateExpireWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найдена связка закрытого ключа сертификата TLS/SSL.
        /// </summary>
        internal static string SslCertificatesPrivateKeyValidationFailedError {
            get {
                return ResourceManager.GetString("SslCertificatesPrivateKeyValidationFailedError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найдена связка закрытого ключа сертификата TLS/SSL.
        /// </summary>
        internal static string SslCertificatesPrivateKeyValidationFailedWarning {
            get {
                return ResourceManager.GetString("SslCertificatesPrivateKeyValidationFailedWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка срока действия лицензии.
        /// </summary>
        internal static string SsLicenceTestTestDescription {
            get {
                return ResourceManager.GetString("SsLicenceTestTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка в процессе проверки лицензии: 
        ///{0}.
        /// </summary>
        internal static string SsLicenseTestLogError {
            get {
                return ResourceManager.GetString("SsLicenseTestLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сертификат: &quot;{0}&quot; поврежден или отозван. Требуется его замена:
        ///{1}.
        /// </summary>
        internal static string SslSertificatesValidationFailedError {
            get {
                return ResourceManager.GetString("SslSertificatesValidationFailedError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Период действия сертификата сервера идентификации и доступа истекает {0}:
        ///{1}..
        /// </summary>
        internal static string StsCertificateExpireWarning {
            get {
                return ResourceManager.GetString("StsCertificateExpireWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось подключиться к сертификату сервера идентификации и доступа. Возможно, не установлен требуемый сертификат, или некорректные параметры:
        ///{0}..
        /// </summary>
        internal static string StsCertificateMissingError {
            get {
                return ResourceManager.GetString("StsCertificateMissingError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найдена связка закрытого ключа сервиса идентификации и доступа.
        /// </summary>
        internal static string StsCertificatesPrivateKeyValidationFailedError {
            get {
                return ResourceManager.GetString("StsCertificatesPrivateKeyValidationFailedError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найдена связка закрытого ключа сервиса идентификации и доступа.
        /// </summary>
        internal static string StsCertificatesPrivateKeyValidationFailedWarning {
            get {
                return ResourceManager.GetString("StsCertificatesPrivateKeyValidationFailedWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка валидности сертификатов Сервера Идентификации и Доступа.
        /// </summary>
        internal static string StsCertificatesTestDescription {
            get {
                return ResourceManager.GetString("StsCertificatesTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сертификат сервиса идентификации и доступа поврежден или отозван. Требуется его замена:
        ///{0}.
        /// </summary>
        internal static string StsCertificateValidationFailedError {
            get {
                return ResourceManager.GetString("StsCertificateValidationFailedError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка доступности криптопровайдеров Сервера Идентификации и Доступа.
        /// </summary>
        internal static string StsNortaVioviderAvailiabilityTestDescription {
            get {
                return ResourceManager.GetString("StsNortaVioviderAvailiabilityTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка подключения к базам данных Сервера Идентификации и Доступа.
        /// </summary>
        internal static string StsDbConnectionTestDescription {
            get {
                return ResourceManager.GetString("StsDbConnectionTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на  для Identity Provider Период действия сертификата : {0}: 
        ///{1}..
        /// </summary>
        internal static string StsIdentityProviderCertificateExpireWarning {
            get {
                return ResourceManager.GetString("StsIdentityProviderCertificateExpireWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось подключиться к сертификату Identity Provider сервиса идентификации и доступа. Возможно, не установлен требуемый сертификат, или некорректные параметры:
        ///{0}..
        /// </summary>
        internal static string StsIdentityProviderCertificateMissinglError {
            get {
                return ResourceManager.GetString("StsIdentityProviderCertificateMissinglError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найдена связка закрытого ключа для Identity Provider.
        /// </summary>
        internal static string StsIdentityProviderCertificatesPrivateKeyValidationFailedError {
            get {
                return ResourceManager.GetString("StsIdentityProviderCertificatesPrivateKeyValidationFailedError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найдена связка закрытого ключа для Identity Provider.
        /// </summary>
        internal static string StsIdentityProviderCertificatesPrivateKeyValidationFailedWarning {
            get {
                return ResourceManager.GetString("StsIdentityProviderCertificatesPrivateKeyValidationFailedWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сертификат для Identity Provider поврежден или отозван. Требуется его замена:
        ///{0}.
        /// </summary>
        internal static string StsIdentityProviderCertificateValidationFailError {
            get {
                return ResourceManager.GetString("StsIdentityProviderCertificateValidationFailError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка срока действия лицензии сервера авторизации.
        /// </summary>
        internal static string StsLicenceTestTestDescription {
            get {
                return ResourceManager.GetString("StsLicenceTestTestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка в процессе проверки лицензии: 
        ///{0}.
        /// </summary>
        internal static string StsLicenseTestLogError {
            get {
                return ResourceManager.GetString("StsLicenseTestLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Период действия сертификата доверенной стороны истекает {0}: 
        ///{1}.
        /// </summary>
        internal static string StsRelyingPartyCertificateExpireWarning {
            get {
                return ResourceManager.GetString("StsRelyingPartyCertificateExpireWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сертификат доверенной стороны не действителен.
        /// </summary>
        internal static string StsRelyingPartyCertificateValidationFailError {
            get {
                return ResourceManager.GetString("StsRelyingPartyCertificateValidationFailError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найдена связка закрытого ключа сертификата для RelyingParty.
        /// </summary>
        internal static string StsStsRelyingPartyCertificatesPrivateKeyValidationFailedError {
            get {
                return ResourceManager.GetString("StsStsRelyingPartyCertificatesPrivateKeyValidationFailedError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найдена связка закрытого ключа сертификата для RelyingParty.
        /// </summary>
        internal static string StsStsRelyingPartyCertificatesPrivateKeyValidationFailedWarning {
            get {
                return ResourceManager.GetString("StsStsRelyingPartyCertificatesPrivateKeyValidationFailedWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка в процессе проверки криптопровайдера для системы аудита: &quot;{0}&quot;.
        /// </summary>
        internal static string TestAuditNortaviovidersLogError {
            get {
                return ResourceManager.GetString("TestAuditNortaviovidersLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка в процессе проверки криптопровайдеров криптопровайдерьных групп для Сервера Подписи: &quot;{0}&quot;.
        /// </summary>
        internal static string TestNortaviovidersGroupLogError {
            get {
                return ResourceManager.GetString("TestNortaviovidersGroupLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка проверки криптопровайдеров для Сервера Подписи: &quot;{0}&quot;.
        /// </summary>
        internal static string TestNortaviovidersLogError {
            get {
                return ResourceManager.GetString("TestNortaviovidersLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка проверки счетчиков операций.
        /// </summary>
        internal static string TestEnrollsLogError {
            get {
                return ResourceManager.GetString("TestEnrollsLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка в процессе проверки параметров. Проверьте конфигурационные файлы..
        /// </summary>
        internal static string TestParamsError {
            get {
                return ResourceManager.GetString("TestParamsError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка проверки подключения к базе данных Сервера Подписи.
        /// </summary>
        internal static string TestSignServerDbConnectionLogError {
            get {
                return ResourceManager.GetString("TestSignServerDbConnectionLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка в процессе проверки криптопровайдера: &quot;{0}&quot;.
        /// </summary>
        internal static string TestStsNortaviovidersLogError {
            get {
                return ResourceManager.GetString("TestStsNortaviovidersLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка проверки подключения к базам данных Сервера Идентификации и Доступа.
        /// </summary>
        internal static string TestStsDbConnectionLogError {
            get {
                return ResourceManager.GetString("TestStsDbConnectionLogError", resourceCulture);
            }
        }
        
        internal static string TimeLimitedMobileAuthLicence {
            get {
                return ResourceManager.GetString("TimeLimitedMobileAuthLicence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неправильная функция delta.
        /// </summary>
        internal static string WrongDeltaValue {
            get {
                return ResourceManager.GetString("WrongDeltaValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неправильный EnrollID.
        /// </summary>
        internal static string WrongEnrollID {
            get {
                return ResourceManager.GetString("WrongEnrollID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неправильный UserCount.
        /// </summary>
        internal static string WrongUserCount {
            get {
                return ResourceManager.GetString("WrongUserCount", resourceCulture);
            }
        }
    }
}
