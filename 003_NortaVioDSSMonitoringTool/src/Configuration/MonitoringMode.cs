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
        // Names the console (004) uses for the same two modes (Plumbing, MinimumRequired are saved as the mode).
        Plumbing = Default,
        Minimum = Min,
        MinimumRequired = Min,
        // Written by the console only as a container's parameter, never as the mode of the app config.
        Full = 2,
    }
}
