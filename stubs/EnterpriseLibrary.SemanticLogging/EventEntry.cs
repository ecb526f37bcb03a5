// A stand-in for EventEntry of EnterpriseLibrary.SemanticLogging, which no registry here serves.
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Schema;

namespace Microsoft.Practices.EnterpriseLibrary.SemanticLogging
{
    /// <summary>
    /// One logged event: its schema, message, payload values and when it happened.
    /// </summary>
    public class EventEntry
    {
        public EventEntry(Guid sourceId, int eventId, string formattedMessage, ReadOnlyCollection<object> payload, DateTimeOffset timestamp, EventSchema schema)
            : this(sourceId, eventId, formattedMessage, payload, timestamp, Guid.Empty, Guid.Empty, schema)
        {
        }

        public EventEntry(Guid sourceId, int eventId, string formattedMessage, ReadOnlyCollection<object> payload, DateTimeOffset timestamp,
            Guid activityId, Guid relatedActivityId, EventSchema schema)
        {
            ProviderId = sourceId;
            EventId = eventId;
            FormattedMessage = formattedMessage;
            Payload = payload ?? new ReadOnlyCollection<object>(new object[0]);
            Timestamp = timestamp;
            ActivityId = activityId;
            RelatedActivityId = relatedActivityId;
            Schema = schema;
        }

        public Guid ProviderId { get; }

        public int EventId { get; }

        public string FormattedMessage { get; }

        public ReadOnlyCollection<object> Payload { get; }

        public DateTimeOffset Timestamp { get; }

        public Guid ActivityId { get; }

        public Guid RelatedActivityId { get; }

        public EventSchema Schema { get; }

        /// <summary>
        /// The timestamp in the given .NET format, or round-trip ("o") when none is given.
        /// </summary>
        public string GetFormattedTimestamp(string format)
        {
            return Timestamp.ToString(string.IsNullOrWhiteSpace(format) ? "o" : format, CultureInfo.InvariantCulture);
        }
    }
}
