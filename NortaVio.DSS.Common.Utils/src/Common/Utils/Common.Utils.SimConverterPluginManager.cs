/*
 * Manages SIM-card generation modules, each a chain of three converter plugins (input, key
 * generator, output) that are named by file extension and kept in the configuration manager's
 * ConverterModules list. Registering or updating a module first runs CheckConverters, which
 * lower-cases the three extensions, preloads their plugins and checks each plugin's interface.
 * Only after that check does the module list change, and every change is followed by
 * SaveConfiguration. GenerateSimCards looks a module up by Id and pushes a stream through its
 * three plugins in order, each result feeding the next. The static merge helpers combine stored
 * plugin parameters with new ones for UpdateSimConverter.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using NortaVio.DSS.Common.Utils.Logging;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Utils.Converters;
using NortaVio.DSS.Common.Plugins;
using System.IO;

namespace NortaVio.DSS.Common.Utils
{
    /// <summary>
    /// Класс, предназначенный для работы с модулями конвертации
    /// сложных ключей
    /// </summary>
    public class SimConverterPluginManager : ConverterPluginManager
    {
        #region constructor

        /// <summary>
        /// All setup is done by the base constructor; the configuration manager it holds comes from
        /// the CreateConfigurationManager override below.
        /// </summary>
        public SimConverterPluginManager(MsiManager.ProductType applicationType, IConfigurationProvider configProvider, IConverterPluginLogger logger)
            : base(applicationType, configProvider, logger)
        {
        }

        #endregion

        /// <summary>
        /// Supplies the Sim-specific configuration manager, with true as its second argument, so
        /// that SimConfigManager can cast configManager back to that type.
        /// </summary>
        protected override IConverterConfigurationManager CreateConfigurationManager(IConfigurationProvider provider)
        {
            return new SimConverterConfigurationManager(provider, true);
        }

        /// <summary>
        /// The cast depends on configManager having been built by CreateConfigurationManager; any
        /// other type there would make every member using this property throw InvalidCastException.
        /// </summary>
        protected SimConverterConfigurationManager SimConfigManager
        {
            get { return (SimConverterConfigurationManager)this.configManager; }
        }

        #region public methods

        /// <summary>
        /// Получить список зарегистрированных для подключения
        /// по закрытому ключу модулей и их настроек
        /// </summary>
        public List<SimConverterModule> ConverterModules
        {
            // Returns the manager's own list, not a copy, so callers that change it change the
            // state that SaveConfiguration writes.
            get { return SimConfigManager.ConverterModules; }
        }

        /// <summary>
        /// Регистрация плагинов генерации криптографической документации
        /// на сим-карты в конфигурационном файле
        /// </summary>
        /// <param name="title">Название</param>
        /// <param name="inputExtension">Расширение плагина для входных данных</param>
        /// <param name="generatorExtension">Расширение плагина генератора
        /// криптографической документации</param>
        /// <param name="outputExtension">Расширение плагина для выходных данных</param>
        /// <returns>Идентификатор модуля</returns>
        /// <exception cref="System.ArgumentNullException">Один из аргументов не задан</exception>
        /// <exception cref="System.InvalidOperationException">Был загружен несовместимый плагин</exception>
        public SimConverterModule RegisterSimConverterModule(string title, string inputExtension,
            string generatorExtension, string outputExtension)
        {
            // An empty title is rejected the same way as a null one, with ArgumentNullException.
            if (string.IsNullOrEmpty(title))
                throw new ArgumentNullException("title");

            // Runs before the module is built, so bad or unloadable extensions throw and leave the
            // list unchanged; the extensions come back lower-cased through ref.
            CheckConverters(ref inputExtension, ref generatorExtension, ref outputExtension);

            // The new Id is one past the current maximum, or 1 for an empty list: with Ids 1, 2
            // and 5 it is 6; if 5 is removed first, the next Id is 3.
            var module = new SimConverterModule()
            {
                Id = SimConfigManager.ConverterModules.Count == 0 ? 1 : SimConfigManager.ConverterModules.Max(c => c.Id) + 1,
                Title = title,
                InputExtension = inputExtension,
                GeneratorExtension = generatorExtension,
                OutputExtension = outputExtension
            };
            // The same instance that is added is returned, so later edits to it by the caller
            // reach the stored list.
            this.SimConfigManager.ConverterModules.Add(module);
            this.SimConfigManager.SaveConfiguration();
            return module;
        }

        /// <summary>
        /// Обновление имени, расширений и типов параметров
        /// плагинов для генерации криптографической документации
        /// на сим-карты в конфигурационном файле
        /// </summary>
        /// <param name="converterModule">Модуль с заполненными данными</param>
        public void UpdateSimConverterModule(SimConverterModule converterModule)
        {
            // The module is matched by Id only; the passed object is never stored, its values are
            // copied into the stored one.
            if (converterModule == null)
                throw new ArgumentNullException("converterModule");
            if (string.IsNullOrEmpty(converterModule.Title))
                throw new ArgumentNullException("Title");

            var dbModule = this.SimConfigManager.ConverterModules.FirstOrDefault(c => c.Id == converterModule.Id);
            if (dbModule == null)
                throw new InvalidOperationException(string.Format("Модуль генерации сим-карт с идентификатором {0} не найден.", converterModule.Id));

            // Copied into locals because properties cannot be passed by ref; the caller's object
            // keeps its original, not lower-cased, extensions.
            var inputExtension = converterModule.InputExtension;
            var generatorExtension = converterModule.GeneratorExtension;
            var outputExtension = converterModule.OutputExtension;
            // All checks finish before any field of the stored module is assigned, so a failing
            // plugin leaves it exactly as it was.
            CheckConverters(ref inputExtension, ref generatorExtension, ref outputExtension);

            dbModule.Title = converterModule.Title;
            dbModule.InputExtension = inputExtension;
            dbModule.GeneratorExtension = generatorExtension;
            dbModule.OutputExtension = outputExtension;

            // A single save covers all four assignments above.
            this.SimConfigManager.SaveConfiguration();
        }

        /// <summary>
        /// Удаление плагинов криптографической документации
        /// на сим-карты в конфигурационном файле
        /// </summary>
        /// <param name="converterModuleId">Идентификатор модуля конвертации для криптографии</param>
        public void UnregisterSimConverterModule(int converterModuleId)
        {
            // An unknown Id throws instead of being ignored, so a second call with the same Id
            // fails.
            var converterModule = this.SimConfigManager.ConverterModules.FirstOrDefault(c => c.Id == converterModuleId);
            if (converterModule == null)
                throw new InvalidOperationException(string.Format("Модуль генерации сим-карт с идентификатором {0} не найден.", converterModuleId));

            this.SimConfigManager.ConverterModules.Remove(converterModule);
            this.SimConfigManager.SaveConfiguration();
        }

        /// <summary>
        /// Обновление плагина конвертации с проверкой типа файла
        /// </summary>
        /// <param name="extension">Расширение</param>
        /// <param name="parameters">Параметры</param>
        /// <param name="mergeParameters">Флаг добавления параметров</param>
        public void UpdateSimConverter(string extension, Dictionary<string, string> parameters, bool mergeParameters = true)
        {
            // A null extension throws NullReferenceException here, before any plugin work.
            extension = extension.ToLower();

            if (!PreloadPlugins(extension))
                throw new InvalidOperationException("Не удалось загрузить плагин конвертирования с расширением " + extension + ".");

            // Only the first plugin loaded for the extension is checked; it may be any one of the
            // three SIM interfaces.
            var plugin = loadedPluginsDict[extension].First();
            if (!(plugin is ISimAuthInputProcessor || plugin is ISimAuthKeyGenerator || plugin is ISimAuthOutputProcessor))
                throw new InvalidOperationException("Плагин конвертирования с расширением " + extension + " не является подходящим плагином для ключей сим-карт.");

            // First throws InvalidOperationException when no document type has this extension or
            // it has no converters; only the first converter's parameters are changed.
            var converterConfig = this.DocumentTypes.First(d => d.Extension == extension).Converters.First();
            // With merging, stored {a=1,b=2} and parameters {b=3,c=4} give {a=1,b=3,c=4}; without
            // it the result is just {b=3,c=4}. Each value is cast to string, so a non-string value
            // would throw InvalidCastException.
            if (mergeParameters)
                converterConfig.Parameters = MergeConverterSetting(
                    new Hashtable(converterConfig.Parameters),
                    parameters
                ).Cast<DictionaryEntry>().ToDictionary(d => (string)d.Key, d => (string)d.Value);
            else
                converterConfig.Parameters = parameters;

            this.SimConfigManager.SaveConfiguration();
        }

        /// <summary>
        /// The same converParams dictionary is given to all three stages.
        /// </summary>
        public void GenerateSimCards(int converterModuleId, Dictionary<string, string> converParams)
        {
            var converterModule = this.SimConfigManager.ConverterModules.FirstOrDefault(c => c.Id == converterModuleId);
            if (converterModule == null)
                throw new InvalidOperationException(string.Format("Модуль генерации сим-карт с идентификатором {0} не найден.", converterModuleId));

            // The chain starts from an empty MemoryStream, so the input stage receives no data
            // other than converParams.
            var inputStream = Convert(new MemoryStream(), converterModule.InputExtension, converParams);          // обработка входных параметров
            var tmpCryptostream = Convert(inputStream, converterModule.GeneratorExtension, converParams);         // создание контейнеров на сим-карты
            var fileStream = Convert(tmpCryptostream, converterModule.OutputExtension, converParams);             // формирование выходных файлов для эмиссии
        }
        #endregion

        #region private methods

        /// <summary>
        /// Проверка заполнения расширений плагинов распаковки
        /// и упаковки, загрузка плагинов и проверка интерфейсов
        /// </summary>
        /// <param name="inputExtension">Расширение плагина для входных данных</param>
        /// <param name="generatorExtension">Расширение плагина генератора
        /// криптографической документации</param>
        /// <param name="outputExtension">Расширение плагина для выходных данных</param>
        private void CheckConverters(ref string inputExtension, ref string generatorExtension,
            ref string outputExtension)
        {
            // The null-conditional gives null for null input, which throws; otherwise the
            // lower-cased value is written back to the caller. An empty string passes this check.
            if ((inputExtension = inputExtension?.ToLower()) == null)
                throw new ArgumentNullException("inputExtension");
            if ((generatorExtension = generatorExtension?.ToLower()) == null)
                throw new ArgumentNullException("generatorExtension");
            if ((outputExtension = outputExtension?.ToLower()) == null)
                throw new ArgumentNullException("outputExtension");

            // проверка расширения для входных данных
            if (!PreloadPlugins(inputExtension))
                throw new InvalidOperationException("Не удалось загрузить плагин конвертирования входных данных с расширением " + inputExtension + ".");
            // Checks run in the order input, generator, output, and the first failure throws, so
            // later plugins are not preloaded.
            if (!(loadedPluginsDict[inputExtension].First() is ISimAuthInputProcessor))
                throw new InvalidOperationException("Плагин конвертирования входных данных с расширением " + inputExtension + " не реализует интерфейс ISimAuthInputProcessor.");

            // проверка генератора
            if (!PreloadPlugins(generatorExtension))
                throw new InvalidOperationException("Не удалось загрузить генератор ключей сим-карт с расширением " + generatorExtension + ".");
            if (!(loadedPluginsDict[generatorExtension].First() is ISimAuthKeyGenerator))
                throw new InvalidOperationException("Генератор ключей сим-карт с расширением " + generatorExtension + " не реализует интерфейс ISimAuthKeyGenerator.");

            // проверка расширения для выходных данных
            if (!PreloadPlugins(outputExtension))
                throw new InvalidOperationException("Не удалось загрузить плагин конвертирования выходных данных с расширением " + outputExtension + ".");
            if (!(loadedPluginsDict[outputExtension].First() is ISimAuthOutputProcessor))
                throw new InvalidOperationException("Плагин конвертирования выходных данных с расширением " + outputExtension + " не реализует интерфейс ISimAuthOutputProcessor.");
        }

        /// <summary>
        /// Получить расширения поддерживаемых конвертеров
        /// </summary>
        public List<string> GetConverterExtensions(params Type[] assignableToTypes)
        {
            var extensions = new List<string>();
            // Maps each extension to its first converter; two document types with the same
            // extension make ToDictionary throw ArgumentException, and one with no converters
            // makes First throw.
            foreach (var converter in this.DocumentTypes.ToDictionary(t => t.Extension, t => t.Converters.First()))
            {
                // Every plugin is loaded with its stored parameters only to read its runtime type.
                var type = this.LoadPlugin(converter.Value.AssemblyName,
                           converter.Value.ClassName, new Hashtable(converter.Value.Parameters)).GetType();
                foreach (var at in assignableToTypes)
                {
                    // True when the plugin's type implements or derives from the given type; with
                    // no types passed the result is always empty.
                    if (at.IsAssignableFrom(type))
                    {
                        extensions.Add(converter.Key);
                        // Leaving the loop after the first match keeps an extension from being
                        // added twice when it fits several types.
                        break;
                    }
                }
            }

            return extensions;
        }

        /// <summary>
        /// Обновить настройки конвертера (добавить или обновить)
        /// </summary>
        /// <param name="oldSettings">Старые настройки</param>
        /// <param name="newSettings">Новые настройки</param>
        /// <returns>Объединённая хэш-таблица</returns>
        public static Hashtable MergeConverterSetting(Hashtable oldSettings, Dictionary<string, string> newSettings)
        {
            // Wraps the dictionary in a Hashtable with the same keys and values and uses the
            // overload below.
            return MergeConverterSetting(oldSettings, new Hashtable(newSettings));
        }

        /// <summary>
        /// Обновить настройки конвертера (добавить или обновить)
        /// </summary>
        /// <param name="oldSettings">Старые настройки</param>
        /// <param name="newSettings">Новые настройки</param>
        /// <returns>Объединённая хэш-таблица</returns>
        public static Hashtable MergeConverterSetting(Hashtable oldSettings, Hashtable newSettings)
        {
            if (oldSettings == null)
                throw new ArgumentNullException("oldSettings");
            if (newSettings == null)
                throw new ArgumentNullException("newSettings");

            // For empty old settings a copy of the new table is returned, so the caller's table is
            // never shared with the result.
            if (oldSettings.Count == 0) // дефолтное значение
                return new Hashtable(newSettings);

            // The result is a copy, so neither input table is changed.
            var merged = new Hashtable(oldSettings);
            // Keys are compared by their string form; an existing key is overwritten through the
            // indexer, because Add on a key already present would throw.
            foreach (var k in newSettings.Keys)
                if (oldSettings.ContainsKey(k.ToString()))
                    merged[k.ToString()] = newSettings[k.ToString()];
                else
                    merged.Add(k.ToString(), newSettings[k.ToString()]);

            return merged;
        }

        #endregion
    }
}
