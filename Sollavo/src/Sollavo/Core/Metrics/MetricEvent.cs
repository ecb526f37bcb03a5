/*
 * Holds one metric reading: a timestamp, the metric name and value as strings, and a
 * case-insensitive dictionary of extra named data.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.Core.Metrics
{
    public class MetricEvent
    {
        public MetricEvent()
        {
            this.Payload = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }

        public DateTimeOffset Timestamp;
        public string Metric;
        public string Value;
        public IDictionary<string, object> Payload { get; private set; }
    }
}
