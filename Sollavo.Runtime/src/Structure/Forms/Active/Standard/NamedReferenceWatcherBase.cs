/*
 * Keeps, for each uniform id, the list of observables that asked to watch it, so that the per-id
 * watch starts when the first observable arrives and stops when the last one leaves. Derived
 * classes supply the per-id StartWatching and StopWatching hooks, and the observable overloads
 * only keep the lists and call those hooks. OnNext routes an incoming named reference to every
 * observable registered under its UniformId.
 */
using System.Linq;
using System.Collections.Generic;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;
namespace Sollavo.Runtime.Structure.Forms.Active.Standard {
    public abstract class NamedReferenceWatcherBase : RefCountedWatcher<INamedReference, IEnumerable<IUniformId>>{
        /// <summary>
        /// Keys are compared with UniformIdEqualityComparer, so ids that it treats as equal share
        /// one list and one underlying watch.
        /// </summary>
        private readonly Dictionary<IUniformId, IList<RefCountedObservable<INamedReference,IEnumerable<IUniformId>>>> _watched=new Dictionary<IUniformId, IList<RefCountedObservable<INamedReference, IEnumerable<IUniformId>>>>(new UniformIdEqualityComparer());
        
        protected abstract void StopWatching(IUniformId toWatch);
        protected abstract void StartWatching(IUniformId toWatch);
        public override void StartWatching(RefCountedObservable<INamedReference, IEnumerable<IUniformId>> namedReferenceObservable) {
            // Null ids are skipped. An id listed twice by the same observable adds that observable
            // twice, and only the first addition, which takes the list from zero to one entry,
            // starts the watch.
            foreach (var wi in namedReferenceObservable.WhatToWatch.WhereNotNull()) {
                var list=_watched.GetOrAdd(wi,()=>new List<RefCountedObservable<INamedReference, IEnumerable<IUniformId>>>());
                list.Add(namedReferenceObservable);
                if (list.Count == 1) {
                    StartWatching(wi);
                }
            }
        }

        public override void StopWatching(RefCountedObservable<INamedReference, IEnumerable<IUniformId>> namedReferenceObservable)
        {
            foreach (var wi in namedReferenceObservable.WhatToWatch.WhereNotNull()) {
                var list=_watched.GetOrAdd(wi,()=>new List<RefCountedObservable<INamedReference, IEnumerable<IUniformId>>>());
                list.Remove(namedReferenceObservable);
                // Once the last observable has left, the underlying watch stops and the entry is
                // dropped, so OnNext no longer finds that id.
                if (list.Count == 0) {
                    StopWatching(wi);
                    _watched.Remove(wi);
                }
            }
        }

        public override void OnNext(INamedReference namedReference) {
            // Names with no registered observers are ignored.
            if (_watched.TryGetValue(namedReference.UniformId, out var list)) {
                foreach (var obs in list) {
                    obs.OnNext(namedReference);
                }
            }
        }
    }
}
