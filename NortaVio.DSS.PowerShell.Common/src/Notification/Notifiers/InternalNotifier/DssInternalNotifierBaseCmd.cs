/*
 * A shared base for cmdlets that act on one existing internal notifier. The ID comes either from
 * the NotifierID parameter or from a Notifier piped in. It is checked against
 * NotificationInternalManagerFactory.NotifierDescriptions and then handed to the derived class's
 * ProcessNotifier, whose returned Notifier is written. GetNotifierDTOById lets derived classes
 * build that output from the factory's current description.
 */
using System;
using System.Linq;
using System.Management.Automation;

using NortaVio.DSS.Common.Notification.Managers;
using NortaVio.DSS.Common.Utils;
using NortaVio.DSS.PowerShell.Common.CmdLets;
using NortaVio.DSS.PowerShell.Common.Objects;

namespace NortaVio.DSS.PowerShell.Notification.Notifiers.InternalNotifier
{
    public abstract class DssInternalNotifierBaseCmd : PSCmdletBase
    {
        protected override PsConfigurationType ConfigurationType => PsConfigurationType.Notifier;

        [ValidateRange(1, int.MaxValue)]
        [Parameter(Mandatory = true, HelpMessage = "Идентификатор модуля оповещения", ParameterSetName = "ObjectNameOrIdParamSet")]
        public int NotifierID { get; set; }

        /// <summary>
        /// Accepts a Notifier from the pipeline, such as one written by the get or add cmdlets;
        /// only its ID is used.
        /// </summary>
        [Parameter(Mandatory = true, HelpMessage = "Объект модуля оповещения из конвейера", ValueFromPipeline = true,
            ParameterSetName = "InputObjectParamSet")]
        [ValidateNotNull]
        public Notifier TargetObject { get; set; }


        /// <summary>
        /// This is called only after the ID has been confirmed to exist; the Notifier it returns is
        /// what the cmdlet writes.
        /// </summary>
        protected abstract Notifier ProcessNotifier(int notifierId);

        protected sealed override void ProcessRecordOverride()
        {
            switch (ParameterSetName)
            {
                case "ObjectNameOrIdParamSet":
                    // по умолчанию
                    break;
                case "InputObjectParamSet":
                    // The piped object's ID is copied into NotifierID so the rest of the method
                    // handles both parameter sets alike. Unlike a bound NotifierID, it gets no
                    // range check, only the existence check below.
                    this.NotifierID = this.TargetObject.ID;
                    break;
                default:
                    throw new InvalidOperationException(
                        "Набор параметров " + this.ParameterSetName +
                        " не поддерживается. Укажите идентификатор модуля оповещения или передайте объект модуля оповещения через конвейер.");
            }

            var factory = GetManager<NotificationInternalManagerFactory>();
            // An unknown ID, whether bound or piped, raises ArgumentException before any derived
            // action runs.
            if (!factory.NotifierDescriptions.Any(x => x.ID == NotifierID))
            {
                throw new ArgumentException($"Не найден модуль оповещения с идентификатором {NotifierID}");
            }
            var result = ProcessNotifier(NotifierID);
            WriteObject(result);

        }

        /// <summary>
        /// Fetches the manager again on each call, so after a change it reflects the factory's
        /// current descriptions, and throws ArgumentException for an unknown ID. MessagePlugin is
        /// left null here, unlike in the get and add cmdlets, which fill it from the formatter
        /// plugin.
        /// </summary>
        protected Notifier GetNotifierDTOById(int notifierId)
        {
            var notifierDesc = GetManager<NotificationInternalManagerFactory>().NotifierDescriptions.FirstOrDefault(x => x.ID == notifierId);
            if (notifierDesc == null)
            {
                throw new ArgumentException($"Не найден модуль оповещения с идентификатором {notifierId}");
            }
            return new Notifier
            {
                ID = notifierDesc.ID,
                IsEnabled = notifierDesc.IsEnabled,
                Type = notifierDesc.Type.Type,
                Settings = notifierDesc.Settings,
                MessagePlugin = null,
                TransportPlugin = new Plugin
                {
                    ID = notifierDesc.TransportPluginDescription.ID,
                    Settings = notifierDesc.TransportPluginDescription.Settings,
                    Type = notifierDesc.TransportPluginDescription.TypeDescription.Type,
                    AssemblyName = notifierDesc.TransportPluginDescription.TypeDescription.AssemblyName,
                    TypeName = notifierDesc.TransportPluginDescription.TypeDescription.TypeName,
                },
                IsForReserve = notifierDesc.IsForReserve,
                IsReserved = notifierDesc.IsReserved,
                ReserveNotifierID = notifierDesc.ReserveNotifierID
            };
        }
    }
}
