// Namespaces the console's files name in their usings and that hold none of the types they use.
namespace NortaVio.DSS.MonitoringTool.Launcher.Containers { }
namespace NortaVio.DSS.MonitoringTool.Configuration.Config.Containers { }
namespace NortaVio.DSS.MonitoringTool.Configuration.Config.Tests { }
namespace NortaVio.DSS.MonitoringTool.Tester.Container { }
