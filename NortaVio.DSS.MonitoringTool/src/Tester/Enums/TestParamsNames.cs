namespace NortaVio.DSS.MonitoringTool.Tester.Enums
{
    /// <summary>
    /// Имена общих параметров контейнера тестов (ContainerParams), читаемые через nameof.
    /// </summary>
    public enum TestParamsNames
    {
        DssConnectionType,
        TestUserName,
        TestUserPassword,
        AppliesTo,
        DssClientId,
        DssClientSecret
    }
}
