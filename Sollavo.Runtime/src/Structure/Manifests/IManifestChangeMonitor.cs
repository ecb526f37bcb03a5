/*
 * Declares a signal for manifest changes: callers announce a change, and subscribers observe it.
 */
using Prism.Events;
using Sollavo.Core.Storage;
using System;
using System.Reactive;

namespace Sollavo.Runtime.Structure.Manifests
{
    public interface IManifestChangeMonitor
    {
        /// <summary>
        /// Unit values carry no data; each one only marks that a change happened.
        /// </summary>
        IObservable<Unit> ManifestChanged { get; }

        /// <summary>
        /// Raises ManifestChanged for subscribers.
        /// </summary>
        void NotifyManifestChanged();
    }
}
