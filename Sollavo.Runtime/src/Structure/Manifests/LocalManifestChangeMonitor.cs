/*
 * Lets local code announce that a manifest changed: each NotifyManifestChanged call pushes one
 * Unit to ManifestChanged subscribers. Dispose completes and disposes the subject only once. After
 * that, notifications are ignored instead of reaching a disposed Rx subject, which would throw.
 */
using System;
using System.Reactive;
using System.Reactive.Subjects;

namespace Sollavo.Runtime.Structure.Manifests
{
    public class LocalManifestChangeMonitor : IManifestChangeMonitor, IDisposable
    {
        private bool _disposed;
        private readonly Subject<Unit> _manifestChanged;

        public LocalManifestChangeMonitor()
        {
            _disposed = false;
            _manifestChanged = new Subject<Unit>();
        }

        public IObservable<Unit> ManifestChanged => _manifestChanged;

        public void NotifyManifestChanged()
        {
            if (_disposed)
            {
                return;
            }

            _manifestChanged.OnNext(new Unit());
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            _manifestChanged.OnCompleted();
            _manifestChanged.Dispose();
        }
    }
}
