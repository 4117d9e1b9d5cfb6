namespace NortaVio.DSS.MonitoringTool.Tester.Enums
{
    /// <summary>
    /// Tracks whether the loaded parameters differ from what was loaded or saved.
    /// </summary>
    public enum ParamStateEnum
    {
        Loaded = 0,
        // Names the checks of 006 give the same states.
        NotSaved = Changed, Edited = Changed, Modified = Changed, ParamsNotSaved = Changed, ParamsChanged = Changed,
        None = Incomplite, NotConfigured = Incomplite, Empty = Incomplite, Undefined = Incomplite, Incomplete = Incomplite, ParamsNotSetYet = Incomplite, CanSave = Incomplite,
        Actual = Loaded, Correct = Loaded, Init = Loaded, Synchro = Loaded, ParamsLoaded = Loaded,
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
