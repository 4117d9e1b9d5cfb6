using NortaVio.DSS.Common.Notification.Enums;
using System;
using System.Collections.Generic;

namespace NortaVio.DSS.Common.Notification.Notify.Messages
{
    /// <summary>
    /// Message class -> Authentication Result Callback
    /// </summary>
    public class AuthenticationResultCallback : DSSMessage
    {
        /// <summary>
        /// Создает сообщение с информацией о результате аутентификации пользователя
        /// </summary>
        /// <param name="resultInfo">json объект с информацией о результате аутентификации</param>
        /// <param name="userId">идентификатор пользователя</param>
        public AuthenticationResultCallback(string resultInfo, string userId)
            : base(EventTypeEnum.AuthenticationResultCallback)
        {
            ((IDictionary<string, object>)Parameters).Add("AuthnResultClbkBody", resultInfo);
            // Login and Realm are set to empty strings. The recipient is identified only by the
            // user id.
            Set("UserID", userId);
            Set("Login", string.Empty);
            Set("Realm", string.Empty);
        }

        /// <summary>
        /// Устанавливает URL приложения, на который будет направлен обратный вызов. 
        /// </summary>
        /// <param name="destinationUrl">URL получателя оповещения</param>
        public void SetDestinationUrl(string destinationUrl)
        {
            // Relative or malformed URLs are rejected before any destination is replaced. A failed
            // call therefore leaves the previous Destinations unchanged.
            if (destinationUrl == null) throw new ArgumentNullException(nameof(destinationUrl));

            if (!Uri.TryCreate(destinationUrl, UriKind.Absolute, out Uri callbackUri))
            {
                throw new InvalidOperationException(string.Format("Invalid callback URI {0}.", destinationUrl));
            }

            // This replaces any destinations set earlier. The message then has exactly one service
            // address, built from the normalized AbsoluteUri.
            Destinations = new DestinationDictionary
            {
                {
                    DestinationTypeEnum.AuthenticationResultCallback,
                    new AddressCollection(DestinationTypeEnum.AuthenticationResultCallback)
                    {
                        new Address()
                        {
                            RecipientType = RecipientTypeEnum.Service,
                            SendTo = callbackUri.AbsoluteUri
                        }
                    }
                }
            };
            // The same destination dictionary is also stored as a parameter, so the callback
            // target travels with the message parameters.
            Set("ExplicitDestinations", Destinations);
        }
    }
}
