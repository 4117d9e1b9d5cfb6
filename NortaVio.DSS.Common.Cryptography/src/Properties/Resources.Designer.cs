namespace NortaVio.DSS.Common.Cryptography.Properties {
    using NortaVio.DSS.Common.Cryptography.Properties;

    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или заново постройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("NortaVio.DSS.Common.Cryptography.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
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
        ///   Ищет локализованную строку, похожую на Ошибка вызова программного интерфейса DSS..
        /// </summary>
        internal static string DSSCryptMgrExcBaseMsg {
            get {
                return ResourceManager.GetString("DSSCryptMgrExcBaseMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неудачная попытка установить контекст криптопровайдера..
        /// </summary>
        internal static string ErrMsgAcquireContextFailed {
            get {
                return ResourceManager.GetString("ErrMsgAcquireContextFailed", resourceCulture);
            }
        }
        
        internal static string ErrMsgActiveNortaVioviderForCopyNotFoundInGroup {
            get {
                return ResourceManager.GetString("ErrMsgActiveNortaVioviderForCopyNotFoundInGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Криптопровайдер не найден..
        /// </summary>
        internal static string ErrMsgActiveNortaVioviderObjectNotFound {
            get {
                return ResourceManager.GetString("ErrMsgActiveNortaVioviderObjectNotFound", resourceCulture);
            }
        }
        
        internal static string ErrMsgCertIdTypeNotSupported {
            get {
                return ResourceManager.GetString("ErrMsgCertIdTypeNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Внесенные изменения не доступны до вызова метода Сommit()..
        /// </summary>
        internal static string ErrMsgChangesUnavaliable {
            get {
                return ResourceManager.GetString("ErrMsgChangesUnavaliable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удаление подписывающего не удалось с ошибкой {0}..
        /// </summary>
        internal static string ErrMsgCryptMsgControlDelSignerInfoFailed {
            get {
                return ResourceManager.GetString("ErrMsgCryptMsgControlDelSignerInfoFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Получение параметров сообщения CryptMsgGetParameter не удалось с ошибкой {0}..
        /// </summary>
        internal static string ErrMsgCryptMsgGetParameterFailed {
            get {
                return ResourceManager.GetString("ErrMsgCryptMsgGetParameterFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка чтения информации подписчика CryptMsgGetParam {0}..
        /// </summary>
        internal static string ErrMsgCryptMsgGetParaSignerInfoFailed {
            get {
                return ResourceManager.GetString("ErrMsgCryptMsgGetParaSignerInfoFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Чтение неподтвержденного атрибута CryptMsgGetParam не удалось с ошибкой {0}..
        /// </summary>
        internal static string ErrMsgCryptMsgGetParaUnauthAttrFailed {
            get {
                return ResourceManager.GetString("ErrMsgCryptMsgGetParaUnauthAttrFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Криптопровайдер вернул ошибку - {0}..
        /// </summary>
        internal static string ErrMsgCryptoApiCallFailed {
            get {
                return ResourceManager.GetString("ErrMsgCryptoApiCallFailed", resourceCulture);
            }
        }
        
        internal static string ErrMsgCryptoKeyAttemptToOpenDeletedKey {
            get {
                return ResourceManager.GetString("ErrMsgCryptoKeyAttemptToOpenDeletedKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неудачная попытка смены пароля криптопровайдера..
        /// </summary>
        internal static string ErrMsgCryptoKeyChangePinFailed {
            get {
                return ResourceManager.GetString("ErrMsgCryptoKeyChangePinFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка связки ключей завершилась неудачей..
        /// </summary>
        internal static string ErrMsgCryptoKeyCheckFailed {
            get {
                return ResourceManager.GetString("ErrMsgCryptoKeyCheckFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Создание пары ключей не удалось..
        /// </summary>
        internal static string ErrMsgCryptoKeyCreateFailed {
            get {
                return ResourceManager.GetString("ErrMsgCryptoKeyCreateFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Недопустимый тип данных ключа..
        /// </summary>
        internal static string ErrMsgCryptoKeyInvalidKeyDataType {
            get {
                return ResourceManager.GetString("ErrMsgCryptoKeyInvalidKeyDataType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно выполнить запрос в текущем состоянии с ошибкой - {0}..
        /// </summary>
        internal static string ErrMsgCryptoKeyInvalidState {
            get {
                return ResourceManager.GetString("ErrMsgCryptoKeyInvalidState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка открытия ключа криптопровайдера..
        /// </summary>
        internal static string ErrMsgCryptoKeyOpenFailed {
            get {
                return ResourceManager.GetString("ErrMsgCryptoKeyOpenFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Операция создания хэша на транспортном ключе завершилась неудачей..
        /// </summary>
        internal static string ErrMsgCryptoKeyTransportCreateHashFail {
            get {
                return ResourceManager.GetString("ErrMsgCryptoKeyTransportCreateHashFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Операция получения SessionKey завершилась неудачей..
        /// </summary>
        internal static string ErrMsgCryptoKeyTransportDeriveFail {
            get {
                return ResourceManager.GetString("ErrMsgCryptoKeyTransportDeriveFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Операция хэширования данных на транспортном ключе завершилась неудачей..
        /// </summary>
        internal static string ErrMsgCryptoKeyTransportHashDataFail {
            get {
                return ResourceManager.GetString("ErrMsgCryptoKeyTransportHashDataFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Операция хеширования SessionKey, на транспортном ключе, завершилась неудачей..
        /// </summary>
        internal static string ErrMsgCryptoKeyTransportHashSessionKeyFail {
            get {
                return ResourceManager.GetString("ErrMsgCryptoKeyTransportHashSessionKeyFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Операция получения открытого ключа, из BLOB-объекта, завершилась неудачей..
        /// </summary>
        internal static string ErrMsgCryptoKeyTransportImportPubKeyFail {
            get {
                return ResourceManager.GetString("ErrMsgCryptoKeyTransportImportPubKeyFail", resourceCulture);
            }
        }
        
        internal static string ErrMsgCryptoKeyTransportInvalidParamIV {
            get {
                return ResourceManager.GetString("ErrMsgCryptoKeyTransportInvalidParamIV", resourceCulture);
            }
        }
        
        internal static string ErrMsgCryptoKeyTransportInvalidParamPin {
            get {
                return ResourceManager.GetString("ErrMsgCryptoKeyTransportInvalidParamPin", resourceCulture);
            }
        }
        
        internal static string ErrMsgCryptoKeyTransportInvalidParamPublicBlob {
            get {
                return ResourceManager.GetString("ErrMsgCryptoKeyTransportInvalidParamPublicBlob", resourceCulture);
            }
        }
        
        internal static string ErrMsgCryptoKeyTransportInvalidParamRnd {
            get {
                return ResourceManager.GetString("ErrMsgCryptoKeyTransportInvalidParamRnd", resourceCulture);
            }
        }
        
        internal static string ErrMsgCryptoKeyTransportInvalidParamSeed {
            get {
                return ResourceManager.GetString("ErrMsgCryptoKeyTransportInvalidParamSeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Операция задания режима шифрования к SessionKey завершилась неудачей..
        /// </summary>
        internal static string ErrMsgCryptoKeyTransportSetKeyParamFail {
            get {
                return ResourceManager.GetString("ErrMsgCryptoKeyTransportSetKeyParamFail", resourceCulture);
            }
        }
        
        internal static string ErrMsgNortaVioviderAquireFailed {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderAquireFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Криптопровайдер по умолчанию не найден в реестре. Дальнейшее продолжение работы с операцией невозможно..
        /// </summary>
        internal static string ErrMsgNortaVioviderCtrDefaultNotFound {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderCtrDefaultNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Криптопровайдер с заданными параметрами не найден в реестре. Дальнейшее продолжение работы с операцией невозможно..
        /// </summary>
        internal static string ErrMsgNortaVioviderCtrNotFound {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderCtrNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно получить/вычислить данные для удаления..
        /// </summary>
        internal static string ErrMsgNortaVioviderDataDeleteFail {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderDataDeleteFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно выполнить поиск информации в БД по вычисленным данным..
        /// </summary>
        internal static string ErrMsgNortaVioviderDataNotFoundByID {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderDataNotFoundByID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка удаления криптопровайдера с ошибкой {0}..
        /// </summary>
        internal static string ErrMsgNortaVioviderDeleteFailed {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderDeleteFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно выполнить удаление/отключение криптопровайдера, т.к. есть зависимые данные..
        /// </summary>
        internal static string ErrMsgNortaVioviderDeleteOrDisableFailHasRelatedData {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderDeleteOrDisableFailHasRelatedData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно выполнить удаление отключенного провайдера, т.к. есть зависимые данные..
        /// </summary>
        internal static string ErrMsgNortaVioviderDisabledDataNotDelete {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderDisabledDataNotDelete", resourceCulture);
            }
        }
        
        internal static string ErrMsgNortaVioviderExportInterdaceNotSupported {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderExportInterdaceNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Криптопровайдер {0} просрочен и был удален из БД..
        /// </summary>
        internal static string ErrMsgNortaVioviderFoundByIdButExpired {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderFoundByIdButExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Криптопровайдер {0} помечен как недоступный..
        /// </summary>
        internal static string ErrMsgNortaVioviderFoundByIdButIsOutOfOrder {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderFoundByIdButIsOutOfOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В требуемой группе провайдеров фактически находится один провайдер. Операция группировки не выполнена..
        /// </summary>
        internal static string ErrMsgNortaVioviderGroupFailedNotOneProvInGroup {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderGroupFailedNotOneProvInGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Группа не содержит ни одного криптопровайдера..
        /// </summary>
        internal static string ErrMsgNortaVioviderGroupIsEmpty {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderGroupIsEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Группа провайдеров с заданным именем не найдена..
        /// </summary>
        internal static string ErrMsgNortaVioviderGroupNotFound {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderGroupNotFound", resourceCulture);
            }
        }
        
        internal static string ErrMsgNortaVioviderGroupNotInitialized {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderGroupNotInitialized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Заданная информация о группе провайдеров не найдена в БД..
        /// </summary>
        internal static string ErrMsgNortaVioviderGroupWithObjectsNotFound {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderGroupWithObjectsNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Среди провайдеров имеющих один тип, присутствуют недоступные ({0}) Дальнейшее продолжение работы с операцией невозможно..
        /// </summary>
        internal static string ErrMsgNortaVioviderInGroupAreOutOfOrder {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderInGroupAreOutOfOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не заданы параметры инициализации..
        /// </summary>
        internal static string ErrMsgNortaVioviderInitializationParamNotSet {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderInitializationParamNotSet", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Интерфейс '{0}' не реализован в классе - '{1}'.
        /// </summary>
        internal static string ErrMsgNortaVioviderInterfaceNotImplemented {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderInterfaceNotImplemented", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Криптопровайдер с данными настройками имеет недопустимые параметры. Подробности - {0}.
        /// </summary>
        internal static string ErrMsgNortaVioviderInvalidSettings {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderInvalidSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Криптопровайдер неэкспортируемый..
        /// </summary>
        internal static string ErrMsgNortaVioviderIsUnExportabel {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderIsUnExportabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ключевой контейнер следует экспортировать с защитой. Ключ контейнера, помечен, как неэкспортируемый..
        /// </summary>
        internal static string ErrMsgNortaVioviderMarkedAsNotExportable {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderMarkedAsNotExportable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Имя мастер-ключа не задано..
        /// </summary>
        internal static string ErrMsgNortaVioviderMasterKeyNameNotSet {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderMasterKeyNameNotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Мониторинг был запущен ранее..
        /// </summary>
        internal static string ErrMsgNortaVioviderMonitoringAlreadyStarted {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderMonitoringAlreadyStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Криптопровайдер не был проинициализирован. Запуск мониторинга криптопровайдера невозможен..
        /// </summary>
        internal static string ErrMsgNortaVioviderMonitoringFailCpObjNotInitialized {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderMonitoringFailCpObjNotInitialized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Криптопровайдер с указанным идентификатором не найден в БД. Дальнейшее продолжение работы с криптопровайдером невозможно..
        /// </summary>
        internal static string ErrMsgNortaVioviderNotFoundById {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderNotFoundById", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно создать криптопровайдер..
        /// </summary>
        internal static string ErrMsgNortaVioviderObjectCreateFail {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderObjectCreateFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно удалить криптопровайдер с ID {0}..
        /// </summary>
        internal static string ErrMsgNortaVioviderObjectDeleteFail {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderObjectDeleteFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно получить список криптопровайдеров из сервиса регистрации..
        /// </summary>
        internal static string ErrMsgNortaVioviderObjectRegisterFail {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderObjectRegisterFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при инициализации объектов криптопровайдеров..
        /// </summary>
        internal static string ErrMsgNortaVioviderObjectsNotInitialized {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderObjectsNotInitialized", resourceCulture);
            }
        }
        
        internal static string ErrMsgNortaVioviderObjectUnRegisterFail {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderObjectUnRegisterFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неудачная попытка задания пароля для контейнера..
        /// </summary>
        internal static string ErrMsgNortaVioviderSetPinFailed {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderSetPinFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка, переданы некорректные параметры. Подробности - {0}..
        /// </summary>
        internal static string ErrMsgNortaVioviderSettingsInvalidParam {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderSettingsInvalidParam", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Операция не выполнима, DssNortaVioviderType источника и приемника не совпадают..
        /// </summary>
        internal static string ErrMsgNortaVioviderSourceAndTargetDssCryptoTypeMismatch {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderSourceAndTargetDssCryptoTypeMismatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на  Операция не выполнима, ProviderType источника и приемника не совпадают..
        /// </summary>
        internal static string ErrMsgNortaVioviderSourceAndTargetProvTypeMismatch {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderSourceAndTargetProvTypeMismatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип, указанный в конфиге, не является классом..
        /// </summary>
        internal static string ErrMsgNortaVioviderTypeIsNotClass {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderTypeIsNotClass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип указанный в настройке криптопровайдера не найден..
        /// </summary>
        internal static string ErrMsgNortaVioviderTypeNotFound {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderTypeNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Криптопровайдер типа {0} не поддерживает интерфейс копирования..
        /// </summary>
        internal static string ErrMsgNortaVioviderTypeNotSupportsCopyInterface {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderTypeNotSupportsCopyInterface", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Попытка разгруппировки невозможна - только один провайдер в группе..
        /// </summary>
        internal static string ErrMsgNortaVioviderUngroupFailedOnlyOneProvInGroup {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderUngroupFailedOnlyOneProvInGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно выполнить операцию выгрузки из памяти для используемого в данный момент криптопровайдера..
        /// </summary>
        internal static string ErrMsgNortaVioviderUnregisterUnavailableOnOpenedObject {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderUnregisterUnavailableOnOpenedObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось создать контейнер с мастер-ключом CryptAcquireContext, код ошибки - {0}..
        /// </summary>
        internal static string ErrMsgNortaVioviderWithMkCreateContainerFail {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderWithMkCreateContainerFail", resourceCulture);
            }
        }
        
        internal static string ErrMsgNortaVioviderWithMkGenRandomFail {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderWithMkGenRandomFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка импорта мастер-ключа во временном контейнере с ошибкой {0}..
        /// </summary>
        internal static string ErrMsgNortaVioviderWithMkImportMkFail {
            get {
                return ResourceManager.GetString("ErrMsgNortaVioviderWithMkImportMkFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В текущий момент выполняются задачи инициализации/переинициализации объектов криптопровайдеров. Данная операция не может быть выполнена..
        /// </summary>
        internal static string ErrMsgDataOpersNotAllowedWhileProvObjectsInitialized {
            get {
                return ResourceManager.GetString("ErrMsgDataOpersNotAllowedWhileProvObjectsInitialized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка получения расширения для типа ключевого контейнера с ошибкой {0}..
        /// </summary>
        internal static string ErrMsgGetContainerExtension {
            get {
                return ResourceManager.GetString("ErrMsgGetContainerExtension", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ключ уже открыт..
        /// </summary>
        internal static string ErrMsgHandleAlreadyOpen {
            get {
                return ResourceManager.GetString("ErrMsgHandleAlreadyOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Этому типу провайдера требуется имя контейнера. Оно не задано в команде на импорт..
        /// </summary>
        internal static string ErrMsgImportFailedContnameNotSpesified {
            get {
                return ResourceManager.GetString("ErrMsgImportFailedContnameNotSpesified", resourceCulture);
            }
        }
        
        internal static string ErrMsgImportFailedInconsistentContname {
            get {
                return ResourceManager.GetString("ErrMsgImportFailedInconsistentContname", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Заданные в команде на импорт данные о провайдере несовместимы с данными, полученными из контейнера ключей..
        /// </summary>
        internal static string ErrMsgImportFailedInconsistentProvTypes {
            get {
                return ResourceManager.GetString("ErrMsgImportFailedInconsistentProvTypes", resourceCulture);
            }
        }
        
        internal static string ErrMsgInconsistentProviderCryptoApiTypeGroup {
            get {
                return ResourceManager.GetString("ErrMsgInconsistentProviderCryptoApiTypeGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Внутренняя ошибка группы криптопровайдеров - при добавлении информации о криптопровайдере в группу возникла ошибка, связанная с различием в типе искомого и добавляемого провайдеров. В группу можно добавлять только криптопровайдеры одного типа. Действие не выполнено..
        /// </summary>
        internal static string ErrMsgInconsistentProviderTypeGroup {
            get {
                return ResourceManager.GetString("ErrMsgInconsistentProviderTypeGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно создать криптопровайдер. Подробности - {0}..
        /// </summary>
        internal static string ErrMsgInvalidAcquireProvWithMasterKey {
            get {
                return ResourceManager.GetString("ErrMsgInvalidAcquireProvWithMasterKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Заданы некорректные параметры типа криптопровайдера..
        /// </summary>
        internal static string ErrMsgInvalidNortaVioviderTypeFormat {
            get {
                return ResourceManager.GetString("ErrMsgInvalidNortaVioviderTypeFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверный формат даты и времени при парсинге строки с параметрами ключа. Параметр строки - {0}, значение - {1}..
        /// </summary>
        internal static string ErrMsgInvalidDateTimeFormatForKeyLifeTime {
            get {
                return ResourceManager.GetString("ErrMsgInvalidDateTimeFormatForKeyLifeTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Недопустимое состояние провайдера при его удалении провайдера из пула..
        /// </summary>
        internal static string ErrMsgInvalidProviderState {
            get {
                return ResourceManager.GetString("ErrMsgInvalidProviderState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип выбора ключа не поддерживается..
        /// </summary>
        internal static string ErrMsgKeyChoiceTypeNotSupported {
            get {
                return ResourceManager.GetString("ErrMsgKeyChoiceTypeNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Получение ключей из парольной фразы не поддерживается провайдером заданного типа..
        /// </summary>
        internal static string ErrMsgKeyDerivationFromPwdNotSupportedForProvType {
            get {
                return ResourceManager.GetString("ErrMsgKeyDerivationFromPwdNotSupportedForProvType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Экспорт ключа данным типом не поддерживается..
        /// </summary>
        internal static string ErrMsgKeyExportOfTypeNotSupported {
            get {
                return ResourceManager.GetString("ErrMsgKeyExportOfTypeNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно найти доступный криптопровайдер заданных параметров в БД. Дальнейшая работа приложения невозможна из-за отсутсвия провайдера..
        /// </summary>
        internal static string ErrMsgNoAvailableProviderFound {
            get {
                return ResourceManager.GetString("ErrMsgNoAvailableProviderFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Заданный тип криптопровайдера в конфигурационном файле не соответствует существующему типу криптопровайдера по API - {0}, провайдера - {1}, версии - {2}..
        /// </summary>
        internal static string ErrMsgNonexistentProviderType {
            get {
                return ResourceManager.GetString("ErrMsgNonexistentProviderType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В текущий момент группа криптопровайдеров пуста. Невозможно выполнить требуемую операцию..
        /// </summary>
        internal static string ErrMsgProviderGroupIsEmpty {
            get {
                return ResourceManager.GetString("ErrMsgProviderGroupIsEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип получателя сообщения не поддерживается..
        /// </summary>
        internal static string ErrMsgRecipientChoiceTypeNotSupported {
            get {
                return ResourceManager.GetString("ErrMsgRecipientChoiceTypeNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Установить хранилище сессионного контекста не удалось..
        /// </summary>
        internal static string ErrMsgSetKpStoreFailed {
            get {
                return ResourceManager.GetString("ErrMsgSetKpStoreFailed", resourceCulture);
            }
        }

        internal static string ErrMsgTestProvKeyExpired {
            get {
                return ResourceManager.GetString("ErrMsgTestProvKeyExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Заданное имя провайдера и его тип не найдено в БД..
        /// </summary>
        internal static string ErrMsgUnknownProviderNameOrType {
            get {
                return ResourceManager.GetString("ErrMsgUnknownProviderNameOrType", resourceCulture);
            }
        }
        
        internal static string ErrMsgUnRegistrationNotAllowedWhileProvObjectsInitialized {
            get {
                return ResourceManager.GetString("ErrMsgUnRegistrationNotAllowedWhileProvObjectsInitialized", resourceCulture);
            }
        }
    }
}
