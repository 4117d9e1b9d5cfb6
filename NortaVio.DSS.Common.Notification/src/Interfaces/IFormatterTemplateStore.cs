/*
 * Exposes formatter templates as a queryable source and can update an existing template or create
 * a new one; implementations are disposable.
 */
using NortaVio.DSS.Common.Notification.Entities;
using System;
using System.Linq;

namespace NortaVio.DSS.Common.Notification.Interfaces
{
    public interface IFormatterTemplateStore : IDisposable
    {
        IQueryable<FormatterTemplate> FormatterTemplates
        {
            get;
        }

        void Update(FormatterTemplate entity);
        void Create(FormatterTemplate entity);
    }
}
