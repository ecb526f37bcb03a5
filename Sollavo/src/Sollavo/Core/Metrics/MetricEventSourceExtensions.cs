/*
 * Returns a handle that reports elapsed milliseconds for a metric when disposed, or a no-op handle
 * when logging is disabled.
 */
using System;
using System.Reactive.Disposables;

namespace Sollavo.Core.Metrics
{
    public static class MetricEventSourceExtensions
    {
        public static IDisposable ReportMetricTime(this MetricsEventSource log, string metricName)
        {
            if (!log.IsEnabled())
                return Disposable.Empty;

            return new MetricsTimeDuration(log, metricName);
        }
    }
}
