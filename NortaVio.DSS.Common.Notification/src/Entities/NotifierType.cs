/*
 * A plain row for a notifier type. NotifierTypeDescription splits Name as a type,assembly string
 * and parses Type as a DestinationTypeEnum name.
 */
using System;
using System.Collections.Generic;

namespace NortaVio.DSS.Common.Notification.Entities
{
    public class NotifierType
    {
        public NotifierType()
        {
            // Starts with an empty set, so Notifiers is not null after construction.
            Notifiers = new HashSet<Notifier>();
        }

        public int ID { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public virtual ICollection<Notifier> Notifiers { get; set; }
    }
}
