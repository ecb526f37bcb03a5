/*
 * Re-wraps semantic-logging entries as EventRecord objects that carry an extra concurrent
 * dictionary, filled from data providers as each entry passes through an observable stream. It
 * also offers helpers that subscribe such a stream to console, flat-file and rolling flat-file
 * sinks. Each helper builds the sink, subscribes it and returns the subscription and sink
 * together. Conversion copies the source entry's ids, message, payload, timestamp and schema
 * unchanged; only AdditionalPayload is new.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.Reactive.Linq;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Formatters;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Schema;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Sinks;

namespace Sollavo.Core.Metrics.SemanticLogging
{
    /// <summary>
    /// AdditionalPayload keys compare case-insensitively under the invariant culture, so "Host" and
    /// "host" name the same slot.
    /// </summary>
    public class EventRecord: EventEntry
    {
        public EventRecord(Guid sourceId, int eventId, string formattedMessage, System.Collections.ObjectModel.ReadOnlyCollection<object> payload, DateTimeOffset timestamp, EventSchema schema)
            : base(sourceId, eventId, formattedMessage, payload, timestamp, schema)
        {
            this.AdditionalPayload = new ConcurrentDictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);
        }

        public EventRecord(Guid sourceId, int eventId, string formattedMessage, System.Collections.ObjectModel.ReadOnlyCollection<object> payload, DateTimeOffset timestamp, Guid activityId, Guid relatedActivityId, EventSchema schema)
            : base(sourceId, eventId, formattedMessage, payload, timestamp, activityId, relatedActivityId, schema)
        {
            this.AdditionalPayload = new ConcurrentDictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);
        }
        public IDictionary<string, object> AdditionalPayload { get; private set; }
    }

    public static class EventRecordExtensions
    {
        public static IObservable<EventRecord> DecorateWith(this IObservable<EventEntry> source,
            params IEventDataProvider[] providers)
        {
            // The params form lets callers list providers inline. Both overloads call
            // GetAdditionalData on every provider once per entry, not once per stream.
            return source.Convert(er => TryConvertToEventRecord(er, providers));
        }

        public static IObservable<EventRecord> DecorateWith(this IObservable<EventEntry> source,
            IEnumerable<IEventDataProvider> providers)
        {
            return source.Convert(er => TryConvertToEventRecord(er, providers));
        }

        public static SinkSubscription<ConsoleSink> LogToConsole(this IObservable<EventRecord> eventStream,
            IEventTextFormatter formatter = null,
            IConsoleColorMapper colorMapper = null)
        {
            // A missing formatter or colour mapper defaults to the library's plain text formatter
            // and default console colour mapper.
            var s = new ConsoleSink(formatter ?? new EventTextFormatter(), colorMapper ?? new DefaultConsoleColorMapper());
            return new SinkSubscription<ConsoleSink>(eventStream.Subscribe(s), s);
        }

        public static SinkSubscription<FlatFileSink> LogToFlatFile(this IObservable<EventRecord> eventStream,
            string fileName,
            IEventTextFormatter formatter = null,
            bool isAsync = false)
        {
            // Null or empty names throw before any sink is created; a whitespace-only name passes
            // this check.
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException("File name is a required parmater.", "fileName");
            }

            var s = new FlatFileSink(fileName, formatter ?? new EventTextFormatter(), isAsync);
            return new SinkSubscription<FlatFileSink>(eventStream.Subscribe(s), s);
        }

        public static SinkSubscription<RollingFlatFileSink> LogToRollingFlatFile(this IObservable<EventRecord> eventStream,
            string fileName,
            int rollSizeKB,
            string timestampPattern,
            RollFileExistsBehavior rollFileExistsBehavior,
            RollInterval rollInterval,
            IEventTextFormatter formatter = null,
            int maxArchivedFiles = 0,
            bool isAsync = false)
        {
            // Unlike the plain flat-file helper, this check also rejects whitespace-only names.
            if (string.IsNullOrWhiteSpace(fileName))
            {
                throw new ArgumentException("File name is a required parmater.", "fileName");
            }

            var s = new RollingFlatFileSink(fileName, rollSizeKB, timestampPattern, rollFileExistsBehavior,
                rollInterval, maxArchivedFiles, formatter ?? new EventTextFormatter(), isAsync);
            return new SinkSubscription<RollingFlatFileSink>(eventStream.Subscribe(s), s);
        }

        static IObservable<TDest> Convert<TSource, TDest>(this IObservable<TSource> source,
            Func<TSource, TDest> converter)
        {
            return source.Select(converter);
        }

        static EventRecord TryConvertToEventRecord(this EventEntry entry, IEnumerable<IEventDataProvider> providers)
        {
            // There is no try/catch here, unlike the MetricEvent converter, so an exception from a
            // provider surfaces through Select as OnError to subscribers.
            var re = new EventRecord(entry.ProviderId, entry.EventId, entry.FormattedMessage,
                entry.Payload, entry.Timestamp, entry.ActivityId,
                entry.RelatedActivityId, entry.Schema);

            foreach (var p in providers)
            {
                var kvp = p.GetAdditionalData();
                // A later provider overwrites an earlier one's value for the same key.
                re.AdditionalPayload[kvp.Key] = kvp.Value;
            }

            return re;
        }
    }
}
