/*
 * Registers a new internal notifier through NotificationInternalManagerFactory and writes the
 * resulting Notifier. The destination type, transport plugin ID and formatter plugin ID are
 * required; settings and a type name are optional. RegisterNotifier returns the new ID, which is
 * then looked up in NotifierDescriptions to build the output with both plugins filled in.
 */
using System;
using System.Collections;
using System.Linq;
using System.Management.Automation;

using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Managers;
using NortaVio.DSS.PowerShell.Common;
using NortaVio.DSS.PowerShell.Common.CmdLets;
using NortaVio.DSS.PowerShell.Common.Objects;

namespace NortaVio.DSS.PowerShell.Notification.Notifiers.InternalNotifier
{
    public class AddDssInternalNotifierBaseCmd : PSCmdletBase
    {
        protected override PsConfigurationType ConfigurationType => PsConfigurationType.Notifier;

        /// <summary>
        /// Both plugin IDs must be 1 or greater; 0 and negative values fail at parameter binding.
        /// </summary>
        [ValidateRange(1, int.MaxValue)]
        [Parameter(Mandatory = true, HelpMessage = "Идентификатор транспортного плагина")]
        public int TransportPluginID { get; set; }

        /// <summary>
        /// Only these nine DestinationTypeEnum names are accepted, compared without regard to case,
        /// so any other member of the enum is rejected at binding.
        /// </summary>
        [ValidateSet(new[]
        {
            nameof(DestinationTypeEnum.SMS),
            nameof(DestinationTypeEnum.Email),
            nameof(DestinationTypeEnum.SimAuth),
            nameof(DestinationTypeEnum.Ota),
            nameof(DestinationTypeEnum.APN),
            nameof(DestinationTypeEnum.FCM),
            nameof(DestinationTypeEnum.HMS),
            nameof(DestinationTypeEnum.Push),
            nameof(DestinationTypeEnum.ExternalPush),
        }, IgnoreCase = true)]
        [Parameter(Mandatory = true, HelpMessage = "Тип модуля оповещения")]
        public DestinationTypeEnum NotifierType { get; set; }

        [ValidateRange(1, int.MaxValue)]
        [Parameter(Mandatory = true, HelpMessage = "Идентификатор плагина форматирования")]
        public int FormatterPluginID { get; set; }

        /// <summary>
        /// Ассоциативный массив параметров модуля оповещения.
        /// </summary>
        [ValidateNotNull]
        [Parameter(Mandatory = false, HelpMessage = "Настройки модуля оповещения")]
        public Hashtable Settings { get; set; }

        /// <summary>
        /// Тип модуля оповещения, который требуется зарегистрировать.
        /// </summary>
        [ValidateNotNull]
        [Parameter(Mandatory = false, HelpMessage = "Тип модуля оповещения, который требуется зарегистрировать")]
        public string Type { get; set; }

        /// <summary>
        /// This method is sealed, so derived cmdlets cannot replace the registration flow.
        /// </summary>
        protected sealed override void ProcessRecordOverride()
        {
            // ValidateNotNull only stops an explicit $null. When Settings is omitted it stays
            // null, so an empty Hashtable is substituted and RegisterNotifier always receives a
            // dictionary.
            if (Settings == null)
                Settings = new Hashtable();
            var serializableDictionary = new SerializableDictionary(Settings);
            var notificationInternalManagerFactory = GetManager<NotificationInternalManagerFactory>();

            // -1 is only a placeholder; both branches below overwrite it with the ID returned by
            // RegisterNotifier.
            var notifierId = -1;
            // ValidateNotNull lets an empty string through, so passing -Type '' takes the same
            // overload as omitting Type.
            if (!string.IsNullOrEmpty(Type))
            {
                // This overload with a type name receives Type between the settings dictionary and
                // NotifierType.
                notifierId = notificationInternalManagerFactory.RegisterNotifier(serializableDictionary, Type, NotifierType, TransportPluginID, FormatterPluginID);
            }
            else
            {
                notifierId = notificationInternalManagerFactory.RegisterNotifier(serializableDictionary, NotifierType, TransportPluginID, FormatterPluginID);
            }
            // The new notifier is read back from NotifierDescriptions, so the output reflects what
            // the factory stored rather than the parameters as passed.
            var decription = notificationInternalManagerFactory.NotifierDescriptions.FirstOrDefault(x => x.ID == notifierId);
            // If no description has the returned ID, ArgumentException is thrown and nothing is
            // written.
            if (decription == null)
            {
                throw new ArgumentException($"Не найден модуль оповещения с идентификатором {notifierId}");
            }
            // A single Notifier is written, with the formatter plugin mapped to MessagePlugin and
            // the transport plugin mapped to TransportPlugin.
            WriteObject(new Notifier
            {
                ID = decription.ID,
                Type = decription.Type.Type,
                IsEnabled = decription.IsEnabled,
                Settings = decription.Settings,
                MessagePlugin = new Plugin
                {
                    ID = decription.FormatterPluginDescription.ID,
                    Settings = decription.FormatterPluginDescription.Settings,
                    Type = decription.FormatterPluginDescription.TypeDescription.Type,
                    AssemblyName = (decription.FormatterPluginDescription.TypeDescription).AssemblyName,
                    TypeName = (decription.FormatterPluginDescription.TypeDescription).TypeName,
                },
                TransportPlugin = new Plugin
                {
                    ID = decription.TransportPluginDescription.ID,
                    Settings = decription.TransportPluginDescription.Settings,
                    Type = decription.TransportPluginDescription.TypeDescription.Type,
                    AssemblyName = (decription.TransportPluginDescription.TypeDescription).AssemblyName,
                    TypeName = (decription.TransportPluginDescription.TypeDescription).TypeName,
                },
                IsForReserve = decription.IsForReserve,
                ReserveNotifierID = decription.ReserveNotifierID,
                IsReserved = decription.IsReserved
            });

        }
    }
}
