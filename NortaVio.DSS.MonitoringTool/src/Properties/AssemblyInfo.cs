using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("NortaVio.DSS.MonitoringTool.Notify.Tests")]
