// Stand-in for System.Diagnostics.Tracing.EventSource writing to the Windows event log: Mono's EventSource
// delivers nothing (IsEnabled is false, no listener gets an event). Compiled as source into the assembly
// that derives from it (CS0436 binds it to this type). Each WriteEvent appends the event, as its [Event]
// attribute describes it (level, channel, message), to the log "<EventSource name>/<channel>" of the event
// log store read by stubs/System.Diagnostics.Eventing.Reader: the folder EVENTLOG_STORE (default
// <CommonApplicationData>/EventLog), one file per log (the log name with '/' as '_' plus ".xml", in any case), one
// <Event> element per line.
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace System.Diagnostics.Tracing
{
    public class EventSource
    {
        private static readonly object StoreLock = new object();

        public bool IsEnabled(EventLevel level, EventKeywords keywords, EventChannel channel) => true;

        protected void WriteEvent(int eventId, params object[] args)
        {
            var method = GetType().GetMethods().First(m => m.GetCustomAttribute<EventAttribute>()?.EventId == eventId);
            var attribute = method.GetCustomAttribute<EventAttribute>();
            var source = GetType().GetCustomAttribute<EventSourceAttribute>()?.Name ?? GetType().Name;
            var log = source + "/" + attribute.Channel;
            var store = Environment.GetEnvironmentVariable("EVENTLOG_STORE")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "EventLog");
            var name = log.Replace('/', '_') + ".xml";
            var names = method.GetParameters().Select(p => p.Name).ToArray();
            // As with ETW, a write that fails is lost without an error for the caller.
            lock (StoreLock)
            {
                try
                {
                    Directory.CreateDirectory(store);
                    // Log names are case-insensitive, as on Windows: the log's file in another case is the log.
                    var file = Directory.EnumerateFiles(store).FirstOrDefault(f => string.Equals(Path.GetFileName(f), name, StringComparison.OrdinalIgnoreCase))
                        ?? Path.Combine(store, name);
                    long recordId = File.Exists(file) ? File.ReadLines(file).Count(l => l.Trim().Length != 0) + 1 : 1;
                    var xml = new XElement("Event",
                        new XElement("System",
                            new XElement("Provider", new XAttribute("Name", source)),
                            new XElement("EventID", eventId),
                            new XElement("Level", (int)attribute.Level),
                            new XElement("TimeCreated", new XAttribute("SystemTime", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff") + "Z")),
                            new XElement("EventRecordID", recordId),
                            new XElement("Channel", log),
                            new XElement("Computer", Environment.MachineName)),
                        new XElement("EventData", args.Select((a, i) => new XElement("Data", new XAttribute("Name", names[i]), a))),
                        new XElement("RenderingInfo",
                            new XElement("Message", attribute.Message == null ? string.Join(" ", args) : string.Format(attribute.Message, args)),
                            new XElement("Level", attribute.Level == EventLevel.Informational ? "Information" : attribute.Level.ToString())));
                    // One line per event: line breaks in the texts are written as character references.
                    var line = xml.ToString(SaveOptions.DisableFormatting).Replace("\r", "&#xD;").Replace("\n", "&#xA;");
                    File.AppendAllText(file, line + Environment.NewLine);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }
}
