/*
 * Times a scope: the stopwatch starts when the object is constructed, and Dispose stops it and
 * hands it to the callback, which is how Measure reports elapsed time around a using block.
 */
using System;
using System.Diagnostics;

namespace Sollavo.Core.Diagnostics
{
    /// <summary>
    /// Used for IDisposable class used in <see cref="Measure.Time(System.Action,System.Action{Stopwatch},int)"/>
    /// </summary>
    internal class MeasureReporterForTime : IDisposable
    {
        private readonly Action<Stopwatch> _reportResults;
        private readonly Stopwatch _watch;

        public MeasureReporterForTime(Action<Stopwatch> reportResults)
        {
            _reportResults = reportResults;
            _watch = new Stopwatch();
            _watch.Start();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            if (_watch == null)
            {
                return;
            }

            _watch.Stop();

            if (_reportResults == null)
            {
                return;
            }

            // No disposed flag is kept, so a second Dispose stops the already stopped watch and
            // invokes the callback again with the same elapsed time.
            _reportResults.Invoke(_watch);
        }
    }
}
