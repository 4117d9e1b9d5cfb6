namespace NortaVio.DSS.Bootstrapper
{
    /// <summary>
    /// Действия установщика. Имена, которыми разные страницы называют одно и то же действие, имеют одно значение.
    /// </summary>
    public enum Actions
    {
        INSTALL,
        Install = INSTALL,
        InstallWelcome = INSTALL,
        REMOVE,
        UNINSTALL = REMOVE,
        Uninstall = REMOVE,
        CHANGE,
        Upgrade = CHANGE,
        InstallUpdate = CHANGE,
        MODIFY,
        Modify = MODIFY,
        UPGRADE,
        APPLY,
        PassiveInstall,
        InstallOrUpdateMaintenance
    }
}
