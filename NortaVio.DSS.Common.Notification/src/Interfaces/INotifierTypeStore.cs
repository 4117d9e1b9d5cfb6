/*
 * Exposes notifier types for querying, looks one up by integer id, and supports create and delete,
 * with no update; implementations are disposable.
 */
using NortaVio.DSS.Common.Notification.Entities;
using System;
using System.Linq;

namespace NortaVio.DSS.Common.Notification.Interfaces
{
    public interface INotifierTypeStore : IDisposable
    {
        IQueryable<NotifierType> NotifierTypes
        {
            get;
        }
        NotifierType GetNotifierTypeById(int typeId);


        int Create(NotifierType entity);
        void Delete(NotifierType entity);
    }
}
