/*
 * Exposes notifiers for querying and supports create, delete and update; Create returns an int,
 * and implementations are disposable.
 */
using NortaVio.DSS.Common.Notification.Entities;
using System;
using System.Linq;

namespace NortaVio.DSS.Common.Notification.Interfaces
{
    public interface INotifierStore : IDisposable
    {
        IQueryable<Notifier> Notifiers
        {
            get;
        }

        int Create(Notifier entity);
        void Delete(Notifier entity);
        void Update(Notifier entity);
    }
}
