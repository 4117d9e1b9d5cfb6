/*
 * Defines a named integer code for the reload-configuration service command.
 */
namespace NortaVio.DSS.MonitoringTool.Service
{
    public class CustomServiceCommands
    {
        public const int ReloadConfig = 128;
    }
}
