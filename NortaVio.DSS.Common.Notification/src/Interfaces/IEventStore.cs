/*
 * Exposes events as a queryable source and updates a single event; implementations are disposable.
 */
using NortaVio.DSS.Common.Notification.Entities;
using System;
using System.Linq;

namespace NortaVio.DSS.Common.Notification.Interfaces
{
    public interface IEventStore : IDisposable
    {
        IQueryable<Event> Events { get; }

        void Update(Event entity);
    }
}
