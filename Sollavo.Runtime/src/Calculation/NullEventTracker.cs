/*
 * A do-nothing tracker. It records nothing, reports no events, returns an empty disposable from
 * TrackEvent and keeps its mask at None whatever is assigned. Default is a shared instance.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;

namespace Sollavo.Runtime.Calculation
{
    public class NullEventTracker : IRuntimeEventTracker
    {
        public static readonly IRuntimeEventTracker Default = new NullEventTracker();

        public IEnumerable<RuntimeEvent> Events
        {
            get { yield break; } 
        }

        public void RecordEvent(RuntimeEvent rtEvent)
        {
        }

        public IDisposable TrackEvent(RuntimeEvent rtEvent)
        {
            return Disposable.Empty;
        }

        public RuntimeEventType EventMask { get { return RuntimeEventType.None; } set {} }
    }
}
