/*
 * Manages the look-and-feel settings of one web application instance of a given component. The
 * constructor works out the folder and file paths from the component's install directory, and it
 * requires that every file in Customization.CssFileNames already sits in the instance's
 * customization folder. InitializeConfigFile writes the XML config only once, seeding it with
 * defaults and with the values currently in variables.scss. LoadConfiguration and
 * SaveConfiguration move that config to and from disk through XmlSerializer. UpdateCssSettings
 * writes edited values back into variables.scss, Reset restores the default stylesheets, and
 * ProcessFile imports an uploaded file and returns its "~\" application-relative path.
 */
using System;
using System.IO;
using System.Linq;
using NortaVio.DSS.Common.Utils.CustomConfiguration;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace NortaVio.DSS.Common.Utils
{
    /// <summary>
    /// Менеджер настроек кастомизации 
    /// </summary>
    public class CustomConfigurationManager
    {
        /// <summary>
        /// Префикс переменной шрифта
        /// </summary>
        private static readonly string FontVariableName = "$custom_font";

        /// <summary>
        /// Префикс переменной основного цвета
        /// </summary>
        private static readonly string MainColorVariableName = "$custom_main_color";

        /// <summary>
        /// Префикс переменной дополнительного цвета
        /// </summary>
        private static readonly string AdditionalColorVariableName = "$custom_additional_color";

        /// <summary>
        /// Префикс переменной цвета шрифта
        /// </summary>
        private static readonly string FontColorVariableName = "$custom_color_font";

        /// <summary>
        /// Префикс переменной, задающей цвет ссылок в STS
        /// </summary>
        private static readonly string LinksColorVariableName = "$custom_color_links";

        /// <summary>
        /// Имя файла с конфигурацией приложения для кастомизации Веб-интерфейса
        /// </summary>
        private string ConfigFileName { get; set; }

        /// <summary>
        /// Имя css-файла, переменные которого задают основные настройки кастомизации
        /// </summary>
        private string CssFileName { get; set; }

        /// <summary>
        /// Путь к папке, в которой содержатся файлы кастомизации
        /// </summary>
        private string CustomFolder { get; set; }

        /// <summary>
        /// Путь к папке компонента
        /// </summary>
        private string ApplicationFolder { get; set; }

        /// <summary>
        /// Конструктор. Выполняет прием имени экземпляра приложения.
        /// </summary>
        /// <param name="type">Тип компонента.</param>
        /// <param name="applicationName">Имя экземпляра приложения.</param>
        public CustomConfigurationManager(MsiManager.ProductType type, string applicationName)
        {
            // The instance name is part of the folder name and the config file name, so it is
            // checked before any path is built.
            if (string.IsNullOrEmpty(applicationName))
            {
                throw new CustomConfigurationInvalidArgumentsException("Не задано имя экземпляра веб-приложения.");
            }

            // appName starts as null, and C# string concatenation treats null as empty, so each
            // `+=` leaves just the component folder name, such as "STS".
            string appName = null;
            switch (type)
            {
                case MsiManager.ProductType.FrontEnd:
                    appName += "Frontend";
                    break;
                case MsiManager.ProductType.STS:
                    appName += "STS";
                    break;
                case MsiManager.ProductType.VerificationService:
                    appName += "VerificationService";
                    break;
                case MsiManager.ProductType.AnalyticsService:
                    appName += "AnalyticsService";
                    break;
                default:
                    throw new CustomConfigurationInvalidArgumentsException($"Неподдерживаемый компонент: {type}");
            }

            String installFolder = string.Empty;
            var msiMngr = new MsiManager(type);

            installFolder = msiMngr.InstallDirectory;

            // installFolder and appName are joined with no separator, so InstallDirectory has to
            // end with a backslash. For example, "C:\X\" with "STS" and instance "app1" gives a
            // custom folder of "C:\X\STS\Customization\app1" and a config file of
            // "app1_customization.config" inside it.
            ApplicationFolder = $"{installFolder}{appName}";
            CustomFolder = $"{installFolder}{appName}\\Customization\\{applicationName}";
            ConfigFileName = $"{CustomFolder}\\{applicationName}_customization.config";
            CssFileName = $"{CustomFolder}\\variables.scss";
            // Construction fails as soon as one required stylesheet is missing, so every later
            // method can assume that variables.scss and the other CSS files exist.
            foreach (var cssFileName in Customization.CssFileNames)
            {
                if (!File.Exists($"{CustomFolder}\\{cssFileName}"))
                    throw new CustomConfigurationInvalidConfigurationException($"В директории {CustomFolder} отсутствует файл {cssFileName}");
            }
        }

        /// <summary>
        /// Осуществляет инициализацию конфигурационного файла 
        /// данными по умолчанию в случае его первоначального создания.
        /// </summary>
        /// <param name="type">Тип компонента.</param>
        /// <param name="applicationName">Имя экземпляра приложения.</param>
        /// <param name="siteID">Ид веб-сайта в IIS.</param>
        public void InitializeConfigFile(MsiManager.ProductType type, string applicationName, string siteID)
        {
            // An existing config file is left untouched, so repeated calls do nothing after the
            // first success.
            if (!File.Exists(ConfigFileName))
            {
                // Создаем сам файл.
                using (File.Create(ConfigFileName))
                {
                }

                try
                {
                    // Вначале корректно выставляем права на файл.
                    CommonUtil.GrantAccessToFile(ConfigFileName, applicationName, siteID);
                }
                catch (Exception ex)
                {
                    // The new file is removed on failure; otherwise the existence check above
                    // would skip initialization on the next call and leave an empty, unusable
                    // config.
                    File.Delete(ConfigFileName);
                    throw new CustomConfigurationInvalidConfigurationException(
                        "Ошибка предоставления прав доступа к конфигурационному файлу", ex);
                }

                try
                {

                    ICustomConfiguration configuration = null;
                    // The type passed here picks the concrete configuration class.
                    // SaveConfiguration serializes by runtime type, so LoadConfiguration must
                    // later be given this same class.
                    switch (type)
                    {
                        case MsiManager.ProductType.FrontEnd:
                            configuration = new FrontendCustomConfiguration
                            {
                                Title = "Сервер электронной подписи Пример DSS"
                            };
                            break;
                        case MsiManager.ProductType.STS:
                            configuration = new StsCustomConfiguration {Title = "Центр идентификации Пример DSS"};
                            break;
                        case MsiManager.ProductType.VerificationService:
                            configuration = new VsCustomConfiguration {Title = "Сервер проверки электронной подписи Пример DSS"};
                            break;
                        case MsiManager.ProductType.AnalyticsService:
                            configuration = new AnalyticsCustomConfiguration
                            {
                                Title = "Сервис аудита Пример DSS"
                            };
                            break;
                        default:
                            throw new CustomConfigurationInvalidArgumentsException($"Неподдерживаемый компонент: {type}");
                    }

                    configuration.HelpFile = "~\\Content\\html\\Help.html";
                    configuration.LogotypeFile = "~\\Content\\img\\logos\\logo.png";
                    configuration.Copyright = "ООО \"Пример\"";
                    configuration.FavIconFile = "~\\Content\\img\\favicon.ico";
                    // Font and colours are not hard-coded; they are read from the current
                    // variables.scss, so the config starts out consistent with the stylesheet on
                    // disk.
                    GetCssDefaultSettings(ref configuration);
                    SaveConfiguration(configuration);

                }
                catch (Exception ex)
                {
                    // Any failure while building or writing the defaults deletes the file, so the
                    // next call starts again from scratch instead of keeping a partial config.
                    File.Delete(ConfigFileName);
                    throw new CustomConfigurationInvalidConfigurationException(
                        "Ошибка при инициализации конфигурационного файла настройками по умолчанию.", ex);
                }
            }
        }

        /// <summary>
        /// Загружает настройки кастомизации приложения из файла конфигурации.
        /// </summary>
        /// <returns>Объект с настройками кастомизации</returns>
        public ICustomConfiguration LoadConfiguration(Type objectType)
        {
            if (!File.Exists(ConfigFileName))
            {
                // A missing file gets its own exception type, so callers can tell "not initialized
                // yet" apart from a file that cannot be parsed.
                throw new CustomConfigurationFileNotFoundException("Не заданы настройки кастомизации Веб-интерфейса.");
            }
            using (var fs = new FileStream(ConfigFileName, FileMode.Open, FileAccess.Read))
            {
                try
                {
                    // objectType must match the root element written by SaveConfiguration, for
                    // example StsCustomConfiguration for the STS component; a mismatch surfaces as
                    // the wrapped exception below.
                    XmlSerializer xmlSer = new XmlSerializer(objectType);
                    return (ICustomConfiguration) xmlSer.Deserialize(fs);
                }
                catch (Exception ex)
                {
                    throw new CustomConfigurationInvalidConfigurationException(
                        $"Ошибка при чтении данных кастомизации из конфигурационного файла: {ConfigFileName}", ex);
                }
            }
        }

        /// <summary>
        /// Сохраняет настройки кастомизации приложения в файл конфигурации.
        /// </summary>
        /// <param name="customizationSettings">Объект с настройками кастомизации</param>
        public void SaveConfiguration(Object customizationSettings)
        {
            // StreamWriter creates or truncates the file before serialization begins, so the
            // previous content is gone even if Serialize throws.
            using (TextWriter textWriter = new StreamWriter(ConfigFileName))
            {
                try
                {
                    // The serializer is built from the runtime type, not from
                    // ICustomConfiguration, because XmlSerializer cannot work with an interface
                    // type.
                    XmlSerializer serializer = new XmlSerializer(customizationSettings.GetType());
                    serializer.Serialize(textWriter, customizationSettings);
                }
                catch (Exception ex)
                {
                    throw new CustomConfigurationInvalidConfigurationException(
                        $"Ошибка при записи данных кастомизации в конфигурационный файл: {ex}");
                }
            }
        }

        /// <summary>
        /// Восстанавливает настройки кастомизации до значений по умолчанию.
        /// </summary>
        public void Reset()
        {
            try
            {
                // The whole customization folder is deleted, including the config file and any
                // uploaded logos. Only the default stylesheets are copied back, so
                // LoadConfiguration throws the not-found exception until InitializeConfigFile runs
                // again.
                DeleteCustomizationFiles(new DirectoryInfo(CustomFolder));
                CopyCssFiles();
            }
            catch (Exception ex)
            {
                throw new CustomConfigurationException($"Ошибка при восстановлении настроек по умолчанию {ex}");
            }
        }

        /// <summary>
        /// Удаляет файлы кастомизации.
        /// </summary>
        /// <param name="customFolder">Папка с файлами кастомизации</param>
        public static void DeleteCustomizationFiles(DirectoryInfo customFolder)
        {
            // Delete(true) removes the folder recursively. DirectoryInfo.Delete throws if the
            // folder does not exist.
            customFolder.Delete(true);
        }

        /// <summary>
        /// Копирует файл по указанному пути к месту хранения кастомизации.
        /// </summary>
        /// <param name="filePath">Полный путь к файлу.</param>
        /// <returns>Путь к файлу относительно приложения.</returns>
        public string ProcessFile(string filePath)
        {
            if (!File.Exists(filePath))
            {
                throw new CustomConfigurationInvalidArgumentsException("Указанный файл " + filePath + " не существует.");
            }
            // Only the file name is kept, so a file of the same name already in the customization
            // folder is overwritten, because the overwrite flag is true.
            var targetPath = string.Format("{0}\\{1}", CustomFolder, Path.GetFileName(filePath));
            File.Copy(filePath, targetPath, true);
            return GetRelativePath(targetPath);
        }

        /// <summary>
        /// Обновляет значения css-переменных.
        /// </summary>
        public void UpdateCssSettings(ICustomConfiguration customSettings)
        {
            // Empty or null values are skipped inside UpdateCssVariableValue. A variable that is
            // absent from the file throws there, and variables already written stay written.
            UpdateCssVariableValue(FontVariableName, customSettings.Font);
            UpdateCssVariableValue(MainColorVariableName, customSettings.MainColor);
            UpdateCssVariableValue(AdditionalColorVariableName, customSettings.AdditionalColor);
            UpdateCssVariableValue(FontColorVariableName, customSettings.FontColor);

            // Only the STS configuration carries a links colour, so the links variable is touched
            // only for that type.
            if (customSettings is StsCustomConfiguration)
            {
                UpdateCssVariableValue(LinksColorVariableName, (customSettings as StsCustomConfiguration).StsLinksColor);
            }
        }

        /// <summary>
        /// Осуществляет копирование css-файлов с кастомизацией по умолчанию.
        /// </summary>
        private void CopyCssFiles()
        {
            // The folder must be recreated here because Reset has just deleted it, and File.Copy
            // does not create missing directories.
            if (!Directory.Exists(CustomFolder))
            {
                Directory.CreateDirectory(CustomFolder);
            }

            foreach (var cssFileName in Customization.CssFileNames)
            {
                // Defaults come from the component's own Content folder, e.g.
                // "C:\X\STS\Content\variables.scss" copied into the instance's customization
                // folder.
                var defaultCustomization = $"{ApplicationFolder}\\Content\\{cssFileName}";
                var defaultCopyPath = $"{CustomFolder}\\{cssFileName}";
                File.Copy(defaultCustomization, defaultCopyPath, true);
            }
        }

        /// <summary>
        /// Возвращает путь к файлу относительно приложения.
        /// </summary>
        /// <param name="filePath">Полный путь к файлу.</param>
        /// <returns>Путь к файлу относительно приложения.</returns>
        private string GetRelativePath(string filePath)
        {
            Uri fileUri = new Uri(filePath);
            // Uri.MakeRelativeUri treats a base path without a trailing separator as a file and
            // drops its last segment, so a separator is appended. The change is stored in
            // ApplicationFolder, and the EndsWith check keeps it from being added twice.
            if (!ApplicationFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                ApplicationFolder += Path.DirectorySeparatorChar;
            }
            Uri folderUri = new Uri(ApplicationFolder);
            // Worked example: a base of "C:\X\STS\" and a file of
            // "C:\X\STS\Customization\app1\logo.png" give "Customization/app1/logo.png". Slashes
            // become backslashes, unescaping turns "%20" back into spaces, and the method returns
            // "~\Customization\app1\logo.png".
            var relativePath =
                Uri.UnescapeDataString(folderUri.MakeRelativeUri(fileUri).ToString()
                                                .Replace('/', Path.DirectorySeparatorChar));
            return "~\\" + relativePath;
        }

        /// <summary>
        /// Обновляет значение css-переменной с указанным именем.
        /// </summary>
        /// <param name="variableName">Имя переменной</param>
        /// <param name="variableValue">Значение переменной</param>
        private void UpdateCssVariableValue(string variableName, string variableValue)
        {
            if (string.IsNullOrEmpty(variableValue))
                return; //Истинный смысл этого изменения в том, что если значение пустое 
            //(или null)- оно не меняется.

            bool isUpdated = false;
            // Produces a full SCSS declaration, e.g. "$custom_main_color: #ff0000;".
            var newValue = string.Format("{0}: {1};", variableName, variableValue);
            // The whole file is rewritten, and every line that starts exactly with "name:" at its
            // first column is replaced. Lines indented or written as "name :" are not matched.
            // Select is lazy, so isUpdated is set only while WriteAllLines enumerates the lines,
            // which is why the check comes after the write.
            File.WriteAllLines(CssFileName, File.ReadAllLines(CssFileName)
                .Select(x => { if (x.StartsWith(variableName + ":")) { isUpdated = true; return newValue; } return x; }));
            // When no line matched, the file has already been rewritten unchanged and the missing
            // variable is then reported.
            if (!isUpdated)
            {
                throw new CustomConfigurationInvalidConfigurationException(string.Format("В файле конфигурации отсутствует парметр {0}.", variableName));
            }
        }

        /// <summary>
        /// Проверяет корректность указанного цвета и возвращает значение в формате для записи в css-файл.
        /// </summary>
        /// <param name="colorValue">Hex-значение цвета без знака #</param>
        /// <returns>Значение цвета в формате для записи в css-файл.</returns>
        public static string ProcessColorValue(string colorValue)
        {
            // The pattern accepts exactly three or six hex digits in either case, such as "fff" or
            // "1A2b3C". "ffff" and "#fff" are rejected. Null or empty input passes the check.
            if (!string.IsNullOrEmpty(colorValue) && !Regex.Match(colorValue, "^(?:[0-9a-fA-F]{3}){1,2}$").Success)
            {
                throw new CustomConfigurationInvalidArgumentsException("Цвет должен быть задан в формате HEX.");
            }

            // Adding a char to a string concatenates them, so "fff" becomes "#fff", and empty or
            // null input yields just "#".
            return '#' + colorValue;
        }

        /// <summary>
        /// Получает текущие настройки кастомизации из css-файла.
        /// </summary>
        private void GetCssDefaultSettings(ref ICustomConfiguration customConfiguration)
        {
            using (TextReader textReader = new StreamReader(CssFileName))
            {
                string line;
                // Parsing relies on the "name: value;" layout. Splitting "$custom_font: Arial;" on
                // spaces and semicolons gives "$custom_font:", "Arial" and "", so tokens[1] is the
                // value. A value containing spaces keeps only its first word, and an indented line
                // leaves tokens[0] empty, so it matches nothing.
                while ((line = textReader.ReadLine()) != null)
                {
                    string[] tokens = line.Split(' ', ';');
                    // StartsWith compares prefixes. Because of that order matters: the more
                    // general font prefix is checked first, and none of the five names is a prefix
                    // of another, so each declaration lands in exactly one branch.
                    if (tokens[0].StartsWith(FontVariableName))
                    {
                        customConfiguration.Font = tokens[1];
                    }
                    else if (tokens[0].StartsWith(MainColorVariableName))
                    {
                        customConfiguration.MainColor = tokens[1];
                    }
                    else if (tokens[0].StartsWith(AdditionalColorVariableName))
                    {
                        customConfiguration.AdditionalColor = tokens[1];
                    }
                    else if (tokens[0].StartsWith(FontColorVariableName))
                    {
                        // The links-colour branch that follows applies only to STS settings, since
                        // it casts the configuration to StsCustomConfiguration.
                        customConfiguration.FontColor = tokens[1];
                    }
                    else if (tokens[0].StartsWith(LinksColorVariableName))
                    {
                        (customConfiguration as StsCustomConfiguration).StsLinksColor = tokens[1];
                    }
                }
            }
        }
    }
}
