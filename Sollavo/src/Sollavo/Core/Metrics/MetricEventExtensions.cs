/*
 * Turns a stream of semantic-logging entries into MetricEvent objects and subscribes such a stream
 * to an Elasticsearch sink. Each entry's positional payload is paired with its schema's payload
 * names. The metricName and value fields are read into the event, and then each provider adds one
 * key/value pair. Any exception during conversion yields an empty MetricEvent instead of an error
 * on the stream.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Utility;
using Sollavo.Core.Metrics.SemanticLogging;
using Sollavo.Core.Metrics.Sinks;

namespace Sollavo.Core.Metrics
{
    [Obsolete("2015")]
    public static class MetricEventExtensions
    {
        public static IObservable<MetricEvent> DecorateWith(this IObservable<EventEntry> source,
            params IEventDataProvider[] providers)
        {
            return source.Convert(er => TryConvertToEventRecord(er, providers));
        }

        public static IObservable<MetricEvent> DecorateWith(this IObservable<EventEntry> source,
            IEnumerable<IEventDataProvider> providers)
        {
            return source.Convert(er => TryConvertToEventRecord(er, providers));
        }

        public static SinkSubscription<ElasticsearchSink> LogToElasticsearch(this IObservable<MetricEvent> eventStream,
            string instanceName,
            string connectionString,
            string index,
            string type,
            bool flattenPayload = true,
            TimeSpan? bufferingInterval = null,
            TimeSpan? onCompletedTimeout = null,
            int bufferingCount = 1000,
            int maxBufferSize = 30000)
        {
            // A null buffering interval falls back to the library's default interval, and a null
            // completion timeout falls back to an infinite wait. The returned object pairs the Rx
            // subscription with the sink instance.
            var s = new ElasticsearchSink(instanceName, connectionString, index, type, flattenPayload,
                bufferingInterval ?? Buffering.DefaultBufferingInterval, bufferingCount, maxBufferSize,
                onCompletedTimeout ?? Timeout.InfiniteTimeSpan);
            return new SinkSubscription<ElasticsearchSink>(eventStream.Subscribe(s), s);
        }

        static IObservable<TDest> Convert<TSource, TDest>(this IObservable<TSource> source,
            Func<TSource, TDest> converter)
        {
            return source.Select(converter);
        }

        static MetricEvent TryConvertToEventRecord(this EventEntry entry, IEnumerable<IEventDataProvider> providers)
        {
            try
            {
                var schema = entry.Schema;
                var payload = new Dictionary<string, object>();

                for (int i = 0; i < entry.Payload.Count; i++)
                {
                    // Payload values are positional, so index i is named by schema.Payload[i]. For
                    // example, names [metricName, value] with values ["cpu", 42] give {metricName:
                    // "cpu", value: 42}. The local dictionary is case-sensitive.
                    payload[schema.Payload[i]] = entry.Payload[i];
                }

                // Both metricName and value must be present: a missing key throws
                // KeyNotFoundException, which lands in the catch below. The schema payload is only
                // used here and is not copied into the event's Payload.
                var me = new MetricEvent
                {
                    Timestamp = entry.Timestamp,
                    Metric = System.Convert.ToString(payload["metricName"]),
                    Value = System.Convert.ToString(payload["value"])
                };

                // Only provider data go into Payload; a later provider overwrites an earlier one
                // with the same key, ignoring case.
                foreach (var p in providers)
                {
                    var kvp = p.GetAdditionalData();
                    me.Payload[kvp.Key] = kvp.Value;
                }

                return me;
            }
            catch (Exception)
            {
                // The placeholder has a default Timestamp and null Metric and Value.
                return new MetricEvent();
            }
        }
    }
}
