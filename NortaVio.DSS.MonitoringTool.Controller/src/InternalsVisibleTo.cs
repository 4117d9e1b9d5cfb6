using System.Runtime.CompilerServices;

// The console's nodes and actions are internal; its tests drive them as the console host does.
[assembly: InternalsVisibleTo("NortaVio.DSS.MonitoringTool.Controller.Tests")]
