/*
 * Reads event records one at a time while owning each returned record: ReadEventSafe disposes the
 * previous record before fetching the next, and Dispose releases the last one before the base
 * reader is disposed.
 */
using System.Diagnostics.Eventing.Reader;

namespace NortaVio.DSS.MonitoringTool.Service.LogSender
{
    class SafeEventLogReader : EventLogReader
    {
        /// <summary>
        /// Only the latest record is kept, so a caller must finish with a returned record before
        /// the next ReadEventSafe call or Dispose.
        /// </summary>
        private EventRecord lastEvent;

        #region base constructors

        public SafeEventLogReader(string path) : base(path)
        {
            SetBatchSize();
        }

        public SafeEventLogReader(EventLogQuery eventQuery) : base(eventQuery)
        {
            SetBatchSize();
        }

        public SafeEventLogReader(string path, PathType pathType) : base(path, pathType)
        {
            SetBatchSize();
        }

        [System.Security.SecurityCritical]
        public SafeEventLogReader(EventLogQuery eventQuery, EventBookmark bookmark) : base(eventQuery, bookmark)
        {
            SetBatchSize();
        }

        #endregion

        /// <summary>
        /// Читает следующее событие, предварительно освобождая ранее прочитанное.
        /// </summary>
        /// <returns></returns>
        public EventRecord ReadEventSafe()
        {
            lastEvent?.Dispose();
            lastEvent = ReadEvent();
            return lastEvent;
        }

        protected override void Dispose(bool disposing)
        {
            lastEvent?.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Called from every constructor, so all reads fetch 30 records per batch.
        /// </summary>
        protected void SetBatchSize()
        {
            //скорректируем дефолтные настройки 
            BatchSize = 30;
        }
    }
}
