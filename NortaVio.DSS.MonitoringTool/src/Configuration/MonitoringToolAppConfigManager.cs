/*
 * Loads the monitoring tool's settings from the executable config file in the installation folder,
 * resolves the monitoring mode and the path of its mode-specific config file, and verifies each
 * stored licence into ConfigLicences, merging the valid ones into Licence. Initialize must run
 * first: it opens the configuration that SaveConfiguration writes back, and on first run it calls
 * SaveConfiguration itself to store the install date. AddNewLicence changes only the in-memory
 * dictionary; the stored licence list changes when SaveConfiguration serializes the dictionary
 * keys.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using Newtonsoft.Json;
using NortaVio.DSS.MonitoringTool.Configuration.Helpers;
using Newtonsoft.Json.Linq;
using NortaVio.DSS.MonitoringTool.Configuration.Licence;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using System.Security.Cryptography;
using System.Linq;
using NortaVio.DSS.Common.Utils.License;

namespace NortaVio.DSS.MonitoringTool.Configuration
{
    public class MonitoringToolAppConfigManager
    {
        #region Consts

        /// <summary>
        /// Лицензия по умолчанию
        /// </summary>
        private const string InitLicenceString = "HM100-X0030-00TET-GW1DE-Z81KN";

        /// <summary>
        /// Параметр конфигурации с лицензией
        /// </summary>
        private const string LicenceParamName = "Licence";

        /// <summary>
        /// Свойство конфигурации с режимом мониторинга
        /// </summary>
        private const string ModeParamName = "MonitoringMode";

        /// <summary>
        /// Дата инициализации монитора
        /// </summary>
        private const string InstallDate = "InstallDate";

        #endregion // Consts

        #region Props

        /// <summary>
        /// Keyed by the raw licence string; SaveConfiguration persists exactly these keys as a JSON
        /// array.
        /// </summary>
        public Dictionary<string, LicenseInfo> ConfigLicences { get; set; }

        public string ModeConfigFilePath { get; private set; }

        public MonitoringMode ConfigMonitoringMode { get; set; }

        /// <summary>
        /// Bitwise OR of the monitoring types of licences whose State is Valid; only Initialize
        /// extends it, AddNewLicence does not.
        /// </summary>
        public LicenceTestType Licence { get; private set; }

        /// <summary>
        /// Encoded install date passed to licence verification; null until read from the
        /// InstallDate setting or taken from the first-run default licence.
        /// </summary>
        public string EncodedInstallDateTime { get; private set; }

        #endregion

        #region Variables

        /// <summary>
        /// Файл конфигурации исполняемого файла
        /// </summary>
        private System.Configuration.Configuration configuration;

        #endregion // Variables


        public void Initialize()
        {
            #region Чтение файла конфигурации

            var installationPath = HealthMonitorInstallationPathHelper.GetInstallationPath();
            ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap()
            {
                ExeConfigFilename = Path.Combine(installationPath, "NortaVio.DSS.MonitoringTool.exe.config")
            };
            // Opens the named file rather than the running process's own config, so settings come
            // from the installation folder.
            configuration = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);

            #endregion

            #region Режим мониторинга

            // A missing setting yields an empty string, which Enum.TryParse rejects, so the
            // exception below fires; a numeric string can still parse to an undefined value, which
            // the switch default rejects.
            var configType = TryGetStringValue(configuration.AppSettings, ModeParamName);
            if (!Enum.TryParse(configType, out MonitoringMode configTypeEnum))
                throw new Exception(String.Format(Resources.UnknownConfigurationTypeError, configType));

            ConfigMonitoringMode = configTypeEnum;

            #endregion // Режим мониторинга

            #region Конфигурация мониторинга

            string configName;

            switch (ConfigMonitoringMode)
            {
                case MonitoringMode.Default:
                    // The key is built from the enum name: in Min mode it reads
                    // MinModeConfigFileName, and a value of min.json gives the installation folder
                    // combined with min.json.
                    configName = TryGetStringValue(configuration.AppSettings, $"{MonitoringMode.Default}ModeConfigFileName");
                    ModeConfigFilePath = Path.Combine(installationPath, configName);
                    break;
                case MonitoringMode.Min:
                    configName = TryGetStringValue(configuration.AppSettings, $"{MonitoringMode.Min}ModeConfigFileName");
                    ModeConfigFilePath = Path.Combine(installationPath, configName);
                    break;
                default:
                    throw new Exception(String.Format(Resources.UnsupportedConfigurationTypeError, configTypeEnum));
            }

            #endregion // Конфигурация мониторинга

            #region Дата инициализации монитора

            var encodedDate = TryGetStringValue(configuration.AppSettings, InstallDate);

            // An empty or absent setting leaves EncodedInstallDateTime null, which selects the
            // first-run branch in the licence loop.
            if (!string.IsNullOrEmpty(encodedDate))
                EncodedInstallDateTime = encodedDate;

            #endregion

            #region Лицензии мониторинга

            // Rebuilt on each call, so licences added through AddNewLicence but never saved are
            // dropped.
            ConfigLicences = new Dictionary<string, LicenseInfo>();

            var rawLicences = TryGetStringValue(configuration.AppSettings, LicenceParamName);
            List<string> parsedLicences;

            try
            {
                // The setting is expected to hold a JSON array of licence strings; any parse
                // failure becomes a general exception carrying the inner message.
                parsedLicences = JsonConvert.DeserializeObject<List<string>>(rawLicences);
            }
            catch (Exception ex)
            {
                throw new Exception("Произошла ошибка при чтении инфомации о лицензии: [" + ex.Message + "]");
            }

            // Если лицензия не задана, инициализируем лицензию по умолчанию (HM100)
            if (parsedLicences == null || parsedLicences.Count == 0)
                parsedLicences = new List<string>() { InitLicenceString };

            // Each licence is added under its own text, so a duplicate string in the stored array
            // makes Add throw.
            foreach (var licence in parsedLicences)
            {
                LicenseInfo parsedLicence;

                // Если дата установки монитора ещё не инициализирована,
                // разбираем лицензию по умолчанию относительно текущего момента,
                // запоминаем дату установки и сохраняем конфиг.
                if (EncodedInstallDateTime == null)
                {
                    // Verifies the default licence against the current moment and saves at once so
                    // the derived install date persists across restarts; the result is stored
                    // under the current loop key.
                    LicenseInfo.TryParseAndVerifyLicenseByNow(InitLicenceString, string.Empty, out parsedLicence);
                    EncodedInstallDateTime = parsedLicence.InstallDateEncoded;
                    SaveConfiguration();
                }
                // Иначе проверяем лицензию относительно сохранённой даты установки
                else
                {
                    // The result is kept even when verification fails; only its State decides
                    // below whether it contributes.
                    LicenseInfo.TryParseAndVerifyLicense(licence, string.Empty, EncodedInstallDateTime, out parsedLicence);
                }

                ConfigLicences.Add(licence, parsedLicence);
            }

            // If one valid licence grants type A and another grants B, Licence ends as A | B.
            foreach (var licence in ConfigLicences.Values)
            {
                // Объединяем типы мониторинга всех действительных лицензий
                if (licence.State == LicenseState.Valid)
                    Licence |= licence.MonigotringLicenceType;
            }

            #endregion // Лицензии мониторинга
        }

        /// <summary>
        /// Ignores licences already present and the default licence itself; a new licence evicts
        /// the default entry, so once saved the default is no longer persisted. Verification uses
        /// the overload without an install date.
        /// </summary>
        public void AddNewLicence(string licence)
        {
            if(!ConfigLicences.ContainsKey(licence))
            {
                if (licence == InitLicenceString)
                    return;
                else
                {
                    if (ConfigLicences.ContainsKey(InitLicenceString))
                        ConfigLicences.Remove(InitLicenceString);

                    LicenseInfo.TryParseAndVerifyLicense(licence, String.Empty, out var verifiedLicense);

                    ConfigLicences.Add(licence, verifiedLicense);
                }
            }
        }

        /// <summary>
        /// Each of the three settings is created when absent before assignment, because the
        /// collection indexer gives null for a missing key; Modified mode writes back only changed
        /// settings.
        /// </summary>
        public void SaveConfiguration()
        {
            if (!configuration.AppSettings.Settings.AllKeys.Contains(ModeParamName))
                configuration.AppSettings.Settings.Add(new KeyValueConfigurationElement(ModeParamName, string.Empty));

            configuration.AppSettings.Settings[ModeParamName].Value = ConfigMonitoringMode.ToString();

            var licences = JsonConvert.SerializeObject(ConfigLicences.Keys);
            if (!configuration.AppSettings.Settings.AllKeys.Contains(LicenceParamName))
                configuration.AppSettings.Settings.Add(new KeyValueConfigurationElement(LicenceParamName, string.Empty));

            configuration.AppSettings.Settings[LicenceParamName].Value = licences;


            if (!configuration.AppSettings.Settings.AllKeys.Contains(InstallDate))
                configuration.AppSettings.Settings.Add(new KeyValueConfigurationElement(InstallDate, string.Empty));

            configuration.AppSettings.Settings[InstallDate].Value = EncodedInstallDateTime;

            configuration.Save(ConfigurationSaveMode.Modified);
        }

        /// <summary>
        /// Пытается получить из конфига строчное значение, если таковое не задано, вернуть значение по умолчанию
        /// </summary>
        /// <param name="appSettings">Конфиг</param>
        /// <param name="paramName">Имя параметра</param>
        /// <param name="defaultValue">Значение по умолчанию</param>
        /// <returns>Значение параметра / Значение по умолчанию</returns>
        private string TryGetStringValue(AppSettingsSection appSettings, string paramName, string defaultValue = "")
        {
            // Returns defaultValue only when no key matches paramName ignoring case.
            if (!appSettings.Settings.AllKeys.Any(x => x.Equals(paramName, StringComparison.InvariantCultureIgnoreCase)))
                return defaultValue;

            return appSettings.Settings[paramName].Value;
        }
    }
}
