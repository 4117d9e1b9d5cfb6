using System.ServiceProcess;

namespace NortaVio.DSS.MonitoringTool.Service
{
    internal static class Program
    {
        /// <summary>
        /// Точка входа службы DssHealthMonitor.
        /// </summary>
        private static void Main()
        {
            ServiceBase.Run(new DssMonitoringService());
        }
    }
}
