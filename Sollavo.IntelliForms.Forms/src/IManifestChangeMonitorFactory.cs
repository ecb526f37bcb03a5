using System;
using System.Reactive;
using Sollavo.Runtime.Structure.Manifests;

namespace Sollavo.IntelliForms.Forms
{
    /// <summary>
    /// Returns a manifest change monitor for a single tax year.
    /// </summary>
    public interface IManifestChangeMonitorFactory
    {
        IManifestChangeMonitor GetChangeMonitor(int year);

        /// <summary>
        /// The changes of every year's monitor, also of one made after subscribing.
        /// </summary>
        IObservable<Unit> ManifestChanged { get; }
    }
}
