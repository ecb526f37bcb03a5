using System;
using System.Collections.Concurrent;
using System.ComponentModel.Composition;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Sollavo.Runtime.Structure.Manifests;

namespace Sollavo.IntelliForms.Forms
{
    /// <summary>
    /// One in-process change monitor per tax year, made on first request and kept, so that the
    /// updater that changes a year's manifest and the manifest server that reads it share it.
    /// </summary>
    [Export(typeof(IManifestChangeMonitorFactory))]
    public class ManifestChangeMonitorFactory : IManifestChangeMonitorFactory
    {
        private readonly ConcurrentDictionary<int, IManifestChangeMonitor> _monitors = new ConcurrentDictionary<int, IManifestChangeMonitor>();
        private readonly Subject<Unit> _manifestChanged = new Subject<Unit>();

        public IManifestChangeMonitor GetChangeMonitor(int year)
        {
            return _monitors.GetOrAdd(year, y =>
            {
                var monitor = new LocalManifestChangeMonitor();
                monitor.ManifestChanged.Subscribe(_manifestChanged.OnNext);
                return monitor;
            });
        }

        // The years' updates run side by side, so their changes are handed on one at a time.
        public IObservable<Unit> ManifestChanged => _manifestChanged.Synchronize();
    }
}
