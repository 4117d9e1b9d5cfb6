/*
 * Routes log calls to an EventSourceBase-derived event source, checking each call's level and
 * channel before calling the source's matching method. Initialize stores the logger name, the
 * instance id and the event source, and it must run before any other member, since every check and
 * write goes through EventLog. WriteCore is the generic entry point. It maps a TraceEventType to
 * an EventLevel through Map and asks ShouldTrace, which reads the Is*Enabled properties. It then
 * formats the message and passes it to the per-level method such as Error or Start, which checks
 * its own level on the Admin channel again and writes with InstanceUniqueId and the given logger
 * name.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.Tracing;

namespace NortaVio.DSS.Common.Utils.Logging.EventSource
{
    /// <summary>
    /// Абстрактный источник событий для ведения этого лога
    /// </summary>
    public abstract class EventSourceLogger<T> : ILogger 
        where T : EventSourceBase
    {
        /// <summary>
        /// Category name passed to Initialize; WriteCore uses it as the logger name for every event
        /// it writes.
        /// </summary>
        private string name;
        /// <summary>
        /// Identifier passed as the first argument of every event written by the write methods
        /// below.
        /// </summary>
        private string instanceUniqueId;
        /// <summary>
        /// Event source handed in by the creating factory, which gives the same instance to each
        /// logger it makes; it is null until Initialize runs.
        /// </summary>
        private T eventLog;

        /// <summary>
        /// Имя журнала
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Окружение, в котором ведется журнал
        /// </summary>
        public string InstanceUniqueId
        {
            get { return instanceUniqueId; }
        }

        /// <summary>
        /// События
        /// </summary>
        public T EventLog
        {
            get { return eventLog; }
        }

        /// <summary>
        /// Возможность записи трейсинга
        /// </summary>
        public bool IsTraceActive 
        { 
            get
            {
                // Same query as IsInformationEnabled: Informational level on the Operational
                // channel.
                return EventLog.IsEnabled(EventLevel.Informational, EventKeywords.All, EventChannel.Operational);
            } 
        }

        /// <summary>
        /// Возможность записи информации
        /// </summary>
        public bool IsInformationEnabled 
        { 
            get
            {
                return EventLog.IsEnabled(EventLevel.Informational, EventKeywords.All, EventChannel.Operational);
            } 
        }

        /// <summary>
        /// Возможность записи деталей работы
        /// </summary>
        public bool IsVerboseEnabled 
        { 
            get
            {
                // This check also covers Start, Stop, Suspend, Resume and Transfer when they come
                // through WriteCore, because Map turns all of them into Verbose.
                return EventLog.IsEnabled(EventLevel.Verbose, EventKeywords.All, EventChannel.Operational);
            } 
        }

        /// <summary>
        /// Возможность записи ошибок
        /// </summary>
        public bool IsErrorEnabled 
        { 
            get
            {
                // The error, warning and critical checks query the Admin channel, while the
                // informational and verbose checks query Operational.
                return EventLog.IsEnabled(EventLevel.Error, EventKeywords.All, EventChannel.Admin);
            } 
        }

        /// <summary>
        /// Возможность записи предупреждений
        /// </summary>
        public bool IsWarnEnabled 
        { 
            get
            {
                return EventLog.IsEnabled(EventLevel.Warning, EventKeywords.All, EventChannel.Admin);
            } 
        }

        /// <summary>
        /// Возможность записи критических событий
        /// </summary>
        public bool IsCriticalEnabled 
        { 
            get
            {
                return EventLog.IsEnabled(EventLevel.Critical, EventKeywords.All, EventChannel.Admin);
            } 
        }

        /// <summary>
        /// Инициализация логирования
        /// </summary>
        public void Initialize(string loggerName, string instanceUid, T eventSource)
        {
            // Name and instance id are stored as given, with no null check; only the event source
            // is required.
            name = loggerName;
            instanceUniqueId = instanceUid;
            // Throwing here means that after a successful Initialize, eventLog is non-null for the
            // checks and writes that follow.
            eventLog = eventSource ?? throw new ArgumentNullException("eventSource");
        }

        /// <summary>
        /// Записать предупреждение
        /// </summary>
        public bool Warn(string eventLoggerName, string message)
        {
            // Each write method checks its level on the Admin channel again, so a direct call
            // returns false without writing when that level is off there, and returns true once
            // the event has been passed to the source.
            if (!EventLog.IsEnabled(EventLevel.Warning, EventKeywords.All, EventChannel.Admin))
            {
                return false;
            }

            // The source receives the instance id, the logger name and the message, in that order,
            // as in every write method below.
            eventLog.Warn(InstanceUniqueId, eventLoggerName, message);
            return true;
        }

        /// <summary>
        /// Записать ошибку
        /// </summary>
        public bool Error(string eventLoggerName, string message)
        {
            if (!EventLog.IsEnabled(EventLevel.Error, EventKeywords.All, EventChannel.Admin))
            {
                return false;
            }

            EventLog.Error(InstanceUniqueId, eventLoggerName, message);
            return true;
        }

        /// <summary>
        /// Записать критическое событие
        /// </summary>
        public bool Critical(string eventLoggerName, string message)
        {
            if (!EventLog.IsEnabled(EventLevel.Critical, EventKeywords.All, EventChannel.Admin))
            {
                return false;
            }

            EventLog.Critical(InstanceUniqueId, eventLoggerName, message);
            return true;
        }

        /// <summary>
        /// Записать информацию
        /// </summary>
        public bool Information(string eventLoggerName, string message)
        {
            // For Information and Verbose reached through WriteCore, ShouldTrace has already
            // tested the Operational channel, so the event is written only when the level is
            // enabled on both Operational and Admin.
            if (!EventLog.IsEnabled(EventLevel.Informational, EventKeywords.All, EventChannel.Admin))
            {
                return false;
            }

            EventLog.Info(InstanceUniqueId, eventLoggerName, message);
            return true;
        }

        /// <summary>
        /// Записать детализацию
        /// </summary>
        public bool Verbose(string eventLoggerName, string message)
        {
            if (!EventLog.IsEnabled(EventLevel.Verbose, EventKeywords.All, EventChannel.Admin))
            {
                return false;
            }

            EventLog.Verbose(InstanceUniqueId, eventLoggerName, message);
            return true;
        }

        /// <summary>
        /// Записать информацию о начале
        /// </summary>
        public bool Start(string eventLoggerName, string message)
        {
            // Start, Stop, Suspend, Resume and Transfer all check Verbose on the Admin channel,
            // matching how Map groups them.
            if (!EventLog.IsEnabled(EventLevel.Verbose, EventKeywords.All, EventChannel.Admin))
            {
                return false;
            }

            EventLog.TraceStart(InstanceUniqueId, eventLoggerName, message);
            return true;
        }

        /// <summary>
        /// Записать информацию о конце
        /// </summary>
        public bool Stop(string eventLoggerName, string message)
        {
            if (!EventLog.IsEnabled(EventLevel.Verbose, EventKeywords.All, EventChannel.Admin))
            {
                return false;
            }

            EventLog.TraceStop(InstanceUniqueId, eventLoggerName, message);
            return true;
        }

        /// <summary>
        /// Записать информацию о приостановке
        /// </summary>
        public bool Suspend(string eventLoggerName, string message)
        {
            if (!EventLog.IsEnabled(EventLevel.Verbose, EventKeywords.All, EventChannel.Admin))
            {
                return false;
            }

            EventLog.Suspend(InstanceUniqueId, eventLoggerName, message);
            return true;
        }

        /// <summary>
        /// Записать информацию о возобновлении
        /// </summary>
        public bool Resume(string eventLoggerName, string message)
        {
            if (!EventLog.IsEnabled(EventLevel.Verbose, EventKeywords.All, EventChannel.Admin))
            {
                return false;
            }

            EventLog.Resume(InstanceUniqueId, eventLoggerName, message);
            return true;
        }

        /// <summary>
        /// Записать информацию о передаче
        /// </summary>
        public bool Transfer(string eventLoggerName, string message)
        {
            if (!EventLog.IsEnabled(EventLevel.Verbose, EventKeywords.All, EventChannel.Admin))
            {
                return false;
            }

            EventLog.Transfer(InstanceUniqueId, eventLoggerName, message);
            return true;
        }

        /// <summary>
        /// Записать событие
        /// </summary>
        public virtual bool WriteCore(TraceEventType eventType, int eventId, object state, Exception exception, Func<object,Exception,string> formatter)
        {
            // Filtering happens before formatting, so formatter is never invoked for a disabled
            // level.
            if (!ShouldTrace(eventType))
            {
                return false;
            }

            // A null state returns true here, because the level was just found enabled, and
            // nothing is written.
            if (state == null)
            {
                return ShouldTrace(eventType);
            }

            // With no formatter there is no message to write, yet the call still reports true.
            if (formatter == null)
            {
                return true;
            }

            // Example: TraceEventType.Start maps to Verbose and passes if IsVerboseEnabled
            // (Verbose on Operational). Start then checks Verbose on Admin and calls TraceStart
            // with Name as the logger name.
            switch (eventType)
            {
                case TraceEventType.Critical:
                    return Critical(Name, formatter(state,exception));
                case TraceEventType.Error:
                    return Error(Name, formatter(state,exception));
                case TraceEventType.Warning:
                    return Warn(Name, formatter(state,exception));
                case TraceEventType.Information:
                    return Information(Name, formatter(state,exception));
                case TraceEventType.Verbose:
                    return Verbose(Name, formatter(state,exception));
                case TraceEventType.Start:
                    return Start(Name, formatter(state,exception));
                case TraceEventType.Stop:
                    return Stop(Name, formatter(state,exception));
                case TraceEventType.Suspend:
                    return Suspend(Name, formatter(state,exception));
                case TraceEventType.Resume:
                    return Resume(Name, formatter(state,exception));
                case TraceEventType.Transfer:
                    return Transfer(Name, formatter(state,exception));
                default:
                    // A value outside the ten listed types reaches this throw only after passing
                    // ShouldTrace, because Map sends unknown values to Verbose.
                    throw new ArgumentOutOfRangeException("eventType", eventType, null);
            }
        }

        /// <summary>
        /// Преобразовать уровень события
        /// </summary>
        private EventLevel Map(TraceEventType eventType)
        {
            // Only the five severity types get distinct levels; the activity types and any other
            // value fall to Verbose.
            switch (eventType)
            {
                case TraceEventType.Critical:
                    return EventLevel.Critical;
                case TraceEventType.Error:
                    return EventLevel.Error;
                case TraceEventType.Warning:
                    return EventLevel.Warning;
                case TraceEventType.Information:
                    return EventLevel.Informational;
                case TraceEventType.Verbose:
                    return EventLevel.Verbose;
                case TraceEventType.Start:
                    return EventLevel.Verbose;
                case TraceEventType.Stop:
                    return EventLevel.Verbose;
                case TraceEventType.Suspend:
                    return EventLevel.Verbose;
                case TraceEventType.Resume:
                    return EventLevel.Verbose;
                case TraceEventType.Transfer:
                    return EventLevel.Verbose;
                default:
                    return EventLevel.Verbose;
            }
        }

        /// <summary>
        /// Проверка включения записи уровня события в логгер
        /// </summary>
        private bool ShouldTrace(TraceEventType eventtype)
        {
            // Each mapped level is answered by the matching Is*Enabled property, so ShouldTrace
            // takes on their channel choices.
            switch (Map(eventtype))
            {
                case EventLevel.LogAlways:
                    return true;
                case EventLevel.Critical:
                    return IsCriticalEnabled;
                case EventLevel.Error:
                    return IsErrorEnabled;
                case EventLevel.Warning:
                    return IsWarnEnabled;
                case EventLevel.Informational:
                    return IsInformationEnabled;
                case EventLevel.Verbose:
                    return IsVerboseEnabled;
                default:
                    // A level with no case above throws instead of being treated as enabled or
                    // disabled.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
