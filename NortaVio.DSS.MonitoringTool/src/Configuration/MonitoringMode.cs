namespace NortaVio.DSS.MonitoringTool.Configuration
{
    /// <summary>
    /// Режим мониторинга.
    /// </summary>
    public enum MonitoringMode
    {
        /// <summary>
        /// Plain values with no flags; 0 is also the value a new or unset field gets.
        /// </summary>
        Default = 0,
        Min = 1,
        // Written by the console only as a container's parameter, never as the mode of the app config.
        Full = 2,
    }
}
