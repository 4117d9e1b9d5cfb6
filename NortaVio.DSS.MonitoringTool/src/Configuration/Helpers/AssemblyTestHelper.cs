/*
 * Maps the configuration type names of monitoring tests to the type names of their TestBase
 * subclasses, and creates test instances from them. The map is built once, on first use. The build
 * instantiates every concrete TestBase subclass found in the monitoring executable and in each DLL
 * of the Tests folder, and asks each instance for its two names. GetTestObject and
 * GetAllTestInstances then create fresh instances through Type.GetType. TestsResolveEventHandler
 * lets the runtime find test assemblies and their dependencies in the Tests folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using NortaVio.DSS.MonitoringTool.Tester.Test;

namespace NortaVio.DSS.MonitoringTool.Configuration.Helpers
{
    /// <summary>
    /// Вспомогательный класс для доступа к типам нагрузки по именам.
    /// </summary>
    public static class AssemblyTestHelper
    {
        private static Dictionary<string, string> typesList;

        private static Dictionary<string, string> TypesList
        {
            get
            {
                // The dictionary is assigned before the scan runs, so AddTestFromAssembly can add
                // to it; the scan happens only once per process, even when it finds nothing.
                if (typesList == null)
                {
                    typesList = new Dictionary<string, string>();
                    FillTestTypesFromAssemblies();
                }

                return typesList;
            }
        }

        public static string GetTestObjectType(this TestConfiguration configuration)
        {
            using (var test = GetTestObject(configuration))
            {
                return test.GetFullTypeName();
            }
        }

        public static TestBase GetTestObject(this TestConfiguration configuration)
        {
            try
            {
                // A configuration type that is not in the map raises KeyNotFoundException, and an
                // unresolvable type name makes CreateInstance throw; both are rethrown as
                // TypeLoadException with the configured type in the message.
                return (TestBase)Activator.CreateInstance(Type.GetType(TypesList[configuration.TestType]));
            }
            catch (Exception e)
            {
                throw new TypeLoadException("Не удалось получить тест типа [" + configuration.TestType + "]", e);
            }
        }

        public static List<TestBase> GetAllTestInstances()
        {
            List<TestBase> resultList = new List<TestBase>();
            foreach (var type in TypesList.Values)
            {
                // Unlike GetTestObject, this loop does not wrap failures, so one bad type stops
                // the whole list.
                resultList.Add((TestBase)Activator.CreateInstance(Type.GetType(type)));
            }

            return resultList;
        }

        /// <summary>
        /// The executable is scanned first and outside any try, so its load errors propagate. Each
        /// DLL in Tests is loaded and scanned inside its own try, and a failing DLL is skipped.
        /// Because duplicate keys are dropped, a test in the executable takes precedence over a DLL
        /// test with the same configuration name.
        /// </summary>
        private static void FillTestTypesFromAssemblies()
        {
            var installationPath = HealthMonitorInstallationPathHelper.GetInstallationPath();

            //В мониторинге уже есть несколько простейших тестов, добавим их
            AddTestFromAssembly(Assembly.LoadFrom(Path.Combine(installationPath, "NortaVio.DSS.MonitoringTool.exe")));

            string testsPath = Path.Combine(installationPath, "Tests");

            if (Directory.Exists(testsPath))
            {
                var testAssemblies = Directory.GetFiles(testsPath, "*.dll");
                foreach (var testAssembly in testAssemblies)
                {
                    Assembly assembly;
                    try
                    {
                        assembly = Assembly.LoadFrom(testAssembly);
                    }
                    catch (Exception)
                    {
                        continue;
                    }

                    try
                    {
                        AddTestFromAssembly(assembly);
                    }
                    catch (Exception) { }
                }
            }
        }

        /// <summary>
        /// Each candidate is instantiated only to read its names and is disposed at once, so every
        /// test class needs a public parameterless constructor. Classes that throw, or whose
        /// configuration name is already mapped, are skipped.
        /// </summary>
        private static void AddTestFromAssembly(Assembly assembly)
        {
            // GetTypes is not filtered for load failures here, so a single unloadable type drops
            // the whole assembly.
            foreach (var mytype in assembly.GetTypes().Where((x) => x.IsClass &&
                    !x.IsAbstract && x != typeof(TestBase) &&
                    typeof(TestBase).IsAssignableFrom(x)))
            {
                try
                {
                    using (var test = (TestBase)Activator.CreateInstance(mytype))
                    {
                        typesList.Add(test.GetConfigurationTypeName(), test.GetFullTypeName());
                    }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Requests for resource and XmlSerializers assemblies return null at once, so the runtime
        /// falls back to its own handling. An already loaded assembly is reused only on an exact
        /// full-name match, version and key included. Otherwise Tests\&lt;Name&gt;.dll is loaded,
        /// and any load error is turned into null.
        /// </summary>
        public static Assembly TestsResolveEventHandler(object sender, ResolveEventArgs args)
        {
            var assmName = new AssemblyName(args.Name);
            if (assmName.Name.EndsWith(".resources") || assmName.Name.EndsWith(".XmlSerializers"))
            {
                return null;
            }

            //Сначала проверим, вдруг эту сборку проинициализирововал кто-то другой
            Assembly asm = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.GetName().FullName == assmName.FullName);
            if (asm != null)
            {
                return asm;
            }

            //Не нашли - пробуем загрузить сборку из директории тестов            
            var installationPath = HealthMonitorInstallationPathHelper.GetInstallationPath();
            var testsPath = Path.Combine(installationPath, "Tests", assmName.Name + ".dll");

            if (File.Exists(testsPath))
            {
                try
                {
                    return Assembly.LoadFrom(testsPath);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }      
    }
}
