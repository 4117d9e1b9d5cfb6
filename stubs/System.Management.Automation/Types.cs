// Stand-in for the PowerShell engine: the cmdlet base classes, dynamic parameters, session state and
// exceptions that the 016 cmdlets use. Output goes to the host that runs the cmdlet (Host.cs).
using System.Collections;
using System.Collections.Generic;

namespace System.Management.Automation
{
    public abstract class Cmdlet
    {
        /// <summary>
        /// A cmdlet created outside PowerShell.Invoke writes to these no-op sinks and its output is
        /// dropped, where a real Cmdlet with no command runtime throws.
        /// </summary>
        internal Action<object> Output = o => { };

        internal Action<string> Warning = s => { };

        internal Action<string> Verbose = s => { };

        public string ParameterSetName { get; internal set; } = "__AllParameterSets";

        protected virtual void BeginProcessing()
        {
        }

        protected virtual void ProcessRecord()
        {
        }

        protected virtual void EndProcessing()
        {
        }

        /// <summary>
        /// Nothing in this stub calls it.
        /// </summary>
        protected virtual void StopProcessing()
        {
        }

        public void WriteObject(object sendToPipeline) => Output(sendToPipeline);

        public void WriteObject(object sendToPipeline, bool enumerateCollection)
        {
            // Every IEnumerable but a string is enumerated, dictionaries too, which the engine
            // writes as one object.
            if (enumerateCollection && sendToPipeline is IEnumerable e && !(sendToPipeline is string))
            {
                foreach (var item in e)
                {
                    Output(item);
                }
            }
            else
            {
                Output(sendToPipeline);
            }
        }

        public void WriteWarning(string text) => Warning(text);

        /// <summary>
        /// Every text is passed on, where the engine drops verbose output unless -Verbose or the
        /// verbose preference asks for it.
        /// </summary>
        public void WriteVerbose(string text) => Verbose(text);

        internal void Begin() => BeginProcessing();

        internal void Process() => ProcessRecord();

        internal void End() => EndProcessing();
    }

    public abstract class PSCmdlet : Cmdlet
    {
        public SessionState SessionState { get; internal set; } = new SessionState();

        public InvocationInfo MyInvocation { get; } = new InvocationInfo();
    }

    public interface IDynamicParameters
    {
        object GetDynamicParameters();
    }

    public class RuntimeDefinedParameter
    {
        public string Name { get; set; }

        public Type ParameterType { get; set; }

        public object Value { get; set; }

        public bool IsSet { get; set; }

        public Collections.ObjectModel.Collection<Attribute> Attributes { get; } = new Collections.ObjectModel.Collection<Attribute>();
    }

    public class RuntimeDefinedParameterDictionary : Dictionary<string, RuntimeDefinedParameter>
    {
        public RuntimeDefinedParameterDictionary()
            : base(StringComparer.OrdinalIgnoreCase)
        {
        }
    }

    public sealed class InvocationInfo
    {
        public Dictionary<string, object> BoundParameters { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
    }

    public sealed class SessionState
    {
        public PSVariableIntrinsics PSVariable { get; } = new PSVariableIntrinsics();
    }

    public sealed class PSVariableIntrinsics
    {
        internal readonly Dictionary<string, object> Variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public object GetValue(string name, object defaultValue) => Variables.TryGetValue(name, out var value) ? value : defaultValue;

        public void Set(string name, object value) => Variables[name] = value;
    }

    public struct SwitchParameter
    {
        public SwitchParameter(bool isPresent)
        {
            IsPresent = isPresent;
        }

        public bool IsPresent { get; }

        public static implicit operator bool(SwitchParameter value) => value.IsPresent;

        public static implicit operator SwitchParameter(bool value) => new SwitchParameter(value);

        public bool ToBool() => IsPresent;

        public override string ToString() => IsPresent.ToString();
    }

    public class RuntimeException : Exception
    {
        public RuntimeException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }

    public class ParameterBindingException : RuntimeException
    {
        public ParameterBindingException(string message)
            : base(message)
        {
        }
    }

    public class PSArgumentException : ArgumentException
    {
        public PSArgumentException(string message)
            : base(message)
        {
        }
    }

    public class PSArgumentNullException : ArgumentNullException
    {
        public PSArgumentNullException(string paramName)
            : base(paramName)
        {
        }
    }

    public class PSArgumentOutOfRangeException : ArgumentOutOfRangeException
    {
        public PSArgumentOutOfRangeException(string paramName)
            : base(paramName)
        {
        }
    }

    public class PSInvalidOperationException : InvalidOperationException
    {
        public PSInvalidOperationException(string message)
            : base(message)
        {
        }
    }

    public class PSSecurityException : RuntimeException
    {
        public PSSecurityException(string message)
            : base(message)
        {
        }
    }
}
