// Stand-in for the Windows PowerShell engine (System.Management.Automation), which Mono does not have:
// only the members the Health Monitor's checks call (SimplePowershellTest, PingCaTest). Commands and scripts
// are collected as the engine would; opening a runspace reports that no engine is installed here.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Management.Automation.Runspaces;

namespace System.Management.Automation
{
    public class PSObject
    {
        private readonly object baseObject;

        public PSObject(object obj) { baseObject = obj; }

        public override string ToString() => baseObject?.ToString() ?? string.Empty;
    }

    public sealed class PowerShell : IDisposable
    {
        private readonly CommandCollection commands = new CommandCollection();

        private PowerShell() { }

        public Runspace Runspace { get; set; }

        public static PowerShell Create() => new PowerShell();

        public PowerShell AddCommand(string cmdlet) { commands.Add(cmdlet); return this; }

        public PowerShell AddParameter(string parameterName, object value) { commands.AddParameter(parameterName, value); return this; }

        public Collection<PSObject> Invoke() => (Runspace ?? throw new InvalidOperationException("No runspace.")).Invoke(commands);

        public void Dispose() { }
    }
}

namespace System.Management.Automation.Runspaces
{
    public sealed class CommandCollection
    {
        internal readonly List<KeyValuePair<string, List<KeyValuePair<string, object>>>> Items = new List<KeyValuePair<string, List<KeyValuePair<string, object>>>>();

        public void Add(string command) => Items.Add(new KeyValuePair<string, List<KeyValuePair<string, object>>>(command, new List<KeyValuePair<string, object>>()));

        public void AddScript(string scriptContents) => Add(scriptContents);

        internal void AddParameter(string name, object value) => Items[Items.Count - 1].Value.Add(new KeyValuePair<string, object>(name, value));
    }

    public sealed class InitialSessionState
    {
        internal readonly List<string> Modules = new List<string>();

        public static InitialSessionState CreateDefault() => new InitialSessionState();

        public void ImportPSModule(string[] name) => Modules.AddRange(name);
    }

    public sealed class Pipeline
    {
        private readonly Runspace runspace;

        internal Pipeline(Runspace runspace) { this.runspace = runspace; }

        public CommandCollection Commands { get; } = new CommandCollection();

        public Collection<PSObject> Invoke() => runspace.Invoke(Commands);
    }

    public sealed class Runspace : IDisposable
    {
        internal Runspace(InitialSessionState initialSessionState) { InitialSessionState = initialSessionState; }

        public InitialSessionState InitialSessionState { get; }

        /// <summary>Starting the engine is the host's part: there is no PowerShell engine on this machine.</summary>
        public void Open() => throw new PlatformNotSupportedException("The Windows PowerShell engine is not installed on this machine.");

        public Pipeline CreatePipeline() => new Pipeline(this);

        public void Close() { }

        public void Dispose() { }

        internal Collection<PSObject> Invoke(CommandCollection commands) => throw new InvalidOperationException("The runspace is not opened.");
    }

    public static class RunspaceFactory
    {
        public static Runspace CreateRunspace() => new Runspace(InitialSessionState.CreateDefault());

        public static Runspace CreateRunspace(InitialSessionState initialSessionState) => new Runspace(initialSessionState);
    }
}
