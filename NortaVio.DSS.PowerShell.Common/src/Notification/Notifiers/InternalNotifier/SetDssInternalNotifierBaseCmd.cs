/*
 * Updates an existing internal notifier's settings, reservation flags and plugins, then writes its
 * refreshed state. Settings are always passed to SetNotifierSettings. Each other change is made
 * only when its parameter is given, in a fixed order: reservation, the for-reserve flag, the
 * formatter plugin, then the transport plugin.
 */
using System.Collections;
using System.Management.Automation;

using NortaVio.DSS.Common.Notification.Managers;
using NortaVio.DSS.PowerShell.Common.Objects;

namespace NortaVio.DSS.PowerShell.Notification.Notifiers.InternalNotifier
{
    public class SetDssInternalNotifierBaseCmd : DssInternalNotifierBaseCmd
    {
        [ValidateNotNull]
        [Parameter(Mandatory = false, HelpMessage = "Настройки модуля оповещения")]
        public Hashtable Settings { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Переписать ли настройки плагина")]
        public SwitchParameter Override { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Задать плагин форматирования сообщений")]
        public int? FormatterPluginId { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Задать транспортный плагин")]
        public int? TransportPlugintId { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Включить резервирование для данного модуля оповещения")]
        public bool? IsReserved { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Пометить данный модуль оповещения как резервный")]
        public bool? IsForReserve { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Идентификатор модуля оповещения")]
        public int? ReserveNotifierId { get; set; }


        protected sealed override Notifier ProcessNotifier(int notifierId)
        {
            var notificationInternalManagerFactory = GetManager<NotificationInternalManagerFactory>();
            // When Settings is omitted, an empty Hashtable is sent, so the settings call still
            // runs.
            var settings = Settings ?? new Hashtable();
            // addMode becomes true only when -Override is given with a true value.
            // SetNotifierSettings receives its negation, so the flag passed is true whenever
            // -Override is absent.
            var addMode = false;
            if (Override.IsPresent)
                addMode = Override;
            // Setting both IsReserved and IsForReserve to true only writes a warning and returns
            // the current state; no setting is changed. For example, -IsReserved $true
            // -IsForReserve $false passes this check.
            if (IsReserved.HasValue && IsReserved.Value &&
                IsForReserve.HasValue && IsForReserve.Value)
            {
                WriteWarning("Нельзя для модуля указывать одновременно флаги IsForReserve и IsReserved");
                return GetNotifierDTOById(notifierId);
            }

            notificationInternalManagerFactory.SetNotifierSettings(notifierId,
                                                                new SerializableDictionary(settings),
                                                                !addMode);
            // Either IsReserved or ReserveNotifierId triggers the reservation call; whichever one
            // was not given is passed as null.
            if (IsReserved != null || ReserveNotifierId != null)
            {
                notificationInternalManagerFactory.SetNotifierReservation(notifierId, IsReserved, ReserveNotifierId);
            }

            if (IsForReserve != null)
            {
                notificationInternalManagerFactory.SetNotifierForReservation(notifierId, IsForReserve);
            }
            // Plugin IDs are applied only when supplied; unlike in the add cmdlet, they carry no
            // range validation here.
            if (FormatterPluginId != null)
                notificationInternalManagerFactory.SetNotifierFormatterPlugin(notifierId, FormatterPluginId.Value);
            if (TransportPlugintId != null)
                notificationInternalManagerFactory.SetNotifierTransportPlugin(notifierId, TransportPlugintId.Value);

            return GetNotifierDTOById(notifierId);
        }
    }
}
