// Stand-in for the PowerShell engine: the runspace side a host uses to run scripts and modules (the Health
// Monitor's SimplePowershellTest and PingCaTest). Commands and scripts are collected as the engine does; there
// is no script engine here, so opening a runspace reports that, and nothing runs.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace System.Management.Automation.Runspaces
{
    public sealed class CommandCollection
    {
        internal List<string> Items { get; } = new List<string>();

        public void Add(string command) => Items.Add(command);

        public void AddScript(string scriptContents) => Items.Add(scriptContents);
    }

    public sealed class InitialSessionState
    {
        internal List<string> Modules { get; } = new List<string>();

        public static InitialSessionState CreateDefault() => new InitialSessionState();

        public void ImportPSModule(string[] name) => Modules.AddRange(name);
    }

    public sealed class Pipeline
    {
        private readonly Runspace runspace;

        internal Pipeline(Runspace runspace)
        {
            this.runspace = runspace;
        }

        public CommandCollection Commands { get; } = new CommandCollection();

        public Collection<PSObject> Invoke() => runspace.Invoke(string.Join(" | ", Commands.Items));
    }

    public sealed class Runspace : IDisposable
    {
        internal Runspace(InitialSessionState initialSessionState)
        {
            InitialSessionState = initialSessionState;
        }

        public InitialSessionState InitialSessionState { get; }

        public void Open() => throw new PlatformNotSupportedException(
            "The Windows PowerShell engine (scripts, modules: " + string.Join(", ", InitialSessionState.Modules) + ") is not installed on this machine.");

        public Pipeline CreatePipeline() => new Pipeline(this);

        public void Close()
        {
        }

        public void Dispose()
        {
        }

        internal Collection<PSObject> Invoke(string commands) => throw new InvalidOperationException("The runspace is not opened: " + commands);
    }

    public static class RunspaceFactory
    {
        public static Runspace CreateRunspace() => new Runspace(InitialSessionState.CreateDefault());

        public static Runspace CreateRunspace(InitialSessionState initialSessionState) => new Runspace(initialSessionState);
    }
}
