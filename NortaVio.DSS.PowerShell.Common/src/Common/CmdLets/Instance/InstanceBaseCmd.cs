/*
 * Resolves which instance a derived cmdlet acts on before records are processed, and stores its
 * site ID, its application name and whether resolution succeeded. An explicit DisplayName is
 * looked up in the registry; otherwise the default instance's unique ID is parsed. Having no
 * instances only warns and leaves InstanceExists false, which the derived get, remove and update
 * commands check before doing anything. An unparsable site ID or a missing required default
 * throws.
 */
namespace NortaVio.DSS.PowerShell.Common.CmdLets.Instance
{
    using System;
    using System.Collections.Generic;
    using System.Management.Automation;

    using NortaVio.DSS.Common.Notification.Managers;
    using NortaVio.DSS.Common.Utils;
    using NortaVio.DSS.Common.Utils.RegistryManagers;
    using Microsoft.Win32;


    /// <summary>
    /// Resolves the target instance before record processing: by DisplayName when it is given,
    /// otherwise from the default instance's unique ID, where the command needs one.
    /// </summary>
    public abstract class InstanceBaseCmd : PSCmdletBase
    {
        #region Fields

        /// <summary>
        /// Set through the out argument of int.TryParse; it stays 0 when no default instance exists
        /// and none is required.
        /// </summary>
        private int siteId;
        private string applicationName = string.Empty;
        private bool instanceExists;

        private Dictionary<string, string> iisComponents = new Dictionary<string, string> { { string.Empty, string.Empty } };
        #endregion

        #region Properties

        /// <summary>
        /// Selects which application's instances are counted and resolved in the registry.
        /// </summary>
        protected abstract DssApplicationType ApplicationType { get; }

        protected int SiteId => this.siteId;
        protected string AppNameFromRegistry => this.applicationName;

        protected bool InstanceExists => this.instanceExists;

        #endregion

        protected override bool AnonymusServiceContainer => true;

        /// <summary>
        /// Нужен ли экземпляр по умолчанию, когда DisplayName не задан.
        /// </summary>
        protected virtual bool DefaultInstanceRequired => true;

        /// <summary>
        /// Supplied by each concrete command; the derived commands call it during record processing
        /// to add, update or remove the instance.
        /// </summary>
        protected abstract InstanceManagerBase GetInstanceManager();

        protected override void BeginProcessingOverride()
        {
            // With no instances of this type at all, only a warning is written and instanceExists
            // stays false, so commands that check it do nothing.
            if (DssRegistryManager.GetInstanceCount(ApplicationType) == 0)
            {
                WriteWarning($"Экземпляры {ApplicationType} не созданы");
                return;
            }

            DssRegistryManager registryManager = GetManager<DssRegistryManager>();

            // An explicit DisplayName takes priority over the default instance.
            if (!string.IsNullOrEmpty(DisplayName))
            {
                registryManager.Init(DisplayName);
                // The registry holds the site ID as a string; a value that is not an integer stops
                // the command with ArgumentException.
                if (!int.TryParse(registryManager.SiteId, out this.siteId))
                {
                    throw new ArgumentException(
                        "Не удалось разобрать идентификатор Веб-сайта [" + registryManager.SiteId
                                             + "] для экземпляра с именем " + DisplayName);
                }

                this.applicationName = registryManager.ApplicationName;

                this.instanceExists = true;
            }
            else
            {
                string defaultInstanceUniqueId = DssRegistryManager.GetDefaultInstance(this.ApplicationType);
                if (string.IsNullOrEmpty(defaultInstanceUniqueId))
                {
                    // Commands that can work without a target, such as listing all instances,
                    // carry on with siteId 0 and an empty application name.
                    if (!DefaultInstanceRequired)
                    {
                        this.instanceExists = true;
                        return;
                    }

                    throw new ArgumentException("Не задано имя экзмепляра по умолчанию."
                        +"Восстановите имя экземпляра по умолчанию или укажите имя экземпляра в параметре DisplayName");
                }

                // The unique ID is read as site ID and application name separated by '/': for
                // "2/Sign", siteId becomes 2 and applicationName becomes "Sign".
                var uniqueIdentifierTokens =  defaultInstanceUniqueId.Split('/');
                if (!int.TryParse(uniqueIdentifierTokens[0], out this.siteId))
                {
                    throw new ArgumentException(
                        $"Не удалось разобрать идентификатор Веб-сайта [{uniqueIdentifierTokens[0]}] "
                        + "для экземпляра с уникальным именем " + defaultInstanceUniqueId);
                }

                registryManager.Init(uniqueIdentifierTokens[0], uniqueIdentifierTokens[1], false);
                this.applicationName = uniqueIdentifierTokens[1];
                this.instanceExists = true;
            }
        }


        /// <summary>
        /// Opens HKLM in the default registry view, then the IIS components subkey without write
        /// access, writing a warning and returning when either key cannot be opened; the using
        /// blocks dispose both keys.
        /// </summary>
        protected void EnsureIisComponents()
        {
            var localMachineKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default);
            if (localMachineKey == null)
            {
                WriteWarning("Не удалось открыть ключ реестра HKLM");
                return;
            }

            using (localMachineKey)
            {
                var iisComponentsRegistryKey = localMachineKey.OpenSubKey(
                    @"Software\Microsoft\InetStp\Components",
                    false);

                if (iisComponentsRegistryKey == null)
                {
                    WriteWarning("Не удалось открыть ключ реестра HKLM\\Software\\Microsoft\\InetStp\\Components");
                    return;
                }

                using (iisComponentsRegistryKey)
                {
                }
            }
        }
    }
}
