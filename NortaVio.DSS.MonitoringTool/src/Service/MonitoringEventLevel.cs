namespace NortaVio.DSS.MonitoringTool.Service
{
    /// <summary>
    /// Уровни событий журнала Windows (значение поля Level события).
    /// </summary>
    public enum MonitoringEventLevel
    {
        Critical = 1,
        Error = 2,
        Warning = 3,
        Information = 4,
        Verbose = 5
    }
}
