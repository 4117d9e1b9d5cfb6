/*
 * Sends a test notification through one enabled internal notifier. A DSSMessage of type
 * TestNotifyMessage is addressed to a phone, email or push destination according to AddressType.
 * It is passed to the manager's Notify together with the notifier ID, and the cmdlet then pauses
 * before writing the notifier's state.
 */
using System.Linq;
using System.Management.Automation;
using System.Threading.Tasks;

using NortaVio.DSS.Common.Notification;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Managers;
using NortaVio.DSS.Common.Notification.Notify.Messages;
using NortaVio.DSS.Common.UserManagementService;
using NortaVio.DSS.PowerShell.Common.Objects;

using Newtonsoft.Json;

namespace NortaVio.DSS.PowerShell.Notification.Notifiers.InternalNotifier
{
    public class TestDssInternalNotifierBaseCmd : DssInternalNotifierBaseCmd
    {
        [Parameter(Mandatory = true, HelpMessage = "Адрес получателя")]
        [ValidateNotNullOrEmpty()]
        public string Address { get; set; }

        /// <summary>
        /// ValidateSet matches case-insensitively by default, but the switch below compares names
        /// exactly. A value such as email therefore passes binding and then reaches the default
        /// branch, which throws.
        /// </summary>
        [Parameter(Mandatory = true, HelpMessage = "Тип адреса получателя")]
        [ValidateSet(nameof(NotifyInfoType.Phone), nameof(NotifyInfoType.Email), nameof(NotifyInfoType.MyDssPushAddress))]
        public string AddressType { get; set; }
        
        /// <summary>
        /// Required only when AddressType is MyDssPushAddress; leaving it out in that case throws
        /// PSArgumentNullException.
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Тип Push-сообщения")]
        public PushTypeEnum? PushType { get; set; }
        
        [Parameter(Mandatory = false, HelpMessage = "Идентификатор экземпляра myDss")]
        public string MyDssSystemId { get; set; }

        protected sealed override Notifier ProcessNotifier(int notifierId)
        {
            var notificationInternalManagerFactory = GetManager<NotificationInternalManagerFactory>();
            // The manager's list is read again here, and a missing ID raises PSArgumentException
            // instead of the base class's ArgumentException.
            var desc = notificationInternalManagerFactory.NotifierDescriptions.FirstOrDefault(x => x.ID == notifierId);
            if (desc == null)
            {
                throw new PSArgumentException($"Модуль оповещения с идентификатором {notifierId} не найден.");
            }

            // A disabled notifier is rejected before any message is built.
            if (!desc.IsEnabled)
            {
                throw new PSArgumentException($"Модуль оповещения с идентификатором {notifierId} найден, но отключен. " +
                                              $"Для тестирования модуля требуется его включить.");    
            }

            var message = new DSSMessage(EventTypeEnum.TestNotifyMessage);
            // The AddressType name itself becomes the parameter key, so AddressType Phone adds an
            // entry Phone mapped to the Address string.
            message.Parameters.Add(AddressType, Address);
            switch (AddressType)
            {
                case nameof(NotifyInfoType.Phone):
                    message.Destinations = DestinationDictionary.FromPhone(Address);
                    break;
                case nameof(NotifyInfoType.Email):
                    message.Destinations = DestinationDictionary.FromEmail(Address);
                    break;
                case nameof(NotifyInfoType.MyDssPushAddress):
                    if (PushType == null)
                        throw new PSArgumentNullException(nameof(PushType));
                    // PushType is mapped to an integer for PushAddressInfo, for example Grpc gives
                    // 2; any other enum member throws PSArgumentOutOfRangeException.
                    var userPushType = PushType switch
                    {
                        PushTypeEnum.Http => 1,
                        PushTypeEnum.Grpc => 2,
                        PushTypeEnum.ExternalPush => 3,
                        _ => throw new PSArgumentOutOfRangeException(nameof(PushType)),
                    };
                    // The recipient is serialized to JSON with Json.NET; MyDssSystemId is optional
                    // and is passed as given, possibly null.
                    var recipientJson =
                        JsonConvert.SerializeObject(new PushAddressInfo(Address, userPushType, MyDssSystemId));
                    message.Destinations = DestinationDictionary.FromPush(recipientJson);
                    break;
                default:
                    throw new PSArgumentException($"Адрес типа {AddressType} не поддерживается");
            }
            
            // Notify receives both the message and the notifier ID, so the test is sent through
            // this notifier.
            notificationInternalManagerFactory.GetManager().Notify(message, notifierId);

            // Выжидаем 2 секунды, т.к. Notify отправляет сообщения в асинхронном режиме. 
            // Пользователь должен понимать, что его сообщение отправлено.
            Task.Delay(2000).Wait();
            
            // The returned Notifier is built after the wait, from the factory's current
            // description.
            return GetNotifierDTOById(notifierId);
        }


    }
}
