using NortaVio.DSS.Common.Notification.Audit;
using NortaVio.DSS.Common.Notification.Data;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Interfaces;
using NortaVio.DSS.Common.Notification.Notify.Messages;
using NortaVio.DSS.Common.Notification.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NortaVio.DSS.Common.Notification.Managers
{
    /// <summary>
    /// Предоставляет методы для управления отправкой уведомлений
    /// </summary>
    public class NotificationManager : INotificationManager, IDisposable
    {
        private readonly bool isSmsNotifierEnabled;
        private readonly bool isEmailNotifierEnabled;
        private readonly bool isAuditNotifierEnabled;
        private readonly bool isSimAuthNotifierEnabled;
        private readonly bool isOtaNotifierEnabled;
        private readonly bool isPushNotifierEnabled;
        private readonly IEnumerable<DestinationTypeEnum> destinationList;

        /// <summary>
        /// Конструктор для класса обработки уведомлений
        /// </summary>
        /// <param name="settings"> Настройки уведомлений </param>
        /// <param name="notifiers"> Список notifier'ов </param>
        /// <param name="eventSource"> Источник событий (уникальный для приложения) </param>
        /// <param name="instanceId"> Идентификатор экземпляра продукта, в котором запущен NotificationManager </param>
        public NotificationManager(NotificationSettings settings, IList<INotifier> notifiers, EventSourceEnum eventSource, string instanceId)
        {
            Settings = settings;
            // The caller's settings object is changed in place, and fixed addresses are added to
            // it below.
            if (Settings.FixDestinationList == null)
            {
                Settings.FixDestinationList = new DestinationDictionary();
            }

            InstanceUniqId = instanceId;

            Notifiers = new Dictionary<DestinationTypeEnum, List<INotifier>>();
            foreach (INotifier notifier in notifiers)
            {
                DestinationTypeEnum type = notifier.GetDestinationType();

                //Начало регистрации notifier'ов для каждого типа получателей
                if (!Notifiers.ContainsKey(type))
                {
                    if(notifier.Enabled)
                        Notifiers.Add(type, new List<INotifier>() { notifier });
                }
                else if (notifier.Enabled)
                {
                    // Only enabled notifiers are registered: the first enabled notifier of a type
                    // creates its entry, and later enabled ones of that type are added to it.
                    Notifiers[type].Add(notifier);
                }
                //Конец регистрации notifier'ов для каждого типа получателей

                switch(type)
                {
                    case DestinationTypeEnum.SMS:
                        // The flag is set by the last notifier of this type in the list.
                        isSmsNotifierEnabled = notifier.Enabled;
                        if(notifier.FixedDestiantions != null)
                        {
                            AddressCollection smsAddresses = new AddressCollection(DestinationTypeEnum.SMS);
                            // Every fixed address becomes an Admin recipient, so the user
                            // filtering in Notify does not remove it.
                            smsAddresses.AddRange(notifier.FixedDestiantions
                                                          .Select(fixedAddr => new Address() { RecipientType = RecipientTypeEnum.Admin, SendTo = fixedAddr }));
                            
                            //Если присутствуют фиксированные адреса, можно пополнить фиксированный список назначений
                            if (Settings.FixDestinationList.ContainsKey(DestinationTypeEnum.SMS))
                            {
                                // Fixed addresses from more than one SMS notifier are merged into
                                // the same entry.
                                Settings.FixDestinationList[DestinationTypeEnum.SMS].Add(smsAddresses);
                            }
                            else
                            {
                                Settings.FixDestinationList.Add(DestinationTypeEnum.SMS, smsAddresses);
                            }
                        }
                        break;
                    case DestinationTypeEnum.Email:
                        isEmailNotifierEnabled = notifier.Enabled;
                        if(notifier.FixedDestiantions != null)
                        {
                            AddressCollection emailAddresses = new AddressCollection(DestinationTypeEnum.Email);
                            emailAddresses.AddRange(notifier.FixedDestiantions
                                                          .Select(fixedAddr => new Address() { RecipientType = RecipientTypeEnum.Admin, SendTo = fixedAddr }));

                            //Если присутствуют фиксированные адреса, можно пополнить фиксированный список назначений
                            if (Settings.FixDestinationList.ContainsKey(DestinationTypeEnum.Email))
                            {
                                // Fixed addresses from more than one Email notifier are merged
                                // into the same entry.
                                Settings.FixDestinationList[DestinationTypeEnum.Email].Add(emailAddresses);
                            }
                            else
                            {
                                Settings.FixDestinationList.Add(DestinationTypeEnum.Email, emailAddresses);
                            }
                        }
                        break;
                    case DestinationTypeEnum.Audit:
                        isAuditNotifierEnabled = notifier.Enabled;
                        break;
                    case DestinationTypeEnum.SimAuth:
                        isSimAuthNotifierEnabled = notifier.Enabled;
                        break;
                    case DestinationTypeEnum.Ota:
                        isOtaNotifierEnabled = notifier.Enabled;
                        break;
                    case DestinationTypeEnum.APN:
                        isPushNotifierEnabled |= notifier.Enabled;
                        break;
                    // APN and FCM share one push flag, which is set when any of them is enabled.
                    case DestinationTypeEnum.FCM:
                        isPushNotifierEnabled |= notifier.Enabled;
                        break;
                }
            }
            
            // This holds every destination type; Notify uses it to strip the types an event does
            // not allow.
            destinationList = Enum.GetValues(typeof(DestinationTypeEnum)).Cast<DestinationTypeEnum>();

            EventSource = eventSource;
        }

        /// <summary>
        /// Идентификатор источника события
        /// </summary>
        public EventSourceEnum EventSource { get; internal set; }

        /// <summary>
        /// Уникальный идентификатор экземпляра приложения.
        /// <example>
        /// Для многоэкземплярного приложения может храниться в следующем формате SiteId\ApplicationName
        /// </example>
        /// </summary>
        public string InstanceUniqId { get; internal set; }

        /// <summary>
        /// Список уведомлений, в котором ключом является тип уведомления (email, sms, web, apns, fcm), а значением - список уведомлений, которые необходимо отправить переданным типом
        /// </summary>
        public Dictionary<DestinationTypeEnum, List<INotifier>> Notifiers { get; }

        /// <summary>
        /// Настройки уведомлений
        /// </summary>
        public NotificationSettings Settings { get; }

        /// <summary>
        /// Предоставляет методы регистрации ошибок и предупреждений приложения для последующей обработки
        /// </summary>
        public INotificationTraceLog TraceLog { get; set; }

        /// <summary>
        /// Предоставляет методы регистрации ошибок и событий для последующей обработки
        /// </summary>
        public INotificationEventLog EventLog { get; set; }

        /// <summary>
        /// Возвращает true, если включены уведомления для отправки пользователям
        /// </summary>
        private bool IsUserNotificationEnabled => isSmsNotifierEnabled | isEmailNotifierEnabled | isPushNotifierEnabled;

        /// <summary>
        /// Отправляет уведомления; возвращает true, когда сообщение передано модулям оповещения
        /// </summary>
        public bool Notify(DSSMessage message, bool isCritical)
        {
            Notify(message);
            return true;
        }

        /// <summary>
        /// Отправляет уведомления
        /// </summary>
        /// <param name="message"> Сообщение для отправки </param>
        public void Notify(DSSMessage message)
        {
            EventDescription notifyEvent = Settings.EventTypes[message.Type];

            //Если для передаваемого типа события настройки не определены - генерируем ошибку по умолчанию
            if (notifyEvent == null)
            {
                InvalidOperationException invalidOpEx = new InvalidOperationException(string.Format("Отсутствует описание события типа {0}", message.Type));
                EventLog.HandleError(NotificationActionsEnum.Notify, string.Empty, invalidOpEx);
                throw invalidOpEx;
            }

            if (message.Destinations == null)
            {
                throw new DSSNotificationException(Resources.ErrMsgProcessNotifyMessageFailedDestinationsIsNull);
            }

            // Для события отключены уведомления для пользователей или уведомления пользователям отключены в конфигурации
            if (!IsUserNotificationEnabled || !notifyEvent.NotificationEnabled)
            {
                // Only User recipients are removed, and from every destination type. Admin
                // recipients stay.
                foreach (AddressCollection destList in message.Destinations.Values)
                {
                    destList.Remove(RecipientTypeEnum.User);
                }
            }

            // Администраторы получают все оповещения
            if (notifyEvent.AdminNotifyEnabled && IsUserNotificationEnabled)
            {
                // Administrators are added only when at least one user channel (SMS, Email, push)
                // is enabled, and this happens before the AllowedDestinations filter.
                message.Destinations.AddFixedDestinations(Settings.FixDestinationList);
            }

            //В сообщение добавляются только разрешённые типы получателей для события
            foreach (DestinationTypeEnum dest in destinationList.Where(dest => !notifyEvent.AllowedDestinations.HasFlag(dest)))
                message.Destinations.Remove(dest);

            //Если для текущего события включен аудит, добавляем получателя для сохранения в БД аудита
            if (isAuditNotifierEnabled && notifyEvent.AuditEnabled)
            {
                // The audit recipient is added after filtering, so auditing does not depend on the
                // event allowing the Audit type.
                message.Destinations.AddAuditDestination();
                message.Set("EventSource", EventSource);
                message.Set("SourceDetails", InstanceUniqId);
                message.Set("EventLevel", notifyEvent.EventLevel);
            } 
            if(isSimAuthNotifierEnabled && notifyEvent.AllowedDestinations.HasFlag(DestinationTypeEnum.SimAuth) == true)
            {
                message.Destinations.AddSimAuthDestination();
                // SourceDetails is set to the same value in each branch, so it is present whenever
                // any of these recipients is added.
                message.Set("SourceDetails", InstanceUniqId);
            }            
            if(isOtaNotifierEnabled && notifyEvent.AllowedDestinations.HasFlag(DestinationTypeEnum.Ota) == true)
            {
                message.Destinations.AddOtaDestination();
                message.Set("SourceDetails", InstanceUniqId);
            }

            // Помещаем сообщения в коллекции уведомлений для отправки соответствующего типа
            DispatchMessage(message, notifyEvent.IsCritical);
        }

        /// <summary>
        /// Раскладывает и "рассылает" сообщение для каждого получателя и каждого сервиса уведомлений
        /// </summary>
        /// <param name="message"> Сообщение для уведомления </param>
        /// <param name="isCritical"> Если true - сообщение подлежит незамедлительной отправке </param>
        private void DispatchMessage(DSSMessage message, bool isCritical)
        {
            AddressCollection destinationAddrs;
            // По возможности сначала отправляем сообщения аудита
            if (message.Destinations.TryGetValue(DestinationTypeEnum.Audit, out destinationAddrs))
            {
                // Audit is sent first, and removed even when no audit notifier is registered, so
                // the general loop below never handles it.
                if (ValidateDestination(DestinationTypeEnum.Audit))
                {
                    foreach (var addr in destinationAddrs)
                    {

                        foreach (INotifier notifier in Notifiers[DestinationTypeEnum.Audit])
                        {
                            var targetedMsg = new DSSTargetedMessage(addr, message) { TTL = notifier.TTL };
                            notifier.Notify(targetedMsg, isCritical);
                        }
                    }
                }

                // Удаляем из DSSMessage в пользу более конкретных сообщений
                message.Destinations.Remove(DestinationTypeEnum.Audit);
            }

            foreach (var destination in message.Destinations)
            {
                // Destination types with no registered notifier are skipped without any error.
                if (ValidateDestination(destination.Key))
                {
                    foreach (var addr in destination.Value)
                    {

                        foreach (INotifier notifier in Notifiers[destination.Key])
                        {
                            // One targeted message is built per address per notifier, and each
                            // message carries its own notifier's TTL.
                            var targetedMsg = new DSSTargetedMessage(addr, message) { TTL = notifier.TTL };
                            notifier.Notify(targetedMsg, isCritical);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Проверяет существование прдписчиков на уведомления переданного типа
        /// </summary>
        /// <param name="destination"> Тип уведомлений для проверки (email, sms, web и др.) </param>
        private bool ValidateDestination(DestinationTypeEnum destination)
        {
            return Notifiers.ContainsKey(destination);
        }

        public void Dispose()
        {
        }
    }
}
