/*
 * Holds recipient addresses for the single destination type given at construction. Merging another
 * collection requires the same destination type, and removal filters by recipient type.
 */
using System.Collections.Generic;
using NortaVio.DSS.Common.Notification.Enums;

namespace NortaVio.DSS.Common.Notification {
    public class AddressCollection : List<Address> {
        public AddressCollection(DestinationTypeEnum destination) {
            this.DestinationType = destination;
        }

        internal DestinationTypeEnum DestinationType { get; private set; }

        /// <summary>
        /// Appends the same Address objects from the other collection, not copies. If the
        /// destination types differ, it throws before adding anything. The inherited Add(Address)
        /// does no such check.
        /// </summary>
        public void Add(AddressCollection addresses) {
            if (this.DestinationType != addresses.DestinationType) {
                throw new DSSNotificationException(
                    string.Format("Типы адресов ({0} и {1}) не совпадают", this.DestinationType, addresses.DestinationType));
            }
            foreach (Address adr in addresses) {
                base.Add(adr);
            }
        }

        /// <summary>
        /// Drops every address with this recipient type; when none match, the list is left as it
        /// was.
        /// </summary>
        public void Remove(RecipientTypeEnum recipient) {
            this.RemoveAll(x => x.RecipientType == recipient);
        }
    }
}
