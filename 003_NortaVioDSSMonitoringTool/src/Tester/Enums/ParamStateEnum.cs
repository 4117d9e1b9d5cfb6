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
        Incomplite,
        // States of the console's container view (TestContainerControlBase).
        NotSet,
        Default,
        // States of the console's configuration view (ConfigurationControl).
        NotLoaded,
        Changedp,
        NotFilled
    }

}
