/*
 * Routes DSS messages to notifier modules grouped by destination type. The constructor takes
 * enabled, non-reserve notifiers from the supplied dictionary, groups them into Notifiers and sets
 * per-channel flags. Notify(message) checks the event type and destinations, removes User and
 * Admin recipients when no SMS, email or push notifier exists, stamps the source instance id, then
 * DispatchMessage sends each address to every grouped notifier of its type. Notify(message,
 * notifierId) sends every address to one notifier found by id in the original or reserve
 * dictionaries. For Push, the address text is JSON whose system id is used to skip, filter or
 * reject sends.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Newtonsoft.Json;

using static NortaVio.DSS.Common.Utils.MsiManager;
using NortaVio.DSS.Common.UserManagementService;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Interfaces;
using NortaVio.DSS.Common.Notification.Managers;
using NortaVio.DSS.Common.Notification.Notify.Messages;
using NortaVio.DSS.Common.Notification.Notify.Notifiers;
using NortaVio.DSS.Common.Notification.Properties;

namespace NortaVio.DSS.Common.Notification.Managers
{
    /// <summary>
    /// Класс, используемый для оповещения внутри ИС DSS.
    /// </summary>
    public class NotificationInternalManager : INotificationInternalManager, IDisposable
    {
        /// <summary>
        /// Флаг получения конфигурации увеломления через СМС.
        /// </summary>
        private readonly bool isSmsNotifierEnabled;

        /// <summary>
        /// Флаг получения конфигурации увелинения через электронную почту.
        /// </summary>
        private readonly bool isEmailNotifierEnabled;

        /// <summary>
        /// Флаг получения конфигурации увелинения для аутентификации SIM-карты абонента.
        /// </summary>
        private readonly bool isSimAuthNotifierEnabled;

        /// <summary>
        /// Флаг получения конфигурации увелинения по протоколу OTA.
        /// </summary>
        private readonly bool isOtaNotifierEnabled;

        /// <summary>
        /// Set by any enabled non-reserve notifier whose type is FCM, APN or Push.
        /// </summary>
        private readonly bool isPushNotifierEnabled;

        /// <summary>
        /// Every value of DestinationTypeEnum, computed once in the constructor.
        /// </summary>
        private readonly IEnumerable<DestinationTypeEnum> destinationList;

        /// <summary>
        /// Unfiltered dictionaries keyed by notifier id, kept so the id-based Notify can reach
        /// disabled and reserve notifiers that are not in Notifiers.
        /// </summary>
        private readonly Dictionary<int, INotifier> notifiersInitial;
        private readonly Dictionary<int, INotifier> notifiersForReserveInitial;

        public NotificationInternalManager(NotificationSettings settings, Dictionary<int, INotifier> notifiers, Dictionary<int, INotifier> notifiersForReserve, string instanceId)
        {
            Settings = settings;
            InstanceUniqId = instanceId;

            // Null is rejected before the loop below reads notifiers.Values.
            notifiersInitial = notifiers ?? throw new ArgumentNullException(nameof(notifiers));
            notifiersForReserveInitial = notifiersForReserve ?? throw new ArgumentNullException(nameof(notifiersForReserve));

            Notifiers = new Dictionary<DestinationTypeEnum, List<INotifier>>();
            foreach (var value in notifiers.Values)
            {
                // Disabled notifiers get no Notifiers entry and set no flag.
                if (!value.Enabled) continue;

                // Reserve notifiers are left out of broadcast dispatch; they remain reachable only
                // through the id-based Notify.
                if (value is INotifierReserved notifierReserved && notifierReserved.IsForReserve)
                {
                    continue;
                }

                // Several notifiers of one type build up in one list, e.g. two SMS modules give
                // Notifiers[SMS] with two entries.
                DestinationTypeEnum type = value.GetDestinationType();
                if (!Notifiers.ContainsKey(type))
                {
                    Notifiers.Add(type, new List<INotifier> { value });
                }
                else
                {
                    Notifiers[type].Add(value);
                }

                // Only enabled notifiers reach this switch, so value.Enabled is true here and each
                // flag becomes true once one matching notifier is seen.
                switch (type)
                {
                    case DestinationTypeEnum.SMS:
                        isSmsNotifierEnabled = value.Enabled;
                        break;
                    case DestinationTypeEnum.Email:
                        isEmailNotifierEnabled = value.Enabled;
                        break;
                    case DestinationTypeEnum.SimAuth:
                        isSimAuthNotifierEnabled = value.Enabled;
                        break;
                    case DestinationTypeEnum.Ota:
                        isOtaNotifierEnabled = value.Enabled;
                        break;
                    // FCM and APN notifiers set the push flag, but they stay grouped under their
                    // own keys in Notifiers.
                    case DestinationTypeEnum.FCM:
                    case DestinationTypeEnum.APN:
                    case DestinationTypeEnum.Push:
                        isPushNotifierEnabled = value.Enabled;
                        break;
                }
            }
            destinationList = Enum.GetValues(typeof(DestinationTypeEnum)).Cast<DestinationTypeEnum>();
        }

        /// <summary>
        /// Уникальный идентификатор экземпляра.
        /// </summary>
        public string InstanceUniqId { get; internal set; }

        /// <summary>
        /// Holds a key only when at least one enabled, non-reserve notifier of that type exists, so
        /// ContainsKey tells whether broadcast sending is possible.
        /// </summary>
        public Dictionary<DestinationTypeEnum, List<INotifier>> Notifiers { get; }

        /// <summary>
        /// Конфигурация оповещений.
        /// </summary>
        public NotificationSettings Settings { get; }

        /// <summary>
        /// Отвечает за запись истории работы в журнал выполнения процедур СОПТО.
        /// </summary>
        public INotificationTraceLog TraceLog { get; set; }

        /// <summary>
        /// Отвечает за запись событий работы в журнал компонента.
        /// </summary>
        public INotificationEventLog EventLog { get; set; }

        /// <summary>
        /// SimAuth and Ota are not counted: a setup with only those notifiers is treated as
        /// disabled, and the broadcast Notify then removes User and Admin recipients.
        /// </summary>
        private bool IsNotificationSystemEnabled => isSmsNotifierEnabled || isEmailNotifierEnabled || isPushNotifierEnabled;

        public bool IsPushNotifierEnabled
        {
            get => isPushNotifierEnabled;
            // The setter is empty; the value comes only from the field set in the constructor.
            private set { }
        }

        public bool IsEmailNotifierEnabled
        {
            get => isEmailNotifierEnabled;
            private set { }
        }

        public bool IsSmsNotifierEnabled
        {
            get => isSmsNotifierEnabled;
            private set { }
        }

        public bool IsDestinationAvailable(DestinationTypeEnum destination)
        {
            return Notifiers.ContainsKey(destination);
        }

        /// <summary>
        /// Ставит сообщение в очередь на отсылку
        /// </summary>
        public bool Notify(DSSMessage message)
        {
            // EventLog must be set before this call, because a missing event description is logged
            // through it before the exception is thrown.
            if(Settings.EventTypes[message.Type] == null)
            {
                var error = new InvalidOperationException($"Отсутствует описание события типа {message.Type}");
                EventLog.HandleError(NotificationActionsEnum.Notify, string.Empty, error);
                throw error;
            }
            // A message with no destinations is rejected before any sending.
            if (message.Destinations == null || message.Destinations.Count == 0)
            {
                throw new DSSNotificationException(Resources.ErrMsgProcessNotifyMessageFailedDestinationsIsNull);
            }

            // При выключенной системе оповещения пользователи и администраторы не получают сообщения.
            if (!IsNotificationSystemEnabled)
            {
                // Recipients are removed from the message's own address collections, so the
                // caller's message is changed.
                foreach (AddressCollection addresses in message.Destinations.Values)
                {
                    addresses.Remove(RecipientTypeEnum.User);
                    addresses.Remove(RecipientTypeEnum.Admin);
                }
            }

            // Идентификатор экземпляра компонента, инициировавшего оповещение.
            message.Set("SourceDetails", InstanceUniqId);
            // Returns true after dispatch; destinations with no notifier are skipped silently in
            // DispatchMessage.
            DispatchMessage(message);
            return true;
        }

        /// <summary>
        /// Ставит сообщение в очередь на отсылку
        /// </summary>
        public bool Notify(DSSMessage message, int notifierId)
        {
            if (Settings.EventTypes[message.Type] == null)
            {
                var error = new InvalidOperationException($"Отсутствует описание события типа {message.Type}");
                EventLog.HandleError(NotificationActionsEnum.Notify, string.Empty, error);
                throw error;
            }
            if (message.Destinations == null || message.Destinations.Count == 0)
            {
                throw new DSSNotificationException(Resources.ErrMsgProcessNotifyMessageFailedDestinationsIsNull);
            }

            // Unlike the broadcast overload, User and Admin recipients are kept even when the
            // notification system is off.
            message.Set("SourceDetails", InstanceUniqId);

            foreach (var destination in message.Destinations)
            {
                // The type must also have an enabled non-reserve notifier in Notifiers, so a
                // reserve notifier cannot be targeted when it is the only module of its type.
                if (!ValidateDestination(destination.Key))
                {
                    throw new DSSNotificationException("Отсутствует модуль оповещения для отправки сообщений типа " +
                                                       $"{destination.Key}.");
                }

                foreach (Address address in destination.Value)
                {
                    // The primary dictionary is checked first, then the reserve one; Enabled is
                    // not checked, so a disabled notifier found by id is still used.
                    if (!notifiersInitial.TryGetValue(notifierId, out INotifier notifier)
                        && !notifiersForReserveInitial.TryGetValue(notifierId, out notifier))
                    {
                        throw new DSSNotificationException("Не найден модуль оповещения с идентификатором " +
                                                           $"{notifierId}. Проверьте что модуль оповещения " +
                                                           "зарегистрирован и включен.");
                    }
                    // A notifier of the wrong type stops the whole call, and addresses already
                    // sent in earlier iterations stay sent.
                    if (notifier.GetDestinationType() != destination.Key)
                    {
                        throw new DSSNotificationException($"Тип модуля оповещения [{notifier.GetDestinationType()}] " +
                                                           $"с идентификатором " + $"{notifierId} не соответствует " +
                                                           $"типу сообщения [{destination.Key}].");
                    }


                    // Only the Push type is checked here, not FCM or APN.
                    if(notifier.GetDestinationType() == DestinationTypeEnum.Push)
                    {
                        // For push addresses SendTo holds JSON of PushAddressInfo.
                        var pushaddressInfo = JsonConvert.DeserializeObject<PushAddressInfo>(address.SendTo);
                        // An address is skipped when the message has a non-empty MyDssSystemID
                        // that differs from the address's system id, e.g. parameter "A" and
                        // address "B".
                        if (message.Parameters != null && message.Parameters.TryGetValue("MyDssSystemID", out object myDssId) && !string.IsNullOrEmpty((string)myDssId) && (string)myDssId != pushaddressInfo.SystemId)
                        {
                            continue;
                        }

                        // A notifier bound to a different system than the address is an error
                        // here, while DispatchMessage only filters such notifiers out.
                        if(!string.IsNullOrEmpty(pushaddressInfo.SystemId) && notifier is IPushNotifier pushNotifier && pushNotifier.MyDssSystemId != pushaddressInfo.SystemId)
                        {
                            throw new DSSNotificationException("Идентификатом системы myDSS [" +
                                                       $"{((IPushNotifier)notifier).MyDssSystemId ?? "не задан"}] модуля оповещения " +
                                                       "с идентификатором " + $"{notifierId} не " +
                                                       $"соответствует запрошенному идентификатору " +
                                                       $"[{pushaddressInfo.SystemId}].");
                        }
                    }
                    // Each address gets its own targeted message built from the shared message.
                    var targeted = new DSSTargetedMessage(address, message);
                    notifier.Notify(targeted, false);
                }
            }
            return true;
        }

        /// <summary>
        /// Выбрасывает соообщение по назначению
        /// </summary>
        private void DispatchMessage(DSSMessage message)
        {
            // Destination types with no grouped notifier are ignored here rather than rejected.
            foreach (var destination in message.Destinations)
            {
                if (ValidateDestination(destination.Key))
                {
                    foreach (Address address in destination.Value)
                    {
                        // The indexer finds the key because ValidateDestination has just checked
                        // it.
                        var notifierList = Notifiers[destination.Key];
                        if (destination.Key == DestinationTypeEnum.Push)
                        {
                            var pushaddressInfo = JsonConvert.DeserializeObject<PushAddressInfo>(address.SendTo);
                            if (message.Parameters != null && message.Parameters.TryGetValue("MyDssSystemID", out object myDssId) && !string.IsNullOrEmpty((string)myDssId) && (string)myDssId != pushaddressInfo.SystemId)
                            {
                                continue;
                            }
                            if (!string.IsNullOrEmpty(pushaddressInfo.SystemId))
                            {
                                // Only IPushNotifier instances whose MyDssSystemId equals the
                                // address's id stay; other notifiers give null and drop out, so
                                // with no match the address is sent nowhere.
                                notifierList = notifierList.Where(n => (n as IPushNotifier)?.MyDssSystemId == pushaddressInfo.SystemId).ToList();
                            }
                        }


                        // Every notifier of the type receives the address, so two SMS notifiers
                        // send the same address twice.
                        foreach (INotifier notifier in notifierList)
                        {
                            var targeted = new DSSTargetedMessage(address, message);
                            notifier.Notify(targeted, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Проверяет, имеется ли какое-либо доступное Notifier-приложение
        /// для данного типа сообщения.
        /// </summary>
        /// <param name="destination"></param>
        private bool ValidateDestination(DestinationTypeEnum destination)
        {
            // Same check as IsDestinationAvailable: true only for types with an enabled,
            // non-reserve notifier.
            return Notifiers.ContainsKey(destination);
        }

        /// <summary>
        /// Releases nothing; the notifiers passed in are not disposed by this method.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
