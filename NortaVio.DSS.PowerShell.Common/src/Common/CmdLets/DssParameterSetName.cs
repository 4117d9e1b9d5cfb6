namespace NortaVio.DSS.PowerShell.Common.CmdLets
{
    /// <summary>
    /// Константы имен наборов параметров.
    /// </summary>
    public class DssParameterSetName
    {
        /// <summary>
        /// Набор параметров по умолчанию.
        /// </summary>
        public const string DefaultParamSet = "DefaultParamSet";

        /// <summary>
        /// Набор параметров по имени или идентификатору объекта.
        /// </summary>
        public const string ObjectNameOrIdParamSet = "ObjectNameOrIdParamSet";

        /// <summary>
        /// Набор параметров с передачей объекта через конвеер.
        /// </summary>
        public const string InputObjectParamSet = "InputObjectParamSet";

        /// <summary>
        /// Набор параметров с отпечатком сертификата.
        /// </summary>
        public const string ThumbprintParamSet = "ThumbprintParamSet";

        /// <summary>
        /// Набор параметров для подключения к локальной СУБД
        /// </summary>
        public const string LocalSQLParamSet = "LocalSQLParamSet";

        /// <summary>
        /// Набор параметров для подключения к удаленной СУБД
        /// </summary>
        public const string RemoteSQLParamSet = "RemoteSQLParamSet";
        
        /// <summary>
        /// Имя набора параметров ввода списка ключей из файла
        /// </summary>
        public const string SimAuthKeysFileInput = "SimAuthKeysFileInput";

        /// <summary>
        /// Имя набора параметров ввода списка ключей через CmdLet
        /// </summary>
        public const string SimAuthKeysIccidSetInput = "SimAuthKeysIccidSetInput";

        /// <summary>
        /// Имя набора параметров использования файла и сервера работы с сертификатами для конфигурации
        /// </summary>
        public const string ImportConfigurationInclude = "ImportConfigurationInclude";

        /// <summary>
        /// Paired with ImportConfigurationInclude. Parameter set names are compared as plain
        /// strings with ParameterSetName, as in the event cmdlets. A changed value must still match
        /// every ParameterAttribute and switch case that uses it.
        /// </summary>
        public const string ImportConfigurationExclude = "ImportConfigurationExclude";

    } // конец DssParameterSetName
}
