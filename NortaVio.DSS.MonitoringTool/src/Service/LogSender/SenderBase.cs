using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using NortaVio.DSS.MonitoringTool.Properties;

namespace NortaVio.DSS.MonitoringTool.Service.LogSender
{
    /// <summary>
    /// Holds the logs to watch, with one bookmark per query, plus the recipients and the retry
    /// count shared by concrete senders.
    /// </summary>
    public abstract class SenderBase
    {
        /// <summary>
        /// Разделитель между скопированными журналами 
        /// </summary>
        protected string Delimiter { get; set; } = "\n***************************************\n";
        /// <summary>
        /// Ключ - данные по которым обратиться к нужному журналу. 
        /// Значение - старт queryTime для EventLogReader или bookmark
        /// </summary>
        protected readonly Dictionary<EventLogQuery, EventBookmark> LogsToMonitor = new Dictionary<EventLogQuery, EventBookmark>();

        /// <summary>
        /// Адреса получателей полученных писем
        /// </summary>
        protected List<string> RecipientAddressList = new List<string>();

        /// <summary>
        /// Starts at 1 so the setter's rule of at least one try holds before any assignment.
        /// </summary>
        private int tryCount = 1;
        
        public bool IsEnable { get; protected set; }


        public int TryCount
        {
            get { return tryCount; }
            set
            {
                // Zero or negative values throw InvalidDataException and leave the current count
                // unchanged.
                if (value < 1)
                    throw new InvalidDataException(string.Format(Resources.InvalidEmailCounter, value));

                tryCount = value;
            }
        }

        protected SenderBase()
        {

        }

        /// <summary>
        /// Основное действие сервиса - валидация журналов с последующей отравкой уведомлений
        /// </summary>
        public abstract void MonitorLogs(out Exception outputEx);

        /// <summary>
        /// The list is stored as given, so later changes made through the caller's reference show
        /// up here. Null throws.
        /// </summary>
        public void SetRecipient(List<string> emails)
        {
            //Выбирать получателя или выполнять отправку - ответственность другого компонента
            RecipientAddressList = emails ?? throw new ArgumentNullException(nameof(emails));
        }

        public virtual void ClearLogList()
        {
            LogsToMonitor.Clear();
        }

        /// <summary>
        /// Перевод начала обработки журналов в текущий момент 
        /// </summary>
        protected void SetLogsBookmarks()
        {
            /* Меняет начало времени событий для просмотра в EventLogQuery (для второстепенных журналов)
             */
            foreach (var log in new List<EventLogQuery>(this.LogsToMonitor.Keys))
            {
                //ищем событийку, в которой будем наблюдать
                LogsToMonitor[log] = GetLastEventBookmark(log);
            }
        }

        /// <summary>
        /// При вызове включается 
        /// 1. IsEnable
        /// 2. Отслеживание изменений в журналах
        /// 3. Устанавливает закладки на события, равные времени включения 
        /// </summary>
        public virtual void Enable()
        {
            IsEnable = true;
            // Runs after IsEnable is set. Each query's bookmark is replaced by the bookmark of its
            // newest current event, or by null when the query matches nothing.
            SetLogsBookmarks();
        }

        /// <summary>
        /// Останавливаем отслеживание изменений в журналах <see cref="LogsToMonitor"/> (сбрасывает IsEnable).
        /// </summary>
        public virtual void Disable()
        {
            IsEnable = false;
        }

        /// <summary>
        /// Получим закладку где время = время последнего добавленного события в журнал
        /// </summary>
        protected EventBookmark GetLastEventBookmark(EventLogQuery query)
        {
            // The reader is disposed on return, but the bookmark taken from its record is returned
            // to the caller.
            using (EventLogReader eventLogReader = new EventLogReader(query))
            {
                eventLogReader.BatchSize = 30; //Признанно немногим более эффективным чем чтение по одному.
                // An offset of -1 from the end places the reader on the last matching event. When
                // nothing matches, ReadEvent returns null, and so does this method.
                eventLogReader.Seek(SeekOrigin.End, -1);
                EventRecord eventRecord = eventLogReader.ReadEvent();
                return eventRecord?.Bookmark;
            }
        }

        protected EventBookmark GetFirstEventBookmark(EventLogQuery query)
        {
            using (EventLogReader eventLogReader = new EventLogReader(query))
            {
                eventLogReader.BatchSize = 30; //Признанно немногим более эффективным чем чтение по одному.
                eventLogReader.Seek(SeekOrigin.End, 0);
                EventRecord eventRecord = eventLogReader.ReadEvent();
                return eventRecord?.Bookmark;
            }
        }

        /// <summary>
        /// Проверка на null и наличие описания события.
        /// </summary>
        public static string GetEventDescriptionSafe(EventRecord evt, bool formatNewLinesForHtml = false)
        {
            try
            {
                // FormatDescription may throw or return null. Null becomes the placeholder text
                // below.
                var desc = evt.FormatDescription();
                if (formatNewLinesForHtml)
                    desc = desc?.Replace("\r\n", "<br>");

                return desc ?? "No formated data";
            }
            catch (Exception)
            {
                // When formatting fails, the record's raw XML is returned instead. When that also
                // fails, the placeholder is returned, so this method never throws for these
                // failures.
                try //вырожение формата записи в журнале
                {
                    //Getting event description can throw null reference exception, if the source is not correctly removed from event log.
                    //https://stackoverflow.com/questions/12299515/how-to-correctly-uninstall-a-net-windows-service
                    var desc = evt.ToXml();
                    if (formatNewLinesForHtml)
                        return desc.Replace("\r\n", "<br>");
                    return desc;
                }
                catch (Exception) //вырожение формата записи в журнале
                {
                    //в любом обработчике так как ничего сделать нельзя -  обработчика уже нет =)
                    return "No formated data";
                }
            }
        }
    }
}
