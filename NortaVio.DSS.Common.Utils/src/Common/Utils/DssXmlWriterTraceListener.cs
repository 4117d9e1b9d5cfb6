/*
 * Extends XmlWriterTraceListener so it writes nothing until SetTraceParameters names a target
 * file. After that it opens the file lazily and rolls to a new one once the file grows past a byte
 * limit. Every trace override first calls TryGetWriter, which rolls over when needed and opens the
 * current file for appending; if the listener is disabled or the file cannot be opened, the event
 * is dropped. With filesCount above zero the files form a fixed ring named "base (i of N).ext";
 * with zero they form an unbounded "base (i).ext" sequence that resumes at the highest index
 * already on disk.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace NortaVio.DSS.Common.Utils
{
    internal class DssXmlWriterTraceListener : XmlWriterTraceListener
    {
        private const string ServiceModelSourceName = "System.ServiceModel";
        private const string DssServiceModelListenerName = "DssServiceModelListener";
        private const string ServiceModelMessageLoggingSourceName = "System.ServiceModel.MessageLogging";
        private const string DssServiceModelMessageLoggingListenerName = "DssServiceModelMessageLoggingListener";

        private bool enabled = false;

        private string logFileName = null;
        private string logFileDir = null;
        private string logFileNameBase = null;
        private string logFileExtension = null;
        private int logFileLimit = 0;
        private int circularFilesCount = 0;
        private int currentLogFileIndex = 0;
        private string currentLogFileName = null;

        /// <summary>
        /// The base constructor needs a stream, so it gets a throwaway memory stream. Its writer is
        /// then closed and nulled, and the Off filter blocks events, so nothing is written before
        /// configuration.
        /// </summary>
        public DssXmlWriterTraceListener()
            : base(new MemoryStream())
        {
            this.Filter = new EventTypeFilter(SourceLevels.Off);

            this.Writer.Close();
            this.Writer = null;
        }

        /// <summary>
        /// SetTraceParameters relies on this cast succeeding, because the constructor sets Filter
        /// to an EventTypeFilter.
        /// </summary>
        private EventTypeFilter EventTypeFilter => this.Filter as EventTypeFilter;

        public void SetTraceParameters(string filename, SourceLevels eventTypeFilterSourceLevels,
                                        int maxLogFileSize, int filesCount)
        {
            // Closing the current writer makes the next trace call reopen the file under the new
            // name and limits.
            if (this.Writer != null)
            {
                this.Writer.Flush();
                this.Writer.Close();
                this.Writer = null;
            }

            logFileDir = Path.GetDirectoryName(filename);

            // The size must lie between 5,000,000 and 50,000,000 bytes inclusive, and the
            // directory must exist. If any check fails, the listener is disabled and the earlier
            // file settings are left as they were.
            if (maxLogFileSize < 5000000 ||
                maxLogFileSize > 50000000 ||
                filesCount < 0 ||
                eventTypeFilterSourceLevels == SourceLevels.Off ||
                logFileDir == null ||
                !Directory.Exists(logFileDir))
            {
                enabled = false;
                return;
            }

            enabled = true;

            EventTypeFilter.EventType = eventTypeFilterSourceLevels;
            logFileName = filename;
            logFileNameBase = Path.GetFileNameWithoutExtension(logFileName);
            logFileExtension = Path.GetExtension(logFileName);
            logFileLimit = maxLogFileSize;

            circularFilesCount = filesCount;

            if (circularFilesCount > 0)
            {
                // Circular mode always restarts at "(1 of N)" and appends to that file if it
                // exists.
                currentLogFileIndex = 1;
                currentLogFileName = GetCircularFileName(currentLogFileIndex);
            }
            else
            {
                // For base "trace" and extension ".svclog", this matches "trace (7).svclog" and
                // captures 7.
                Regex regex = new Regex("^" + Regex.Escape(logFileNameBase) + "\\s[(]([0-9]+)[)]" + Regex.Escape(logFileExtension) + "$");
                List<int> logFileIndices = new List<int>();

                foreach (string file in Directory.GetFiles(logFileDir).Select(Path.GetFileName))
                {
                    if (regex.IsMatch(file))
                    {
                        var match = regex.Match(file);
                        logFileIndices.Add(int.Parse(match.Groups[1].Value));
                    }
                }

                // With files (1), (2) and (7) present, logging resumes by appending to (7). If
                // that file is already over the limit, the first trace rolls over to (8).
                currentLogFileIndex = logFileIndices.Count == 0 ? 1 : logFileIndices.Max();
                currentLogFileName = Path.Combine(logFileDir, $"{logFileNameBase} ({currentLogFileIndex}){logFileExtension}");
            }
        }

        private bool IsRollingConditionReached()
        {
            if (Writer == null)
                return false;

            // Only TryGetWriter assigns a non-null Writer after construction, always a
            // StreamWriter over a file, so the casts hold. The check runs before each write, so a
            // file can exceed the limit by the size of one event.
            return ((Writer as StreamWriter).BaseStream as FileStream).Length > logFileLimit;
        }

        private bool TryGetWriter()
        {
            if (!enabled)
                return false;

            if (IsRollingConditionReached())
            {
                Writer.Flush();
                Writer.Close();
                Writer = null;

                // The index advances past the full file. In the sequential mode it grows without
                // bound.
                ++currentLogFileIndex;

                if (circularFilesCount > 0)
                {
                    // Example with N = 3: file 3 fills, so the index becomes 4 and is reset to 3.
                    // "(1 of 3)" is deleted, 2 moves to 1 and 3 moves to 2, and a fresh "(3 of 3)"
                    // is opened. Below N, the index just moves on to the next file.
                    if (currentLogFileIndex == circularFilesCount + 1)
                    {
                        currentLogFileIndex = circularFilesCount;

                        File.Delete(GetCircularFileName(1));

                        for (int i = 1; i < circularFilesCount; i++)
                        {
                            File.Move(GetCircularFileName(i + 1), GetCircularFileName(i));
                        }
                    }

                    currentLogFileName = GetCircularFileName(currentLogFileIndex);
                }
                else
                {
                    currentLogFileName = Path.Combine(logFileDir, $"{logFileNameBase} ({currentLogFileIndex}){logFileExtension}");
                }
            }

            if (Writer != null)
                return true;

            // Any failure to open is swallowed and the event is dropped; the next trace call tries
            // again.
            try
            {
                Writer = new StreamWriter(currentLogFileName, true);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private string GetCircularFileName(int index) => Path.Combine(logFileDir, $"{logFileNameBase} ({index} of {circularFilesCount}){logFileExtension}");

        /// <summary>
        /// Each override below applies the same guard, so disabled or unopenable output skips the
        /// base XML writer.
        /// </summary>
        public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, object data)
        {
            if (!TryGetWriter())
                return;

            base.TraceData(eventCache, source, eventType, id, data);
        }

        public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, params object[] data)
        {
            if (!TryGetWriter())
                return;

            base.TraceData(eventCache, source, eventType, id, data);
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id)
        {
            if (!TryGetWriter())
                return;

            base.TraceEvent(eventCache, source, eventType, id);
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
        {
            if (!TryGetWriter())
                return;

            base.TraceEvent(eventCache, source, eventType, id, message);
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args)
        {
            if (!TryGetWriter())
                return;

            base.TraceEvent(eventCache, source, eventType, id, format, args);
        }

        public override void TraceTransfer(TraceEventCache eventCache, string source, int id, string message, Guid relatedActivityId)
        {
            if (!TryGetWriter())
                return;

            base.TraceTransfer(eventCache, source, id, message, relatedActivityId);
        }

        /// <summary>
        /// A new TraceSource with the configured name picks up that source's listeners from
        /// configuration. The result is null if no listener has this name or it is of another type.
        /// </summary>
        public static DssXmlWriterTraceListener GetDssServiceModelListener()
        {
            TraceSource serviceModelSource = new TraceSource(ServiceModelSourceName);
            return serviceModelSource.Listeners[DssServiceModelListenerName] as DssXmlWriterTraceListener;
        }

        public static DssXmlWriterTraceListener GetDssServiceModelMessageLoggingListener()
        {
            TraceSource serviceModelMessageLoggingSource = new TraceSource(ServiceModelMessageLoggingSourceName);
            return serviceModelMessageLoggingSource.Listeners[DssServiceModelMessageLoggingListenerName] as DssXmlWriterTraceListener;
        }
    }
}
