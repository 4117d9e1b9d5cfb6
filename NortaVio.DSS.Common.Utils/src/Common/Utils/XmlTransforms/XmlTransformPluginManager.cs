/*
 * Loads transform plugin descriptions from configuration, collects their identifiers, and
 * registers each configured Transform subclass with CryptoConfig under those identifiers.
 * InitializeManager must run first: under SyncRoot it builds the configuration manager once. Until
 * it succeeds, XmlTransformIdentifiers and RegisterTransforms both throw. RegisterTransforms loads
 * each plugin assembly and picks exactly one Transform type from it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Utils.Plugins;

namespace NortaVio.DSS.Common.Utils.XmlTransforms
{
    public class XmlTransformPluginManager : PluginManagerBase<Transform, XmlTransformConfigurationManager, XmlTransformInfo>
    {
        /// <summary>
        /// The relative plugin subdirectory is handed to the base constructor.
        /// </summary>
        private const string Directory = "Plugins\\Transforms\\";
        private Boolean isInitialized;
        /// <summary>
        /// This list stays null when the configuration has no transforms, so the getter can return
        /// null even after initialization.
        /// </summary>
        private List<String> xmlTransformIds;

        public XmlTransformPluginManager(MsiManager.ProductType applicationType) : base(applicationType, Directory)
        {
        }

        /// <summary>
        /// Идентификаторы трансформаций.
        /// </summary>
        public List<String> XmlTransformIdentifiers
        {
            get
            {
                if (!isInitialized)
                {
                    throw new InvalidOperationException(GetType().Name + " не инициализирован. Требуется вызов InitializeManager.");
                }

                return xmlTransformIds;
            }
        }

        /// <summary>
        /// Инициализация менеджера.
        /// </summary>
        /// <param name="provider">Провайдер своего рода конфигурации.</param>
        public override void InitializeManager(IConfigurationProvider provider)
        {
            lock (SyncRoot)
            {
                // Repeat calls return at once, so a provider passed on a later call is ignored.
                if (isInitialized)
                {
                    return;
                }

                ConfigManager = new XmlTransformConfigurationManager(provider, false);

                if (!ConfigManager.LoadConfiguration())
                {
                    // The flag is left false so that a later call can try loading again after this
                    // exception.
                    isInitialized = false;
                    throw new ConfigurationManagerException(ConfigManager.AggregatedErrorMessage, "Ошибка загрузки и чтения конфигурации.");
                }

                if (ConfigManager.PluginInfos.Count > 0)
                {
                    xmlTransformIds = new List<String>();

                    // Identifiers are appended in configuration order and duplicates across
                    // plugins are kept; an entry whose Identificators is null makes AddRange
                    // throw.
                    ConfigManager.PluginInfos.ForEach(x => xmlTransformIds.AddRange(x.Identificators));
                }

                isInitialized = true;
            }
        }

        /// <summary>
        /// Регистрация трансформаций в ОС.
        /// </summary>
        public void RegisterTransforms()
        {
            lock (SyncRoot)
            {
                if (!isInitialized)
                {
                    throw new InvalidOperationException(GetType().Name + " не инициализирован. Требуется вызов InitializeManager.");
                }

                foreach (XmlTransformInfo info in ConfigManager.PluginInfos.AsReadOnly())
                {
                    // If loading one plugin throws, the loop stops, and the transforms registered
                    // before it stay registered.
                    CryptoConfig.AddAlgorithm(InitTransformType(info.AssemblyName, info.ClassName), info.Identificators.ToArray());
                }
            }
        }

        private Type InitTransformType(string assemblyName, string className)
        {
            // Инициализируем сборку.
            string path = string.Empty;
            // The two parts are joined with no separator added: "X.dll" becomes
            // PluginsDefaultDirectory followed by "X.dll", while a rooted path is used as is.
            if (!Path.IsPathRooted(assemblyName))
            {
                path += PluginsDefaultDirectory;
            }

            path += assemblyName;

            Assembly asmb = Assembly.LoadFrom(path);

            Type type;
            if (string.IsNullOrEmpty(className))
            {
                // Single throws unless the assembly holds exactly one type assignable to
                // Transform.
                type = asmb.GetTypes().Single(item => typeof(Transform).IsAssignableFrom(item));
            }
            else
            {
                // className must equal the full type name, namespace included; no match or more
                // than one match throws.
                type = asmb.GetTypes().Single(item => item.FullName == className && (typeof(Transform).IsAssignableFrom(item)));
            }

            return type;
        }
    }
}
