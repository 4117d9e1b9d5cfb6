/*
 * Loads document converter plugins from assemblies named in a stored configuration, keeps one
 * instance per configured converter in a cache keyed by lower-cased file extension, and runs them
 * to convert byte arrays or streams. The constructor builds the plugin directory from the install
 * location, loads the configuration, preloads converters for every configured extension and then
 * adds the built-in signatures. Convert calls PreloadPlugins again, which returns the cached list
 * or builds it from the configuration, and tries converters in ascending Priority order until one
 * sets CanProceed. RegisterPlugin and UnregisterPlugin reload the configuration, edit its document
 * type list in place and save it. Byte prefixes, both built-in and taken from base64 "signature"
 * plugin parameters, let the byte-array Convert choose an extension when none is given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using NortaVio.DSS.Common.Plugins;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Utils.Converters;
using NortaVio.DSS.Common.Utils.Logging;

namespace NortaVio.DSS.Common.Utils
{
    public class ConverterPluginManager
    {
        /// <summary>
        /// Set once in the constructor by plain concatenation with InstallDirectory, so the
        /// separator before "Plugins" must come from InstallDirectory; LoadPlugin puts it in front
        /// of relative assembly names.
        /// </summary>
        private string PluginsDefaultDirectory { get; }
        /// <summary>
        /// Shared by all calls. LoadPlugin appends load failures here, and Convert replaces the
        /// list with a single warning; a call's refusals go into its own exception.
        /// </summary>
        public List<Exception> ErrorMessages { get;  } = new List<Exception>();
        /// <summary>
        /// Its DocumentTypes list is refreshed by each LoadConfiguration call, and RegisterPlugin
        /// and UnregisterPlugin edit that same list before calling SaveConfiguration.
        /// </summary>
        protected readonly IConverterConfigurationManager configManager;
        /// <summary>
        /// Each list holds one entry per configured converter in ascending Priority order; an entry
        /// is null where LoadPlugin failed for that converter. RegisterPlugin does not touch this
        /// cache, so an extension that is already cached keeps its old list.
        /// </summary>
        protected readonly IDictionary<string, List<IDSSDocumentConverter>> loadedPluginsDict = new Dictionary<string, List<IDSSDocumentConverter>>();
        /// <summary>
        /// Assigned before preloading starts because LoadPlugin reports every load failure through
        /// it.
        /// </summary>
        protected IConverterPluginLogger logger;
        /// <summary>
        /// Held for the whole of PreloadPlugins and while Convert replaces the contents of
        /// ErrorMessages.
        /// </summary>
        protected readonly object syncRoot = new object();

        /// <summary>
        /// Maps a leading byte sequence to an extension string. TryDetectFileType scans the entries
        /// with SequenceEqual instead of looking up a key.
        /// </summary>
        private Dictionary<byte[], string> fileSignatures = new Dictionary<byte[], string>();

        /// <summary>
        /// Менеджер плагинов конвертации.
        /// </summary>
        /// <param name="applicationType">Тип приложения: веб-драйвер(DSS Portal Edition), служба сервера DSS(DSS Server Edition) или единый клиент(DSS Drives Edition).</param>
        /// <param name="configProvider">Провайдер, предоставляющий хранение конфигурации плагинов.</param>
        /// <param name="errorLog">Интерфейс для ведения журнала.</param>
        /// <exception cref="DssDocumentConverterInvalidArgumentsException">Если не задан провайдер конфигурации плагинов.</exception>
        /// <exception cref="ConfigurationManagerException">Если произошла ошибка при попытке загрузки конфигурации плагинов.</exception>
        public ConverterPluginManager(MsiManager.ProductType applicationType, IConfigurationProvider configProvider, IConverterPluginLogger errorLog)
        {
            if (configProvider == null)
            {
                throw new DssDocumentConverterInvalidArgumentsException("Не задан провайдер конфигурации плагинов.");
            }

            var msiManager = new MsiManager(applicationType);
            PluginsDefaultDirectory = msiManager.InstallDirectory + @"Plugins\Converters\";

            // This virtual call runs before the body of any derived constructor, so an override
            // can rely only on its argument.
            configManager = CreateConfigurationManager(configProvider);

            // A failed load stops construction; the aggregated message from the manager becomes
            // the exception text.
            if (!configManager.LoadConfiguration())
            {
                throw new ConfigurationManagerException(configManager.AggregatedErrorMessage, "Ошибка загрузки и чтения конфигурации.");
            }

            logger = errorLog;

            //Предзагрузка библиотек и кэширование их в словарь.
            foreach (var docType in configManager.DocumentTypes)
            {
                // Each extension is preloaded on its own, and any exception, such as a null
                // Extension, is swallowed so one bad entry does not stop the rest. Load failures
                // inside PreloadPlugins are already recorded in ErrorMessages by LoadPlugin.
                try
                {
                    PreloadPlugins(docType.Extension.ToLower());
                }
                catch { }
            }

            // Runs after preloading, so base64 signatures from plugin parameters are already in
            // the map when the built-in ones are added.
            InitSignatures();
        }

        /// <summary>
        /// Returns the manager's live list, which RegisterPlugin and UnregisterPlugin change.
        /// </summary>
        public List<DssDocumentType> DocumentTypes => configManager.DocumentTypes;

        /// <summary>
        /// Создает провайдер конфигурации плагинов.
        /// </summary>
        /// <param name="provider">Провайдер, предоставляющий хранение конфигурации плагинов.</param>
        /// <returns>Менеджер конфигурации плагинов.</returns>
        protected virtual IConverterConfigurationManager CreateConfigurationManager(IConfigurationProvider provider)
        {
            return new ConverterConfigurationManager(provider, true);
        }

        /// <summary>
        /// Регистрирует новый плагин.
        /// </summary>
        /// <param name="fileExtension">Расширение документа.</param>
        /// <param name="className">Имя класса, реализующего интерфейс конвертора.</param>
        /// <param name="assembly">Имя dll-файла, содержащего класс, реализующий конвертор.</param>
        /// <param name="priority">Приоритет конвертора.</param>
        /// <param name="pluginParams">Параметры плагина.</param>
        /// <returns>Конфигурация созданного конвертера.</returns>
        /// <exception cref="DssDocumentConverterInvalidArgumentsException">Если некорректные входные параметры.</exception>
        /// <exception cref="ConfigurationManagerException">Ошибка загрузки конфигурации.</exception>
        /// <exception cref="DssDocumentConverterInvalidOperationException">Ошибка регистрации плагина.</exception>
        /// <exception cref="System.AggregateException">Ошибка загрузки плагина.</exception>
        public DssConverter RegisterPlugin(string fileExtension, string className, string assembly, uint priority, Hashtable pluginParams)
        {
            if (String.IsNullOrEmpty(fileExtension))
            {
                throw new DssDocumentConverterInvalidArgumentsException("Не задано расширение документа.");
            }
            if (String.IsNullOrEmpty(assembly))
            {
                throw new DssDocumentConverterInvalidArgumentsException("Не задан путь до файла сборки плагина.");
            }

            // Проверка работает ли данный плагин.
            var convertor = LoadPlugin(assembly, className, pluginParams);
            if (convertor == null)
            {
                throw new AggregateException("Не удалось загрузить плагин типа " + fileExtension, ErrorMessages);
            }

            // An empty class name is replaced by the full name of the single implementing type
            // that LoadPlugin found, so the stored entry always names a concrete class.
            if (String.IsNullOrEmpty(className))
            {
                className = convertor.GetType().ToString();
            }
            // PreloadPlugins sorts in ascending order, so 0 is stored as UInt32.MaxValue and runs
            // last. For example, if priorities 0 and 5 are registered, they are stored as
            // 4294967295 and 5, and the converter with 5 runs first.
            if (priority == 0)
            {
                priority = UInt32.MaxValue;
            }

            // Reloads the configuration so the duplicate check and the edit work on the stored
            // state rather than on a list left over from an earlier call.
            if (!configManager.LoadConfiguration())
            {
                throw new ConfigurationManagerException(configManager.AggregatedErrorMessage, "Ошибка загрузки и чтения конфигурации.");
            }
            
            var documentTypes = configManager.DocumentTypes;
            fileExtension = fileExtension.ToLower();
            // Duplicates are judged by file name only, ignoring case. For example, C:\x\Conv.dll
            // and conv.dll count as the same assembly, while the full path given is what gets
            // stored.
            var assmName = Path.GetFileName(assembly);

            if (CheckPluginExists(documentTypes, fileExtension, className, assmName, out var existingConverter))
            {
                throw new DssDocumentConverterInvalidOperationException(
                    $"Плагин [класс:{existingConverter.ClassName}, сборка:{existingConverter.AssemblyName}, приоритет: {existingConverter.Priority}] уже зарегистрирован для расширения {fileExtension}");
            }

            // The stored extension is compared exactly with the lower-cased input. When there is
            // no match, a new document type is appended to the live list.
            var existingType = documentTypes.Find(x => x.Extension.Equals(fileExtension));
            if (existingType == null)
            {
                existingType = new DssDocumentType
                {
                    Extension = fileExtension,
                    Converters = new List<DssConverter>()
                };
                documentTypes.Add(existingType);
            }

            var converter = new DssConverter
            {
                ClassName = className,
                AssemblyName = assembly,
                Priority = priority
            };

            if (pluginParams != null)
            {
                // Each key and value is cast to string, so a Hashtable with entries of any other
                // type throws InvalidCastException here, after the plugin has already loaded.
                var pluginParameters = pluginParams.Cast<DictionaryEntry>().ToDictionary(d => (string) d.Key, d => (string) d.Value);
                converter.Parameters = pluginParameters;
            }

            existingType.Converters.Add(converter);

            // If the save fails, the new entry has already been added to the in-memory list.
            if (!configManager.SaveConfiguration())
            {
                throw new InvalidOperationException(configManager.AggregatedErrorMessage);
            }

            return converter;
        }

        /// <summary>
        /// Удаляет зарегестрированный плагин. При удалении плагина профиль плагинов будет перепредзагружен заново.
        /// </summary>
        /// <param name="fileExtension">Расширение документа.</param>
        /// <param name="className">Имя класса, реализующего интерфейс конвертора.</param>
        /// <param name="assembly">Имя dll-файла, содержащего класс, реализующий конвертор.</param>
        /// <exception cref="DssDocumentConverterInvalidArgumentsException">Некорректные входные параметры.</exception>
        /// <exception cref="DssDocumentConverterInvalidOperationException">Ошибка удаления плагина.</exception>
        public void UnregisterPlugin(string fileExtension, string className, string assembly)
        {
            if (String.IsNullOrEmpty(fileExtension))
            {
                throw new DssDocumentConverterInvalidArgumentsException("Не задано расширение документа.");
            }
            if (String.IsNullOrEmpty(className))
            {
                throw new DssDocumentConverterInvalidArgumentsException("Не задано имя класса.");
            }
            if (String.IsNullOrEmpty(assembly))
            {
                throw new DssDocumentConverterInvalidArgumentsException("Не задан путь до файла сборки плагина.");
            }

            // Reloads the configuration so the lookup and removal act on the stored state.
            if (!configManager.LoadConfiguration())
            {
                throw new ConfigurationManagerException(configManager.AggregatedErrorMessage, "Ошибка загрузки и чтения конфигурации.");
            }

            var documentTypes = configManager.DocumentTypes;
            fileExtension = fileExtension.ToLower();
            var assmName = Path.GetFileName(assembly);

            // The match ignores case on the class name and on the assembly file name; converter
            // receives the instance found in the list, which makes the reference-based Remove
            // below work.
            if (!CheckPluginExists(documentTypes, fileExtension, className, assmName, out var converter))
            {
                throw new DssDocumentConverterInvalidOperationException("Плагин [класс:" + className + ", сборка:" + assmName + "] не зарегистрирован для расширения " + fileExtension);
            }

            // Uses the first document type whose extension equals the lower-cased input, the same
            // one CheckPluginExists examined.
            var documentType = documentTypes.Find(x => x.Extension.Equals(fileExtension));
            var removed = documentType.Converters.Remove(converter);

            if (!removed)
            {
                throw new DssDocumentConverterInvalidOperationException(
                    $"Не удалось удалить плагин [класс:{converter.ClassName}, сборка:{converter.AssemblyName}, приоритет: {converter.Priority}] для расширения {fileExtension}");
            }

            // The short-circuit means removing the document type is attempted only once its last
            // converter is gone. That removal failing is the only way this value becomes true.
            var removeDocumentTypeFailed = !documentType.Converters.Any() && !documentTypes.Remove(documentType);
            if (removeDocumentTypeFailed)
            {
                throw new DssDocumentConverterInvalidOperationException("Не удалось удалить контейнер плагинов для расширения " + fileExtension);
            }

            if (!configManager.SaveConfiguration())
            {
                throw new InvalidOperationException("Не удалось сохранить конфигурацияю плагинов." + configManager.AggregatedErrorMessage);
            }

            // The cached instance is matched by its type's FullName with a case-sensitive
            // comparison, unlike the case-insensitive check against the configuration. Only the
            // first match is removed.
            if (loadedPluginsDict.Keys.Contains(fileExtension))
            {
                //удаляем конвертор(-ы) из профиля
                var currentPlugin = loadedPluginsDict[fileExtension].FirstOrDefault(plugin => plugin.GetType().FullName.Equals(className));
                if (currentPlugin != null)
                {
                    if (loadedPluginsDict[fileExtension].Count > 1)
                    {
                        loadedPluginsDict[fileExtension].Remove(currentPlugin);
                    }
                    else
                    {
                        // Dropping the key when it held the last instance makes the next
                        // PreloadPlugins call rebuild the list from the saved configuration.
                        loadedPluginsDict.Remove(fileExtension);
                    }
                }
            }
        }

        /// <summary>
        /// Конвертация документа.
        /// </summary>
        /// <param name="documentContent">Преобразуемый документ.</param>
        /// <param name="fileExtension">Расширение документа, к которому привести.</param>
        /// <param name="convertParams">Параметры конвертации</param>
        /// <returns> Набор байтов, представляющих собой результат конвертации. </returns>
        public byte[] Convert(byte[] documentContent, string fileExtension, Dictionary<string, string> convertParams)
        {
            // With no extension given, the content's leading bytes pick one. For example, content
            // that starts with a prefix mapped to "pdf" gives "pdf". Undetected or null content
            // gives the empty string, which is looked up like any other extension.
            if (String.IsNullOrEmpty(fileExtension))
            {
                if (!TryDetectFileType(documentContent, out fileExtension))
                {
                    fileExtension = string.Empty;
                }
            }

            fileExtension = fileExtension.ToLower();

            // If the extension has no configured converters or the configuration fails to load,
            // the result is null rather than an exception.
            if (!PreloadPlugins(fileExtension))
            {
                return null;
            }
            var errors = new List<Exception>();
            for (var i = 0; i < loadedPluginsDict[fileExtension].Count; i++)
            {
                // Each converter gets fresh arguments so that one converter's CanProceed and
                // exception do not carry over to the next. All of them share the caller's
                // convertParams dictionary.
                var convertParam = new DssConvertArgs {Parameters = convertParams};

                var converted = loadedPluginsDict[fileExtension][i].Convert(documentContent, ref convertParam);

                if (convertParam.CanProceed)
                {
                    if (convertParam.ConverterException != null)
                    {
                        // An exception reported together with success replaces what the shared
                        // list holds and becomes the only message.
                        lock (syncRoot)
                        {
                            ErrorMessages.Clear();
                            ErrorMessages.Add(convertParam.ConverterException);
                        }
                    }
                    return converted;
                }
                // A refusal records the converter's exception, which may be null, and the loop
                // moves on to the next priority.
                errors.Add(convertParam.ConverterException);
            }
            // Reached when every converter refused or the list is empty. The errors of this call
            // go into the exception.
            var ex = new DssDocumentConverterDocumentFormatException("", errors);

            throw ex;
        }
        
        /// <summary>
        /// Конвертация документа.
        /// </summary>
        /// <param name="documentContent">Преобразуемый документ.</param>
        /// <param name="fileExtension">Расширение документа, к которому привести.</param>
        /// <returns> Набор байтов, представляющих собой результат конвертации. </returns>
        public byte[] Convert(byte[] documentContent, string fileExtension)
        {
            return Convert(documentContent, fileExtension, new Dictionary<string, string>());
        }

        /// <summary>
        /// Конвертация документа.
        /// </summary>
        /// <param name="documentContent">Преобразуемый документ.</param>
        /// <param name="fileExtension">Расширение документа, к которому привести.</param>
        /// <param name="convertParams">Параметры конвертации</param>
        /// <returns> Поток, представляющих собой результат конвертации. </returns>
        public Stream Convert(Stream documentContent, string fileExtension, Dictionary<string, string> convertParams)
        {
            // Unlike the byte-array overload, a missing extension becomes the empty string without
            // any signature detection.
            fileExtension = (fileExtension != null) ? fileExtension.ToLower() : string.Empty;

            if (!PreloadPlugins(fileExtension))
            {
                return null;
            }
            var errors = new List<Exception>();
            for (var i = 0; i < loadedPluginsDict[fileExtension].Count; i++)
            {
                var convertParam = new DssConvertArgs { Parameters = convertParams };
                var converted = loadedPluginsDict[fileExtension][i].Convert(documentContent, ref convertParam);
                if (convertParam.CanProceed)
                {
                    if (convertParam.ConverterException != null)
                    {
                        lock (syncRoot)
                        {
                            ErrorMessages.Clear();
                            ErrorMessages.Add(convertParam.ConverterException);
                        }
                    }
                    // The result is rewound so the caller reads it from the start.
                    converted.Position = 0;
                    return converted;
                }
                // The input is rewound before the next converter tries it, so the input stream
                // must support seeking.
                documentContent.Position = 0;
                errors.Add(convertParam.ConverterException);
            }
            var ex = new DssDocumentConverterDocumentFormatException("", errors);

            throw ex;
        }

        /// <summary>
        /// Конвертация документа.
        /// </summary>
        /// <param name="documentContent">Преобразуемый документ.</param>
        /// <param name="fileExtension">Расширение документа, к которому привести.</param>
        /// <returns> Поток, представляющих собой результат конвертации. </returns>
        public Stream Convert(Stream documentContent, string fileExtension)
        {
            var convertParams = new Dictionary<string, string>();

            return Convert(documentContent, fileExtension, convertParams);
        }

        /// <summary>
        /// Returns the extension of the first signature, in dictionary enumeration order, that is a
        /// prefix of the content. Content shorter than a signature is skipped for that signature.
        /// For example, a two-byte signature can match before a longer one that shares its start.
        /// The extension strings must match configured extensions exactly for Convert to find
        /// converters.
        /// </summary>
        public bool TryDetectFileType(byte[] documentContent, out string extension)
        {
            extension = null;
            if (documentContent == null)
            {
                return false;
            }

            foreach (var fileSignature in fileSignatures)
            {
                if (documentContent.Length >= fileSignature.Key.Length &&
                    documentContent.Take(fileSignature.Key.Length).SequenceEqual(fileSignature.Key))
                {
                    extension = fileSignature.Value;
                    return true;
                }
            }

            return false;
        }

        #region Private Methods

        /// <summary>
        /// Проверяет, зарегистрирован ли данный плагин для указанного расширения.
        /// </summary>
        /// <param name="fileExtension">Расширение искомого документа плагина.</param>
        /// <param name="className">Имя класса плагина, реализующего метод конвертации.</param>
        /// <param name="assembly">Путь к сборке, который содержит реализацию плагина и метода конвертации.</param>
        /// <param name="converter">Ссылка на конфигурацию конвертера.</param>
        /// <returns>True или False в зависимости от того, имеется ли в реестре профили плагинов данный плагин.</returns>
        private static bool CheckPluginExists(IEnumerable<DssDocumentType> documentTypes, string fileExtension, string className, string assembly, out DssConverter converter)
        {
            converter = null;

            // Only the first document type with this extension is examined: both break statements
            // leave the loop after it. A null Converters list gives false.
            foreach (var docType in documentTypes.Where(x => x.Extension.Equals(fileExtension)))
            {
                if (docType.Converters == null)
                {
                    break;
                }

                // The existing assembly path is reduced to its file name so that entries stored
                // with full paths still match a bare name, with case ignored for both the class
                // and the file name.
                foreach (var conv in docType.Converters.Select(ct => new {ct, existingAssmName = Path.GetFileName(ct.AssemblyName)})
                        .Where(a => a.ct.ClassName.Equals(className, StringComparison.InvariantCultureIgnoreCase)
                                    && a.existingAssmName.Equals(assembly, StringComparison.InvariantCultureIgnoreCase))
                        .Select(a => a.ct))
                {
                    converter = conv;
                    return true;
                }

                break;
            }

            return false;
        }

        /// <summary>
        /// Подгружает плагин для выполнения задачи по конвертации документа.
        /// </summary>
        /// <param name="assemblyName">Путь к .dll -файлу со сборкой, реализующей плагин для конвертации.</param>
        /// <param name="className">Имя класса, реализующего плагин для конвертации. Может быть null или String.Empty, если в сборке всего один класс, реализующий интерфейс <see cref="IDSSDocumentConverter"/>.</param>
        /// <param name="pluginParams">Список параметров в парах "ключ-значение" для конфигурации плагина.</param>
        /// <returns>Плагин конвертации документов.</returns>
        /// <exception cref="System.AggregateException">Ошибка загрузки плагина.</exception>
        protected IDSSDocumentConverter LoadPlugin(string assemblyName, string className, Hashtable pluginParams)
        {
            if (String.IsNullOrEmpty(assemblyName))
            {
                throw new DssDocumentConverterInvalidArgumentsException("Не задан путь к сборке, реализующей плагин");
            }

            IDSSDocumentConverter converter = null;
            try
            {
                var path = String.Empty;
                // A rooted path is used as it is; a relative one is resolved under
                // PluginsDefaultDirectory.
                if (!Path.IsPathRooted(assemblyName))
                {
                    path += PluginsDefaultDirectory;
                }

                path += assemblyName;
                var asm = Assembly.LoadFrom(path);
                Type type;
                if (String.IsNullOrEmpty(className))
                {
                    // Single throws InvalidOperationException when there is no implementing type
                    // or more than one, which the first catch reports as a class lookup error.
                    type = asm.GetTypes().Single(candidate => typeof(IDSSDocumentConverter).IsAssignableFrom(candidate));
                }
                else
                {
                    // The comparison is exact against FullName, so className must be
                    // namespace-qualified and have the same casing.
                    type = asm.GetTypes().Single(candidate => candidate.FullName == className && typeof(IDSSDocumentConverter).IsAssignableFrom(candidate));
                }

                // A type without a public parameterless constructor throws here, and that error is
                // handled by the general catch.
                converter = Activator.CreateInstance(type) as IDSSDocumentConverter;
                if (converter == null)
                {
                    // This exception is handled by the first catch, so it is also reported with
                    // the not-found or more-than-one message.
                    throw new InvalidOperationException("Не удалось создать объект типа [" + type.FullName + "].");
                }

                // Initialize runs only when parameters are supplied. A converter that does not
                // implement IDSSPlugin then throws InvalidCastException, which goes to the general
                // catch.
                if (pluginParams != null)
                {
                    ((IDSSPlugin)converter).Initialize(CommonUtil.HashtableToDictionary(pluginParams));
                }
            }
            catch (InvalidOperationException ex)
            {
                // Failures in the try block are logged and appended to ErrorMessages without the
                // lock, and the method then returns null. The empty-path check above throws to the
                // caller instead.
                var loadError = new DssDocumentConverterFileNotFoundException(
                    "Не найден класс " + className + ", реализующий интерфейс IDSSDocumentConverter, или найдено более одного класса, реализующего интерфейс IDSSDocumentConverter, в сборке "
                    + assemblyName, ex);
                logger.PluginLoadError("Произошла ошибка при загрузке плагина", loadError);

                ErrorMessages.Add(new InvalidOperationException(
                    "Произошла ошибка при загрузке плагина " + className + ":" + assemblyName, ex));
            }
            catch (Exception ex)
            {
                var loadError = new DssDocumentConverterAssemblyLoadingException(ex.Message, ex);
                logger.PluginLoadError("Произошла ошибка при загрузке плагина", loadError);
                ErrorMessages.Add(new InvalidOperationException(
                    "Произошла ошибка при загрузке плагина " + className + ":" + assemblyName, ex));
            }

            return converter;
        }

        /// <summary>
        /// Предзагружает плагины.
        /// </summary>
        /// <param name="fileExtension">Расширение файла.</param>
        /// <returns>True или false - в зависимости от результата предзагрузки плагинов для данного расширения.</returns>
        protected bool PreloadPlugins(string fileExtension)
        {
            // The whole build happens under the lock, so two callers asking for an uncached
            // extension do not both load its plugins.
            lock (syncRoot)
            {
                if (fileExtension == null)
                {
                    return false;
                }

                fileExtension = fileExtension.ToLower();

                // A cached extension returns at once, without reloading the configuration.
                if (loadedPluginsDict.ContainsKey(fileExtension))
                {
                    return true;
                }

                if (!configManager.LoadConfiguration())
                {
                    return false;
                }

                // Проверяем наличие плагинов конвертации.
                var documentTypes = configManager.DocumentTypes;
                if (!documentTypes.Any())
                {
                    return false;
                }

                // Takes the converters of the first document type whose extension matches exactly.
                var converters = documentTypes.Where(item => item.Extension == fileExtension)
                    .Select(item => item.Converters).FirstOrDefault();

                // Nothing is cached on these false paths, so a later call tries again.
                if (converters == null)
                {
                    return false;
                }

                // OrderBy is stable, so converters with equal priority keep their configured
                // order.
                var sortedConverters = converters.OrderBy(item => item.Priority).ToList();
                var converterInstances = new List<IDSSDocumentConverter>();
                foreach (var dssConverter in sortedConverters)
                {
                    Hashtable table = null;
                    if (dssConverter.Parameters != null)
                    {
                        table = new Hashtable();
                        
                        foreach (var parameter in dssConverter.Parameters)
                        {
                            try
                            {
                                // A "signature" parameter is base64-decoded into a prefix for this
                                // extension. Text that is not valid base64 is ignored, and the
                                // parameter still reaches the plugin below.
                                if (parameter.Key.Equals("signature", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    var sigBytes = System.Convert.FromBase64String(parameter.Value);
                                    if (!fileSignatures.ContainsKey(sigBytes))
                                    {
                                        fileSignatures.Add(sigBytes, fileExtension);
                                    }
                                }
                            }
                            catch
                            {
                            }

                            table.Add(parameter.Key, parameter.Value);
                        }
                    }

                    // A failed load returns null, and that null is stored in the list as it is.
                    var inst = LoadPlugin(dssConverter.AssemblyName, dssConverter.ClassName, table);
                    converterInstances.Add(inst);
                }

                if (!loadedPluginsDict.ContainsKey(fileExtension))
                {
                    loadedPluginsDict.Add(fileExtension, converterInstances);
                }

                return true;
            }
        }

        /// <summary>
        /// Adds the built-in prefixes, each mapped to the extension string it is paired with here.
        /// The ContainsKey checks run against the arrays created just above.
        /// </summary>
        private void InitSignatures()
        {
            var pdfSig = new byte[] {0x25, 0x50, 0x44, 0x46};
            var docxSig = new byte[] {0x50, 0x4B, 0x03, 0x04, 0x14, 0x00, 0x06, 0x00};
            var docSig = new byte[] {0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1};
            var bmpSig = new byte[] {0x42, 0x4D};
            var jpegSig = new byte[] {0xFF, 0xD8};
            var pngSig = new byte[] {0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A};
            var tiffSig = new byte[] {0x49, 0x20, 0x49};

            if (!fileSignatures.ContainsKey(pdfSig))
            {
                fileSignatures.Add(pdfSig, "pdf");
            }

            if (!fileSignatures.ContainsKey(docxSig))
            {
                fileSignatures.Add(docxSig, "docx");
            }

            if (!fileSignatures.ContainsKey(docSig))
            {
                fileSignatures.Add(docSig, "doc");
            }

            if (!fileSignatures.ContainsKey(bmpSig))
            {
                fileSignatures.Add(bmpSig, "bmp");
            }

            if (!fileSignatures.ContainsKey(jpegSig))
            {
                fileSignatures.Add(jpegSig, "jpeg");
            }

            if (!fileSignatures.ContainsKey(pngSig))
            {
                fileSignatures.Add(pngSig, "png");
            }

            if (!fileSignatures.ContainsKey(tiffSig))
            {
                fileSignatures.Add(tiffSig, "tiff");
            }
        }
        #endregion
    }
}
