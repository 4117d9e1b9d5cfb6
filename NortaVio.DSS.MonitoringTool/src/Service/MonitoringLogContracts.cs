/*
 * Holds the data contracts of the monitoring service. One is a log query with a log name, a start
 * and end time, an errors-only flag and a list of integers to exclude. Another is a log event
 * whose fields are all strings, and another is a result wrapping a list of such events. The last
 * is ErrorData, which carries an error message, detail lines and the moment it was created.
 * Explicit Order values fix the serialization order of members.
 */
namespace NortaVio.DSS.MonitoringTool.Service
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract]
    public class DssGetLogContract
    {
        [DataMember(Order = 0)]
        public string LogName { get; set; }

        [DataMember(Order = 1)]
        public DateTime StartTime { get; set; }

        [DataMember(Order = 2)]
        public DateTime EndTime { get; set; }

        [DataMember(Order = 3)]
        public bool ErrorsOnly { get; set; }

        [DataMember(Order = 4)]
        public List<int> Exclude { get; set; }

    }

    [DataContract]
    public class MonitoringLogEvent
    {
        [DataMember(Order = 0)]
        public string Id;

        [DataMember(Order = 1)]
        public string TimeCreated;

        [DataMember(Order = 2)]
        public string LevelDisplay;

        [DataMember(Order = 3)]
        public string Level;

        [DataMember(Order = 4)]
        public string Message;
    }

    [DataContract]
    public class DssLogResultContract
    {
        [DataMember(Order = 0)]
        public List<MonitoringLogEvent> LogMessages;
    }

    [DataContract]
    public class ErrorData
    {
        [DataMember]
        public string ErrorMessage { get; set; }

        [DataMember]
        public List<string> DetailedInformation { get; set; }

        [DataMember]
        public string Time { get; private set; }

        /// <summary>
        /// Time is fixed when the object is constructed, as UTC in sortable form with a trailing Z
        /// (yyyy-MM-ddTHH:mm:ssZ), and it cannot be changed afterwards.
        /// </summary>
        public ErrorData()
        {
            this.Time = DateTime.UtcNow.ToString("s") + "Z";
        }
    }
}
