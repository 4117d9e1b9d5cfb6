// Stand-in for the PowerShell host program: `pwsh-standin.exe -Module <module.dll> [-Variable name=value] Verb-Noun [-Parameter value] [-Switch]`.
// Imports the module assembly, finds the cmdlet by its [Cmdlet] attribute, runs it through the engine stand-in
// and prints its output objects as a list of properties (like Format-List) and its warnings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Reflection;

namespace PowerShellHost
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var modules = new List<Assembly>();
            var ps = PowerShell.Create();
            int i = 0;
            for (; i < args.Length && args[i].StartsWith("-"); i += 2)
            {
                if (args[i].Equals("-Module", StringComparison.OrdinalIgnoreCase))
                {
                    modules.Add(Assembly.LoadFrom(Path.GetFullPath(args[i + 1])));
                }
                else if (args[i].Equals("-Variable", StringComparison.OrdinalIgnoreCase))
                {
                    string[] pair = args[i + 1].Split(new[] { '=' }, 2);
                    ps.Variables[pair[0]] = pair[1];
                }
                else
                {
                    Console.Error.WriteLine("Usage: pwsh-standin -Module <module.dll> [-Variable name=value] Verb-Noun [-Parameter value] [-Switch]");
                    return 2;
                }
            }

            string name = i < args.Length ? args[i++] : null;
            var type = modules.SelectMany(m => m.GetTypes())
                .FirstOrDefault(t => t.GetCustomAttribute<CmdletAttribute>() is CmdletAttribute c &&
                                     string.Equals(c.VerbName + "-" + c.NounName, name, StringComparison.OrdinalIgnoreCase));
            if (type == null)
            {
                Console.Error.WriteLine($"The term '{name}' is not recognized as the name of a cmdlet.");
                return 1;
            }

            ps.AddCommand(new CmdletInfo(name, type));
            for (; i < args.Length; i++)
            {
                string parameter = args[i].TrimStart('-');
                int colon = parameter.IndexOf(':');
                if (colon > 0)
                {
                    ps.AddParameter(parameter.Substring(0, colon), parameter.Substring(colon + 1));
                }
                else if (i + 1 < args.Length && !args[i + 1].StartsWith("-"))
                {
                    ps.AddParameter(parameter, args[++i]);
                }
                else
                {
                    ps.AddParameter(parameter);
                }
            }

            try
            {
                foreach (var item in ps.Invoke())
                {
                    Print(item.BaseObject);
                }

                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(name + " : " + e.Message);
                return 1;
            }
            finally
            {
                // Warnings are printed only after all output, or after the error message on
                // failure, whereas PowerShell shows each warning as the cmdlet writes it.
                ps.Warnings.ForEach(w => Console.WriteLine("WARNING: " + w));
            }
        }

        private static void Print(object value)
        {
            var type = value?.GetType();
            if (value == null || type.IsPrimitive || value is string || type.IsEnum)
            {
                Console.WriteLine(value);
                return;
            }

            var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.GetIndexParameters().Length == 0).ToList();
            int width = properties.Count == 0 ? 0 : properties.Max(p => p.Name.Length);
            Console.WriteLine();
            foreach (var property in properties)
            {
                Console.WriteLine(property.Name.PadRight(width) + " : " + property.GetValue(value));
            }
        }
    }
}
