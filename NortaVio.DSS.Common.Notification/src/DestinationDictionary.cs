/*
 * Maps each destination type to its address collection and builds such maps from a user's claims,
 * a phone, an email, a push recipient description or a mobile device id. The factory methods
 * return an empty dictionary on null or empty input; the one exception is an unsupported device
 * type. AddFixedDestinations merges another dictionary in through AddressCollection.Add, so the
 * destination types must agree. The Audit, SimAuth and Ota methods insert one service address with
 * an empty target, but only when that key is absent.
 */
using System;
using System.Collections.Generic;
using System.Security.Claims;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Utils;

namespace NortaVio.DSS.Common.Notification {
    public class DestinationDictionary : Dictionary<DestinationTypeEnum, AddressCollection> {

        public DestinationDictionary() {
        }

        /// <summary>
        /// Создание словаря адресов, получаемых из идентификаиционных данных пользователя
        /// </summary>
        /// <param name="user">Идентификационные данные пользователя</param>
        /// <returns>Словарь адресов, получаемых из идентификаиционных данных пользователя</returns>
        public static DestinationDictionary FromIdentity(ClaimsIdentity user) {
            DestinationDictionary destinations = new DestinationDictionary();
            // A null identity yields an empty dictionary rather than an exception.
            if (user == null)
                return destinations;

            // Создание адресов SMS

            // delegated
            AddressCollection addresses = GetAddressCollectionByClaimType(user, DestinationTypeEnum.SMS, "http://dss.nortavio.ru/identity/claims/delegatedphone");
            // Delegated phone claims take precedence. Notification phone claims are read only when
            // the delegated lookup gives no addresses, so the two are never combined. Example: one
            // delegated phone and two notification phones give an SMS entry with just the
            // delegated phone.
            if (!CommonUtil.IsNullOrEmpty(addresses))
            {
                destinations.Add(DestinationTypeEnum.SMS, addresses);
            }
            else
            {
                // notification
                addresses = GetAddressCollectionByClaimType(user, DestinationTypeEnum.SMS, "http://dss.nortavio.ru/identity/claims/notificationphone");
                if (!CommonUtil.IsNullOrEmpty(addresses))
                {
                    destinations.Add(DestinationTypeEnum.SMS, addresses);
                }
            }

            // Создание адресов Email
            addresses = GetAddressCollectionByClaimType(user, DestinationTypeEnum.Email, "http://dss.nortavio.ru/identity/claims/delegatedemail");
            // Email follows the same rule: delegated email claims win, and notification email
            // claims are the fallback.
            if (!CommonUtil.IsNullOrEmpty(addresses))
            {
                destinations.Add(DestinationTypeEnum.Email, addresses);
            }
            else
            {
                // notification
                addresses = GetAddressCollectionByClaimType(user, DestinationTypeEnum.Email, "http://dss.nortavio.ru/identity/claims/notificationemail");
                if (!CommonUtil.IsNullOrEmpty(addresses))
                {
                    destinations.Add(DestinationTypeEnum.Email, addresses);
                }
            }

            // The result has at most the SMS and Email keys; either one is absent when no matching
            // claim exists.
            return destinations;
        }

        /// <summary>
        /// Создание словаря SMS-адресов, получаемых из номера телефона
        /// </summary>
        /// <param name="phone">Номер телефона</param>
        /// <returns>Словарь SMS-адресов, получаемых из номера телефона</returns>
        public static DestinationDictionary FromPhone(string phone) {
            var destinationDictionary = new DestinationDictionary();
            // The phone value is not validated. Any non-empty string becomes a single User address
            // under SMS.
            if (!string.IsNullOrEmpty(phone))
            {
                AddressCollection addressCollection = new AddressCollection(DestinationTypeEnum.SMS) 
                { 
                    new Address { RecipientType = RecipientTypeEnum.User, SendTo = phone }
                };
                destinationDictionary.Add(DestinationTypeEnum.SMS, addressCollection);
            }
            return destinationDictionary;
        }

        /// <summary>
        /// Создание словаря Email-адресов, получаемых из адреса электронной почты
        /// </summary>
        /// <param name="email">Адрес электронной почты</param>
        /// <returns>Словарь Email-адресов, получаемых из адреса электронной почты</returns>
        public static DestinationDictionary FromEmail(string email) {
            var destinationDictionary = new DestinationDictionary();
            // Any non-empty string becomes the single Email address; null or empty gives an empty
            // dictionary.
            if (!string.IsNullOrEmpty(email))
            {
                AddressCollection addressCollection = new AddressCollection(DestinationTypeEnum.Email)
                {
                    new Address { RecipientType = RecipientTypeEnum.User, SendTo = email }
                };
                destinationDictionary.Add(DestinationTypeEnum.Email, addressCollection);
            }
            return destinationDictionary;
        }

        /// <summary>
        /// Создание словаря Push-адресов, получаемых из описания получателя (PushAddressInfo в JSON)
        /// </summary>
        public static DestinationDictionary FromPush(string recipientJson) {
            var destinationDictionary = new DestinationDictionary();
            if (!string.IsNullOrEmpty(recipientJson))
            {
                // The JSON text is stored verbatim as SendTo; it is not parsed here.
                AddressCollection addressCollection = new AddressCollection(DestinationTypeEnum.Push)
                {
                    new Address { RecipientType = RecipientTypeEnum.User, SendTo = recipientJson }
                };
                destinationDictionary.Add(DestinationTypeEnum.Push, addressCollection);
            }
            return destinationDictionary;
        }

        /// <summary>
        /// Создание словаря адресов для мобильных устройств
        /// </summary>
        /// <param name="deviceType">Тип мобильного устройства (1 - Android, 2 - iOS)</param>
        /// <param name="deviceId">Идентификатор мобильного устройства</param>
        public static DestinationDictionary FromDeviceId(int deviceType, string deviceId) {

            var destinationDictionary = new DestinationDictionary();

            // The device type is checked only inside this branch. With an empty deviceId, even an
            // unsupported type returns an empty dictionary without error.
            if (!string.IsNullOrEmpty(deviceId))
            {
                DestinationTypeEnum notifierType = DestinationTypeEnum.NONE;
                // 1 maps to FCM and 2 to APN; any other value, such as 3, throws
                // ArgumentException.
                switch (deviceType)
                {
                    case 1:
                        notifierType = DestinationTypeEnum.FCM;
                        break;
                    case 2:
                        notifierType = DestinationTypeEnum.APN;
                        break;
                    default:
                        throw new ArgumentException(string.Format("Тип мобильного устройства {0} не поддерживается", deviceType));
                }

                AddressCollection addressCollection = new AddressCollection(notifierType)
                {
                    new Address { RecipientType = RecipientTypeEnum.User, SendTo = deviceId }
                };
                destinationDictionary.Add(notifierType, addressCollection);
            }
            return destinationDictionary;
        }

        public void AddFixedDestinations(DestinationDictionary fixedDictionary) {
            // A null or empty source leaves this dictionary unchanged.
            if (fixedDictionary == null || fixedDictionary.Count == 0)
                return;

            foreach (KeyValuePair<DestinationTypeEnum, AddressCollection> fpair in fixedDictionary) {
                if (this.ContainsKey(fpair.Key)) {
                    // An existing key gets the fixed addresses appended. This throws
                    // DSSNotificationException if the two collections under that key carry
                    // different destination types.
                    this[fpair.Key].Add(fpair.Value);
                } else {
                    // A new key stores the same collection instance as the source. Later additions
                    // through this dictionary therefore also change the source's collection.
                    this.Add(fpair.Key, fpair.Value);
                }
            }
        }

        public void AddAuditDestination() {
            // An existing Audit entry is left untouched, so repeated calls add nothing.
            if (!this.ContainsKey(DestinationTypeEnum.Audit)) {
                AddressCollection dest = new AddressCollection(DestinationTypeEnum.Audit);
                // The service address has an empty target.
                dest.Add(new Address { RecipientType = RecipientTypeEnum.Service, SendTo = string.Empty });
                this.Add(DestinationTypeEnum.Audit, dest);
            }
        }

        public void AddSimAuthDestination() {
            // Same pattern for SimAuth: the entry is added once with one Service address and an
            // empty target.
            if (!this.ContainsKey(DestinationTypeEnum.SimAuth)) {
                AddressCollection dest = new AddressCollection(DestinationTypeEnum.SimAuth);
                dest.Add(new Address { RecipientType = RecipientTypeEnum.Service, SendTo = string.Empty });
                this.Add(DestinationTypeEnum.SimAuth, dest);
            }
        }

        public void AddOtaDestination() {
            // Same pattern for Ota: the entry is added only if absent.
            if (!this.ContainsKey(DestinationTypeEnum.Ota)) {
                AddressCollection dest = new AddressCollection(DestinationTypeEnum.Ota);
                dest.Add(new Address { RecipientType = RecipientTypeEnum.Service, SendTo = string.Empty });
                this.Add(DestinationTypeEnum.Ota, dest);
            }
        }

        /// <summary>
        /// Получение адреса в рамках Identity по его Type и имени Claim's Type;
        /// </summary>
        private static AddressCollection GetAddressCollectionByClaimType(ClaimsIdentity user, DestinationTypeEnum destination, string claimType)
        {
            // Returns an empty collection, never null, when no claim matches. The callers rely on
            // this when they check it for emptiness.
            var adrs = new AddressCollection(destination);

            // Claim types are matched with string equality, so case must match exactly. Duplicate
            // claim values each become a separate User address, in the order FindAll yields them.
            var ci = user.FindAll(x => x.Type == claimType);
            foreach (Claim c in ci)
            {
                var addr = new Address { RecipientType = RecipientTypeEnum.User, SendTo = c.Value };
                adrs.Add(addr);
            }

            return adrs;
        }
    }
}
