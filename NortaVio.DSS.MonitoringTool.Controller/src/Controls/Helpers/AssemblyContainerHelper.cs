/*
 * Maps each container configuration type name to the type name of the container control that
 * handles it, and creates controls from that map. The map is built lazily on first access by
 * loading the controller assembly and every DLL in the installation's Containers folder, then
 * registering each concrete TestContainerControlBase subclass found there. Callers look up a
 * control by the configuration's ContainerType, or create one of every kind. The resolve handler
 * lets assemblies referenced by those plugins be found in the same Containers folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Configuration.Helpers;

namespace NortaVio.DSS.MonitoringTool.Controller.Controls.Helpers
{
    public static class AssemblyContainerHelper
    {
        /// <summary>
        /// Keyed by configuration type name, valued by the name passed to Type.GetType; null until
        /// TypesList is first read.
        /// </summary>
        private static Dictionary<string, string> typesList;
        
        private static Dictionary<string, string> TypesList
        {
            get
            {
                if (typesList == null)
                {
                    // The field is assigned before filling because AddContainerFromAssembly writes
                    // into the static field directly, not through this property.
                    typesList = new Dictionary<string, string>();
                    FillContainerTypesFromAssemblies();
                }

                return typesList;
            }
        }
    
        public static string GetContainerObjectType(this TestContainerConfiguration configuration)
        {
            // The instance exists only to report its own type name and is disposed straight away.
            using (var containerObj = GetContainerObject(configuration))
            {
                return containerObj.GetFullTypeName();
            }
        }

        public static TestContainerControlBase GetContainerObject(this TestContainerConfiguration configuration)
        {
            try
            {
                // An unknown ContainerType raises KeyNotFoundException here, which the catch below
                // rewraps as TypeLoadException together with the container type.
                var typeContainerName = TypesList[configuration.ContainerType];
                
                return (TestContainerControlBase)Activator.CreateInstance(Type.GetType(typeContainerName));
            }
            catch (Exception e)
            {
                throw new TypeLoadException($"Не удалось получить контейнер типа [{configuration.ContainerType}]", e);
            }
        }

        /// <summary>
        /// Получение экземпляров контейнеров всех доступных типов
        /// </summary>
        /// <exception cref="T:System.Exception">Ошибка при создании экземпляра контейнера</exception>
        public static List<TestContainerControlBase> GetAllContainerInstances()
        {
            var containers = new List<TestContainerControlBase>();

            // Exceptions from creation are not wrapped here, and the caller owns and must dispose
            // the returned instances.
            foreach (var item in TypesList.Values)
            {
                containers.Add((TestContainerControlBase)Activator.CreateInstance(Type.GetType(item)));
            }

            return containers;
        }

        public static Assembly TestsResolveEventHandler(object sender, ResolveEventArgs args)
        {
            AssemblyName assmName = new AssemblyName(args.Name);
            // Satellite resource and serializer assemblies are not searched for, so the runtime
            // falls back to its own handling.
            if ((assmName.Name.EndsWith(".resources") 
                || assmName.Name.EndsWith(".XmlSerializers")))
            {
                return null;
            }

            var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.GetName().FullName == assmName.FullName);
            
            if (assembly != null)
            {
                return assembly;
            }

            // Only the simple name is used to build the path, so a file with a different version
            // still loads if present.
            var plagFilePath = Path.Combine(HealthMonitorInstallationPathHelper.GetInstallationPath(), "Containers",
                assmName.Name + ".dll");
            
            if (File.Exists(plagFilePath))
            {
                try
                {
                    return Assembly.LoadFrom(plagFilePath);
                }
                catch (Exception)
                {
                    // A file that exists but cannot be loaded resolves as not found rather than
                    // failing the resolve.
                    return null;
                }
                
            }

            return null;
        }

        private static void FillContainerTypesFromAssemblies()
        {
            var instalationPath = HealthMonitorInstallationPathHelper.GetInstallationPath();
            var exec = Assembly.LoadFrom(Path.Combine(instalationPath, "NortaVio.DSS.MonitoringTool.Controller.dll"));

            AddContainerFromAssembly(exec);
            
            var containersPath = Path.Combine(instalationPath, "Containers");
            
            if (Directory.Exists(containersPath))
            {
                // Files that are not loadable assemblies are skipped by the catch below.
                var assemblyFiles = Directory.GetFiles(containersPath, "*.dll");

                foreach (var file in assemblyFiles)
                {
                    Assembly assembly;

                    try
                    {
                        assembly = Assembly.LoadFrom(file);
                    }
                    catch (Exception)
                    {
                        continue;
                    }

                    AddContainerFromAssembly(assembly);
                }
            }
        }

        private static void AddContainerFromAssembly(Assembly assembly)
        {
            // Abstract classes and the base class itself are excluded, since only concrete
            // controls can be instantiated.
            var typesWithContainerConfirugaionAttribute = AssemblyDssPluginHelper.GetLoadableTypes(assembly)
                .Where(x => x.IsClass  && !x.IsAbstract && x != typeof(TestContainerControlBase) 
                                       && typeof(TestContainerControlBase).IsAssignableFrom(x));

            foreach (var type in typesWithContainerConfirugaionAttribute)
            {
                try
                {
                    // Each type is instantiated just to ask for its configuration type name; types
                    // without a public parameterless constructor throw MissingMethodException and
                    // are skipped.
                    using (var containerObject = (TestContainerControlBase)Activator.CreateInstance(type))
                    {
                        // Two controls reporting the same configuration type name make Add throw
                        // ArgumentException, which is not caught here.
                        typesList.Add(containerObject.GetConfigurationTypeName(), containerObject.GetFullTypeName());
                    }
                }
                catch (MissingMethodException)
                {
                    continue;
                }
            }
        }
    }
}
