// Stand-in for System.Diagnostics.Eventing.Reader (the Windows event log reader), which Mono's System.Core
// lacks. Compiled as source into the assemblies that use it (CS0436 binds them to these types).
// The event log is a store on disk: the folder EVENTLOG_STORE (default <CommonApplicationData>/EventLog)
// holds one file per log (the log name with '/' as '_' plus ".xml", in any case), one <Event> element per line in the
// Windows event XML layout without namespace:
//   <Event><System><Provider Name='...'/><EventID>..</EventID><Level>..</Level>
//   <TimeCreated SystemTime='yyyy-MM-ddTHH:mm:ss.fffffffZ'/><EventRecordID>..</EventRecordID>
//   <Channel>log</Channel><Computer>..</Computer></System><EventData><Data Name='..'>..</Data></EventData>
//   <RenderingInfo><Message>..</Message><Level>..</Level></RenderingInfo></Event>
// A query is the XPath the code builds; @SystemTime is compared as a time (to the second). A reader opened at
// a bookmark starts with the bookmarked event (MailSender reads and discards it as already checked).
// The events come from stubs/System.Diagnostics.Tracing (the service's EventSource) or from any program that
// appends such a line (EventRecordID one above the last).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml.XPath;

namespace System.Diagnostics.Eventing.Reader
{
    public enum PathType
    {
        LogName = 1,
        FilePath = 2
    }

    public class EventLogQuery
    {
        public EventLogQuery(string path, PathType pathType)
            : this(path, pathType, null)
        {
        }

        public EventLogQuery(string path, PathType pathType, string query)
        {
            Path = path;
            ThePathType = pathType;
            Query = query;
        }

        internal string Path { get; }

        internal PathType ThePathType { get; }

        internal string Query { get; }

        public bool ReverseDirection { get; set; }

        internal static string StoreFile(string logName)
        {
            var store = Environment.GetEnvironmentVariable("EVENTLOG_STORE")
                ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "EventLog");
            var name = logName.Replace('/', '_') + ".xml";
            // Log names are case-insensitive, as on Windows: the log's file in another case is the log.
            return (Directory.Exists(store) ? Directory.EnumerateFiles(store).FirstOrDefault(f => string.Equals(System.IO.Path.GetFileName(f), name, StringComparison.OrdinalIgnoreCase)) : null)
                ?? System.IO.Path.Combine(store, name);
        }
    }

    public class EventBookmark
    {
        internal EventBookmark(long recordId)
        {
            RecordId = recordId;
        }

        internal long RecordId { get; }
    }

    public class EventRecord : IDisposable
    {
        private readonly XElement xml;

        internal EventRecord(XElement xml, string logName)
        {
            this.xml = xml;
            LogName = logName;
        }

        private XElement System => xml.Element("System");

        public int Id => (int)System.Element("EventID");

        public byte? Level => (byte?)(int?)System.Element("Level");

        public DateTime? TimeCreated => ((DateTime?)System.Element("TimeCreated")?.Attribute("SystemTime"))?.ToLocalTime();

        public long? RecordId => (long?)System.Element("EventRecordID");

        public string ProviderName => (string)System.Element("Provider")?.Attribute("Name");

        public string MachineName => (string)System.Element("Computer");

        public string LogName { get; }

        public string LevelDisplayName => (string)xml.Element("RenderingInfo")?.Element("Level");

        public EventBookmark Bookmark => new EventBookmark(RecordId ?? 0);

        public string FormatDescription() => (string)xml.Element("RenderingInfo")?.Element("Message");

        public string ToXml() => xml.ToString(SaveOptions.DisableFormatting).Replace('"', '\'');

        public void Dispose()
        {
        }
    }

    public class EventLogReader : IDisposable
    {
        private static readonly Regex TimeComparison = new Regex(@"@SystemTime\s*(<=|>=|<|>|=)\s*'([^']*)'");
        private readonly List<EventRecord> records;
        private int position;

        public EventLogReader(string path)
            : this(new EventLogQuery(path, PathType.LogName))
        {
        }

        public EventLogReader(string path, PathType pathType)
            : this(new EventLogQuery(path, pathType))
        {
        }

        public EventLogReader(EventLogQuery eventQuery)
            : this(eventQuery, null)
        {
        }

        public EventLogReader(EventLogQuery eventQuery, EventBookmark bookmark)
        {
            var file = eventQuery.ThePathType == PathType.FilePath ? eventQuery.Path : EventLogQuery.StoreFile(eventQuery.Path);
            if (eventQuery.ThePathType == PathType.LogName && !File.Exists(file))
            {
                throw new EventLogNotFoundException("Журнал событий не найден: " + eventQuery.Path);
            }

            var xpath = string.IsNullOrEmpty(eventQuery.Query) ? "*" : TimeComparison.Replace(eventQuery.Query,
                m => $"number(translate(substring(@SystemTime,1,19),'-:T','')) {m.Groups[1].Value} number(translate(substring('{m.Groups[2].Value}',1,19),'-:T',''))");
            records = File.ReadLines(file)
                .Where(line => line.Trim().Length != 0)
                .Select(line => XElement.Parse(line))
                .Where(x => new XDocument(x).CreateNavigator().Select(xpath).MoveNext())
                .Select(x => new EventRecord(x, eventQuery.Path))
                .Where(x => bookmark == null || x.RecordId >= bookmark.RecordId)
                .OrderBy(x => x.RecordId)
                .ToList();
            if (eventQuery.ReverseDirection)
            {
                records.Reverse();
            }
        }

        public int BatchSize { get; set; }

        public EventRecord ReadEvent() => position >= 0 && position < records.Count ? records[position++] : null;

        public void Seek(SeekOrigin origin, long offset)
        {
            position = (int)((origin == SeekOrigin.Begin ? 0 : origin == SeekOrigin.End ? records.Count : position) + offset);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public class EventLogNotFoundException : Exception
    {
        public EventLogNotFoundException(string message)
            : base(message)
        {
        }
    }
}
