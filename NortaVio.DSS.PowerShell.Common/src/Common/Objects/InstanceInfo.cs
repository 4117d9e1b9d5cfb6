/*
 * Describes an application instance by its display name, application name and site.
 * InstanceWithDatabaseInfo adds the database and SQL Server names as public fields rather than
 * properties.
 */
namespace NortaVio.DSS.PowerShell.Common.Objects
{
    public class InstanceInfo
    {
        public string DisplayName { get; set; }
        public string ApplicationName { get; set; }
        public string SiteName { get; set; }
        public int SiteId { get; set; }
        public bool IsDefault { get; set; }
    }

    public class InstanceWithDatabaseInfo : InstanceInfo
    {
        public string DatabaseName;
        public string SqlServerName;
    }
}
