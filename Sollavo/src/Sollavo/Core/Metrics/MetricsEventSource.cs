/*
 * Defines a singleton event source that writes metric readings, with one event for long values and
 * one for string values, each tagged with the metric name.
 */
using System;
using System.Diagnostics.Tracing;

namespace Sollavo.Core.Metrics
{
    [EventSource(Name = "MELRILIX-SOLLAVO-METRICS")]
    public class MetricsEventSource: EventSource
    {
        /// <summary>
        /// Lazy builds the single instance on first access to Log, and the default Lazy mode is
        /// thread-safe.
        /// </summary>
        private static readonly Lazy<MetricsEventSource> Instance = new Lazy<MetricsEventSource>();
        
        public static MetricsEventSource Log
        {
            get { return Instance.Value; }
        }
        /// <summary>
        /// The id passed to WriteEvent must equal the Event attribute's id, and the arguments must
        /// follow the parameter order, or the emitted event won't match its declaration.
        /// </summary>
        const int LongMetricsId = 2;
        
        [Event(LongMetricsId, Level = EventLevel.Informational, Message = "Metric:{0} Value:{1}")]
        public void ReportLongMetric(string metricName, long value)
        {
            if (IsEnabled())
                WriteEvent(LongMetricsId, metricName, value);
        }

        const int StringMetricsId = 3;

        [Event(StringMetricsId, Level = EventLevel.Informational, Message = "Metric:{0} Value:{1}")]
        public void ReportStringMetric(string metricName, string value)
        {
            if (IsEnabled())
                WriteEvent(StringMetricsId, metricName, value);
        }
    }
}
