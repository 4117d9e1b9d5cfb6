/*
 * Finds plugin classes by scanning the DLLs in the Plugins folder under the monitoring
 * installation path, and keeps two lists of their type names: one for message formatters and one
 * for SMS senders. Reading either list property runs the scan when that list is empty. A scan
 * clears and refills both lists, so the two always come from the same pass. Each entry is a type
 * name plus a simple assembly name, and AssemblyResolver finds the assembly for such a name, first
 * among loaded assemblies and then in the same Plugins folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using NortaVio.DSS.Common.Plugins;
using NortaVio.DSS.Common.Notification.Notify;

namespace NortaVio.DSS.MonitoringTool.Configuration.Helpers
{
    /// <summary>
    /// Вспомогательный класс для работы с плагинами сообщений и sms.
    /// </summary>
    public static class AssemblyDssPluginHelper
    {
        public static List<string> FormatterPluginList
        {
            get
            {
                // An empty list means either that no scan has run yet or that the last scan found
                // nothing; in the second case every access scans the folder again.
                if (formatterPluginsList.Count == 0)
                {
                    FillTestTypesFromAssemblies();
                }
                return formatterPluginsList;
            }
        }

        public static List<string> SmsPluginList
        {
            get
            {
                if (smsPluginsList.Count == 0)
                {
                    FillTestTypesFromAssemblies();
                }
                return smsPluginsList;
            }
        }

        /// <summary>
        /// The lists are cleared at the start of each scan and then filled again.
        /// </summary>
        private static readonly List<string> formatterPluginsList = new List<string>();

        private static List<string> smsPluginsList = new List<string>();

        /// <summary>
        /// DLLs that fail to load are skipped without error, and a missing Plugins folder leaves
        /// both lists empty. GetInstallationPath throws when the monitoring product is not
        /// installed, and that exception reaches whoever read the list property.
        /// </summary>
        private static void FillTestTypesFromAssemblies()
        {
            formatterPluginsList.Clear();
            smsPluginsList.Clear();
            var installationPath = HealthMonitorInstallationPathHelper.GetInstallationPath();
            string pluginsPath = Path.Combine(installationPath, "Plugins");

            if (Directory.Exists(pluginsPath))
            {
                var pluginAssemblies = Directory.GetFiles(pluginsPath, "*.dll");
                foreach (var pluginAssembly in pluginAssemblies)
                {
                    Assembly assembly;
                    try
                    {
                        assembly = Assembly.LoadFrom(pluginAssembly);
                    }
                    catch (Exception)
                    {
                        continue;
                    }

                    formatterPluginsList.AddRange(AddPluginFromAssembly<IMessageFormatter>(assembly));
                    smsPluginsList.AddRange(AddPluginFromAssembly<ISmsPlugin>(assembly));
                }
            }
        }

        private static List<string> AddPluginFromAssembly<T>(Assembly assembly)
        {
            List<string> typesList = new List<string>();
            // Types that cannot be loaded, such as those with missing dependencies, are skipped.
            foreach (var type in GetLoadableTypes(assembly).Where((x) => x.IsClass &&
                    !x.IsAbstract &&
                    typeof(T).IsAssignableFrom(x)))
            {
                try
                {
                    // Produces entries such as "Ns.MyFormatter,MyPlugin": the full type name, a
                    // comma, then the simple assembly name without version, which is a form
                    // Type.GetType accepts.
                    typesList.Add(type.FullName + ',' + type.Assembly.GetName().Name);
                }
                catch (Exception) { }
            }

            return typesList;
        }

        /// <summary>
        /// The assembly's types, without those that cannot be loaded (e.g. for a missing dependency).
        /// </summary>
        public static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // Types holds null in the slots of types that failed to load; dropping those keeps
                // the usable ones.
                return e.Types.Where((x) => x != null);
            }
        }

        /// <summary>
        /// Matches loaded assemblies by simple name, ignoring case and version, so a request for
        /// version 2.0 of an assembly returns an already loaded 1.0. Plugins\&lt;Name&gt;.dll is
        /// loaded only when no loaded assembly matches. Load errors from that file are not caught
        /// here, and a missing file gives null.
        /// </summary>
        public static Assembly AssemblyResolver(AssemblyName assemblyName)
        {
            if (assemblyName == null)
            {
                throw new ArgumentNullException("assemblyName");
            }

            foreach (Assembly currentAssembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                AssemblyName current = new AssemblyName(currentAssembly.FullName);
                if (current.Name.Equals(assemblyName.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    return currentAssembly;
                }
            }

            //Не удалось найти сборку плагина в текущем домене, попробуем загрузить напрямую по имени
            var installationPath = HealthMonitorInstallationPathHelper.GetInstallationPath();
            string pluginsPath = Path.Combine(installationPath, "Plugins");
            var fileName = Path.Combine(pluginsPath, assemblyName.Name + ".dll");

            if (File.Exists(fileName))
            {
                return Assembly.LoadFrom(fileName);
            }
            
            return null;
        }
    }
}
