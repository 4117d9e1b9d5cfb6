// Stand-in for the PowerShell engine: runs one cmdlet the way the pipeline does (binds named parameters,
// static and dynamic, checks their validation attributes and mandatory ones, then BeginProcessing,
// ProcessRecord, EndProcessing) and collects its output and warnings.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace System.Management.Automation
{
    public sealed class CmdletInfo
    {
        public CmdletInfo(string name, Type implementingType)
        {
            Name = name;
            ImplementingType = implementingType;
        }

        public string Name { get; }

        public Type ImplementingType { get; }
    }

    public sealed class PSObject
    {
        public PSObject(object obj)
        {
            BaseObject = obj;
        }

        public object BaseObject { get; }

        public override string ToString() => Convert.ToString(BaseObject);
    }

    public sealed class PowerShell : IDisposable
    {
        private readonly List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();

        private CmdletInfo command;

        private string commandName;

        /// <summary>Runspace of a host (the Health Monitor's checks); a command named without its CmdletInfo runs there.</summary>
        public Runspaces.Runspace Runspace { get; set; }

        public List<string> Warnings { get; } = new List<string>();

        public List<string> Verbose { get; } = new List<string>();

        /// <summary>Session variables ($DssAdmin, ...).</summary>
        public Dictionary<string, object> Variables { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public static PowerShell Create() => new PowerShell();

        public PowerShell AddCommand(CmdletInfo cmdlet)
        {
            command = cmdlet;
            return this;
        }

        public PowerShell AddCommand(string cmdlet)
        {
            commandName = cmdlet;
            return this;
        }

        public PowerShell AddParameter(string name, object value)
        {
            parameters.Add(new KeyValuePair<string, object>(name, value));
            return this;
        }

        public PowerShell AddParameter(string name) => AddParameter(name, new SwitchParameter(true));

        public Collection<PSObject> Invoke()
        {
            if (command == null)
            {
                // A command given by name goes to the Runspace stub, which throws because it is
                // never opened, and the parameters added here are not passed on.
                return (Runspace ?? throw new InvalidOperationException("No runspace.")).Invoke(commandName);
            }

            var output = new Collection<PSObject>();
            var cmdlet = (Cmdlet)Activator.CreateInstance(command.ImplementingType);
            cmdlet.Output = o => output.Add(new PSObject(o));
            cmdlet.Warning = Warnings.Add;
            cmdlet.Verbose = Verbose.Add;
            var psCmdlet = cmdlet as PSCmdlet;
            foreach (var variable in Variables)
            {
                psCmdlet?.SessionState.PSVariable.Set(variable.Key, variable.Value);
            }

            Bind(cmdlet, psCmdlet?.MyInvocation.BoundParameters ?? new Dictionary<string, object>());
            cmdlet.Begin();
            // An exception from these calls reaches the caller unwrapped, where the engine wraps
            // one such as an InvalidOperationException in a CmdletInvocationException.
            cmdlet.Process();
            cmdlet.End();
            return output;
        }

        public void Dispose()
        {
        }

        private void Bind(Cmdlet cmdlet, Dictionary<string, object> bound)
        {
            var properties = cmdlet.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.IsDefined(typeof(ParameterAttribute), true)).ToList();
            var rest = new List<KeyValuePair<string, object>>();
            var sets = new HashSet<string>();
            foreach (var parameter in parameters)
            {
                // Only full names and aliases match, in any case; the engine also accepts an
                // unambiguous prefix of a parameter name.
                var property = properties.FirstOrDefault(p => Names(p.Name, p.GetCustomAttribute<AliasAttribute>()).Contains(parameter.Key, StringComparer.OrdinalIgnoreCase));
                if (property == null)
                {
                    rest.Add(parameter);
                    continue;
                }

                object value = ConvertTo(parameter.Value, property.PropertyType, parameter.Key);
                Validate(property.Name, value, property.GetCustomAttributes());
                property.SetValue(cmdlet, value);
                bound[property.Name] = value;
                foreach (var set in property.GetCustomAttributes<ParameterAttribute>().Select(a => a.ParameterSetName).Where(s => s != "__AllParameterSets"))
                {
                    sets.Add(set);
                }
            }

            // Dynamic parameters are asked for after the static ones are bound, as the engine does.
            var dynamic = (cmdlet as IDynamicParameters)?.GetDynamicParameters() as RuntimeDefinedParameterDictionary;
            foreach (var parameter in rest)
            {
                if (dynamic == null || !dynamic.TryGetValue(parameter.Key, out var runtime))
                {
                    throw new ParameterBindingException($"A parameter cannot be found that matches parameter name '{parameter.Key}'.");
                }

                object value = ConvertTo(parameter.Value, runtime.ParameterType, parameter.Key);
                Validate(runtime.Name, value, runtime.Attributes);
                runtime.Value = value;
                runtime.IsSet = true;
                bound[runtime.Name] = value;
            }

            // Sets are collected as a union, and the default set is used unless it holds exactly
            // one; the engine narrows to the sets that all bound parameters share and throws when
            // it cannot settle on one.
            string setName = sets.Count == 1 ? sets.First()
                : cmdlet.GetType().GetCustomAttribute<CmdletAttribute>(true)?.DefaultParameterSetName ?? "__AllParameterSets";
            cmdlet.ParameterSetName = setName;
            var mandatory = properties.Where(p => p.GetCustomAttributes<ParameterAttribute>(true)
                    .Any(a => a.Mandatory && (a.ParameterSetName == "__AllParameterSets" || a.ParameterSetName == setName)))
                .Select(p => p.Name)
                .Concat((dynamic?.Values ?? Enumerable.Empty<RuntimeDefinedParameter>())
                    .Where(r => r.Attributes.OfType<ParameterAttribute>().Any(a => a.Mandatory)).Select(r => r.Name));
            string missing = mandatory.FirstOrDefault(m => !bound.ContainsKey(m));
            if (missing != null)
            {
                throw new ParameterBindingException($"Missing an argument for mandatory parameter '{missing}'.");
            }
        }

        private static IEnumerable<string> Names(string name, AliasAttribute alias) =>
            new[] { name }.Concat(alias?.AliasNames ?? Enumerable.Empty<string>());

        private static void Validate(string name, object value, IEnumerable<Attribute> attributes)
        {
            foreach (var attribute in attributes.OfType<ValidateArgumentsAttribute>())
            {
                attribute.Validate(name, value);
            }
        }

        private static object ConvertTo(object value, Type type, string name)
        {
            try
            {
                if (value == null || type.IsInstanceOfType(value))
                {
                    return value;
                }

                Type target = Nullable.GetUnderlyingType(type) ?? type;
                if (target == typeof(SwitchParameter))
                {
                    return new SwitchParameter(value is bool b ? b : bool.Parse(value.ToString()));
                }

                if (target.IsArray)
                {
                    // A string is split at commas into elements, where the engine binds a string
                    // to an array parameter as a single element.
                    var items = value is string s ? s.Split(',') : ((IEnumerable)value).Cast<object>().ToArray();
                    var array = Array.CreateInstance(target.GetElementType(), items.Length);
                    for (int i = 0; i < items.Length; i++)
                    {
                        array.SetValue(ConvertTo(items[i], target.GetElementType(), name), i);
                    }

                    return array;
                }

                if (target.IsEnum)
                {
                    return Enum.Parse(target, value.ToString(), true);
                }

                if (target == typeof(Guid))
                {
                    return Guid.Parse(value.ToString());
                }

                return Convert.ChangeType(value, target, Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (!(e is ParameterBindingException))
            {
                throw new ParameterBindingException($"Cannot convert value \"{value}\" of parameter '{name}' to type \"{type}\": {e.Message}");
            }
        }
    }
}
