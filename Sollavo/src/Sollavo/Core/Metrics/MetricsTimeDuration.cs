/*
 * Measures wall-clock time from construction to disposal with a stopwatch and reports it in whole
 * milliseconds as a long metric.
 */
using System;
using System.Diagnostics;

namespace Sollavo.Core.Metrics
{
    internal sealed class MetricsTimeDuration: IDisposable
    {
        private readonly MetricsEventSource _log;
        private readonly string _metricName;
        private readonly Stopwatch _watch;

        public MetricsTimeDuration(MetricsEventSource log, string metricName)
        {
            _log = log;
            _metricName = metricName;

            _watch = new Stopwatch();
            _watch.Start();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if(!disposing)
                return;
                
            if(_watch == null)
                return;

            _watch.Stop();

            // Each Dispose call writes an event. A second call repeats the first reading, because
            // the stopped watch no longer advances.
            _log.ReportLongMetric(_metricName, _watch.ElapsedMilliseconds);                    
        }
    }
}
