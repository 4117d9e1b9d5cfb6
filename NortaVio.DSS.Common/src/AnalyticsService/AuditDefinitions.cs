/*
 * Data contracts for paging through audit records. A request gives a position range and a list of
 * column filters. The response returns the matching records, the number of rows that match the
 * filters and the total number of stored rows.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.AnalyticsService
{
    /// <summary>
    /// One filter condition: Operation is applied to Column, with Value as the operand.
    /// </summary>
    [DataContract]
    public class DssAuditFilter
    {
        [DataMember]
        public DssAuditColumn Column { get; set; }

        [DataMember]
        public FilterOperation Operation { get; set; }

        [DataMember]
        public object Value { get; set; }
    }

    [DataContract]
    public class DssAuditRecord
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int EventCode { get; set; }

        [DataMember]
        public string EventSource { get; set; }

        [DataMember]
        public string SourceDetails { get; set; }

        /// <summary>
        /// Content
        /// </summary>
        [DataMember]
        public string Data { get; set; }

        [DataMember]
        public string Login { get; set; }

        [DataMember]
        public string Realm { get; set; }

        /// <summary>
        /// Kept as a plain string; no date type or format is enforced here.
        /// </summary>
        [DataMember]
        public string Date { get; set; }

        /// <summary>
        /// Serialized object with additional attributes
        /// </summary>
        [DataMember]
        public string ExtendedData { get; set; }

        [DataMember]
        public string DelegatedUserLogin { get; set; }

        [DataMember]
        public int EventLevel { get; set; }
    }

    [DataContract]
    public class DssAuditRecordsRequest
    {
        /// <summary>
        /// StartPos and EndPos bound the slice of matching records being requested.
        /// </summary>
        [DataMember]
        public int StartPos { get; set; }

        [DataMember]
        public int EndPos { get; set; }

        [DataMember]
        public List<DssAuditFilter> Filters { get; set; }
    }

    [DataContract]
    public class DssAuditRecordsResponse
    {
        [DataMember]
        public IList<DssAuditRecord> Records { get; set; }

        /// <summary>
        /// AffectedCount - количество строк, удовлетворяющих условиям запроса
        /// </summary>
        [DataMember]
        public int AffectedCount { get; set; }

        /// <summary>
        /// TotalCount - общее количество строк в хранилище
        /// </summary>
        [DataMember]
        public int TotalCount { get; set; }
    }
}
