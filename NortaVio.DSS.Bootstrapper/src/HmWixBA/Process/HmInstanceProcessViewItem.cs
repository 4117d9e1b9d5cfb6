/*
 * Display items for the HealthMonitor upgrade steps. Each passes its description to
 * ProcessInstanceViewItem and pairs it with the matching helper. Helper construction is wrapped so
 * that a constructor exception, such as a service helper rejecting an empty name, is stored in an
 * InitActionFailedHelper. That keeps the exception from escaping while a page builds its list.
 */
namespace NortaVio.DSS.Bootstrapper.HmWixBA.Process
{
    using System;

    using NortaVio.DSS.Bootstrapper.Common;

    public class ConfigurationMigrationViewItem : ProcessInstanceViewItem
    {
        public ConfigurationMigrationViewItem(string descr, string installLocation)
            : base(descr)
        {
            try
            {
                this.processHelper = new ConfigurationMigrationHelper(installLocation);
            }
            catch (Exception e)
            {
                this.processHelper = new InitActionFailedHelper(e);
            }
        }
    }

    public class CheckServiceAndRunViewItem : ProcessInstanceViewItem
    {
        /// <summary>
        /// Takes the service name first and the description second, the reverse of
        /// ConfigurationMigrationViewItem's order.
        /// </summary>
        public CheckServiceAndRunViewItem(string serviceName, string descr)
            : base(descr)
        {
            try
            {
                this.processHelper = new CheckServiceAndRun(serviceName);
            }
            catch (Exception e)
            {
                this.processHelper = new InitActionFailedHelper(e);
            }
        }
    }

    public class CheckServiceIsRunningAndStopViewItem : ProcessInstanceViewItem
    {
        public CheckServiceIsRunningAndStopViewItem(string serviceName, string descr)
            : base(descr)
        {
            try
            {
                this.processHelper = new CheckServiceIsRunningAndStop(serviceName);
            }
            catch (Exception e)
            {
                this.processHelper = new InitActionFailedHelper(e);
            }
        }
    }

    public class BackupConfigFilesViewItem : ProcessInstanceViewItem
    {
        public BackupConfigFilesViewItem(string installPath, string descr)
            : base(descr)
        {
            try
            {
                this.processHelper = new ConfigurationBackUpHelper(installPath);
            }
            catch (Exception e)
            {
                this.processHelper = new InitActionFailedHelper(e);
            }
        }
    }

    public class BackupDssTestFilesViewItem : ProcessInstanceViewItem
    {
        /// <summary>
        /// The version becomes the backup subfolder name under Tests. installPath must be the
        /// HealthMonitor folder that contains Tests.
        /// </summary>
        public BackupDssTestFilesViewItem(string version, string installPath, string descr)
            : base(descr)
        {
            try
            {
                this.processHelper = new TestsBackUpHelper(version, installPath);
            }
            catch (Exception e)
            {
                this.processHelper = new InitActionFailedHelper(e);
            }
        }
    }
}
