/*
 * Serves notifier configuration as a lookup store whose contents come from a configuration manager
 * loaded once at construction. The constructor requires loading to succeed, then exposes each
 * loaded collection as a queryable. The three lookups by ID search those collections and refuse to
 * run after disposal. Every create, update and delete throws NotSupportedException, so entries
 * can't be changed through its methods.
 */
using System;
using System.Linq;
using NortaVio.DSS.Common.Notification.Entities;
using NortaVio.DSS.Common.Notification.Interfaces;

namespace NortaVio.DSS.SmsProxy.Service.Configuration
{
    public class SmsServiceNotifierStore : IDssNotifierInternalStore
    {
        /// <summary>
        /// Set only by Dispose(bool) and checked only by ThrowIfDisposed; the queryable properties
        /// stay readable after disposal.
        /// </summary>
        private bool disposed;

        public IQueryable<NotificationEvent> Events { get; set; }
        
        public IQueryable<NotificationTemplate> FormatterTemplates { get; set; }
        
        public IQueryable<Notifier> Notifiers { get; set; }
        
        public IQueryable<NotifierType> NotifierTypes { get; set; }
        
        public IQueryable<Plugin> Plugins { get; set; }
        
        public IQueryable<PluginType> PluginTypes { get; set; }

        public SmsServiceNotifierStore(SmsServiceConfigurationManager configManager)
        {
            // Loading must succeed before the collections are read; a false result aborts
            // construction with InvalidOperationException.
            if (!configManager.LoadConfiguration())
            {
                throw new InvalidOperationException(
                    "Не удалось загрузить конфигурацию сервиса отправки СМС");
            }

            // AsQueryable wraps in-memory collections, so the lookups run as LINQ to Objects over
            // whatever the manager holds after loading.
            Events = configManager.Events.AsQueryable();
            FormatterTemplates = configManager.Templates.AsQueryable();
            Plugins = configManager.Plugins.AsQueryable();
            PluginTypes = configManager.PluginTypes.AsQueryable();
            Notifiers = configManager.Notifiers.AsQueryable();
            NotifierTypes = configManager.NotifierTypes.AsQueryable();
        }

        #region Create Methods

        /// <summary>
        /// Writes throw NotSupportedException, so callers needing changes must update the
        /// configuration source rather than this store.
        /// </summary>
        public int Create( Notifier entity )
        {
            throw new NotSupportedException();
        }

        public int Create( Plugin entity )
        {
            throw new NotSupportedException();
        }

        public int Create( PluginType entity )
        {
            throw new NotSupportedException();
        }

        public void Delete( Notifier entity )
        {
            throw new NotSupportedException();
        }

        public int Create( NotifierType entity )
        {
            throw new NotSupportedException();
        }

        public void Delete( NotifierType entity )
        {
            throw new NotSupportedException();
        }

        public void Delete( Plugin entity )
        {
            throw new NotSupportedException();
        }

        public void Delete( PluginType entity )
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IDisposable Methods

        /// <summary>
        /// Routes through the virtual Dispose(bool), so a derived class overriding it also runs on
        /// disposal.
        /// </summary>
        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        #endregion

        #region Get Methods

        public NotifierType GetNotifierTypeById( int typeId )
        {
            ThrowIfDisposed();

            // First throws InvalidOperationException when no entry matches, so
            // GetNotifierTypeById(5) with no type 5 fails instead of returning null; with
            // duplicate IDs, the earliest in collection order wins.
            return NotifierTypes.First( x => x.ID == typeId );
        }

        public Plugin GetPluginByID( int pluginId )
        {
            ThrowIfDisposed();

            return Plugins.First( x => x.ID == pluginId );
        }

        public PluginType GetPluginTypeById( int typeId )
        {
            ThrowIfDisposed();

            return PluginTypes.First( x => x.ID == typeId );
        }


        #endregion

        #region Update Methods

        public void Update( Notifier entity )
        {
            throw new NotSupportedException();
        }

        public void Update( Plugin entity )
        {
            throw new NotSupportedException();
        }

        public void Update( NotificationEvent entity )
        {
            throw new NotSupportedException();
        }

        public void Update( NotificationTemplate entity )
        {
            throw new NotSupportedException();
        }

        public void Create( NotificationTemplate entity )
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The disposing argument is ignored and nothing is released; only the flag is set, so
        /// repeated calls are harmless.
        /// </summary>
        protected virtual void Dispose( bool disposing )
        {
            disposed = true;
        }

        private void ThrowIfDisposed()
        {
            // Called at the start of each Get method so that lookups after Dispose fail with
            // ObjectDisposedException.
            if ( disposed )
            {
                throw new ObjectDisposedException( GetType().Name );
            }
        }

        #endregion
    }
}
