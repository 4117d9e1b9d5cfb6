namespace NortaVio.DSS.MonitoringTool.Tester.Enums
{
    /// <summary>
    /// Tracks whether the loaded parameters differ from what was loaded or saved.
    /// </summary>
    public enum ParamStateEnum
    {
        Loaded = 0,
        Saved,
        Changed,
        Incomplite
    }

}
