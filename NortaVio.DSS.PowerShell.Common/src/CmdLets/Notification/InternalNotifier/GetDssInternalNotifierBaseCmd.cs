/*
 * Lists internal notifier modules from NotificationInternalManagerFactory.NotifierDescriptions as
 * PowerShell Notifier objects. In the ObjectNameOrIdParamSet set, only the description whose ID
 * equals NotifierID is kept, and finding none throws. Any other parameter set writes every
 * description. Each result carries its formatter plugin as MessagePlugin and its transport plugin
 * as TransportPlugin.
 */
using NortaVio.DSS.Common;
using NortaVio.DSS.Common.Notification.Data;
using NortaVio.DSS.Common.Notification.Managers;
using NortaVio.DSS.PowerShell.Common.CmdLets;
using NortaVio.DSS.PowerShell.Common.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

namespace NortaVio.DSS.PowerShell.CmdLets.Notification.InternalNotifier
{
    public class GetDssInternalNotifierBaseCmd : PSCmdletBase
    {
        protected override PsConfigurationType ConfigurationType => PsConfigurationType.Notifier;
        /// <summary>
        /// ValidateRange rejects 0 and negative IDs at binding, before ProcessRecordOverride runs.
        /// </summary>
        [ValidateRange(1, int.MaxValue)]
        [Parameter(Mandatory = false, HelpMessage = "Идентификатор модуля оповещения", ParameterSetName = "ObjectNameOrIdParamSet")]
        public int NotifierID { get; set; }
        protected override void ProcessRecordOverride()
        {
            var notificationInternalManagerFactory = GetManager<NotificationInternalManagerFactory>();
            IEnumerable<InternalNotifierDescription> infos = null;
            // Filtering happens only in the ObjectNameOrIdParamSet set; the else branch returns
            // the full list, which may be empty without raising any error.
            if (ParameterSetName == "ObjectNameOrIdParamSet")
            {
                infos = notificationInternalManagerFactory.NotifierDescriptions.Where(x => x.ID == NotifierID);

                // An unknown ID raises ArgumentException instead of writing nothing; for example,
                // 42 throws when no description has ID 42.
                if (!infos.Any())
                {
                    throw new ArgumentException($"Не найден плагин с идентификатором {NotifierID}");
                }
            }
            else
            {
                infos = notificationInternalManagerFactory.NotifierDescriptions;
            }

            // The second argument true makes WriteObject enumerate the mapped sequence, so each
            // Notifier reaches the pipeline as a separate object rather than as one collection.
            WriteObject(infos.Select(x => new Notifier
            {
                ID = x.ID,
                IsEnabled = x.IsEnabled,
                Settings = x.Settings,
                Type = x.Type.Type,
                MessagePlugin = new Plugin
                {
                    ID = x.FormatterPluginDescription.ID,
                    Settings = x.FormatterPluginDescription.Settings,
                    Type = x.FormatterPluginDescription.TypeDescription.Type,
                    AssemblyName = (x.FormatterPluginDescription.TypeDescription).AssemblyName,
                    TypeName = (x.FormatterPluginDescription.TypeDescription).TypeName,
                },
                TransportPlugin = new Plugin
                {
                    ID = x.TransportPluginDescription.ID,
                    Settings = x.TransportPluginDescription.Settings,
                    Type = x.TransportPluginDescription.TypeDescription.Type,
                    AssemblyName = (x.TransportPluginDescription.TypeDescription).AssemblyName,
                    TypeName = (x.TransportPluginDescription.TypeDescription).TypeName,
                },
                IsForReserve = x.IsForReserve,
                ReserveNotifierID = x.ReserveNotifierID,
                IsReserved = x.IsReserved
            }), true);
        }
    }
}
