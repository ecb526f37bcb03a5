using System.Collections.Concurrent;
using System.ComponentModel.Composition;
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

        public IManifestChangeMonitor GetChangeMonitor(int year)
        {
            return _monitors.GetOrAdd(year, y => new LocalManifestChangeMonitor());
        }
    }
}
