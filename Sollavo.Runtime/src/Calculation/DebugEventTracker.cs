/*
 * A no-op IRuntimeEventTracker: recorded events are discarded, tracked scopes get an empty
 * disposable, and Events always yields nothing.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;

namespace Sollavo.Runtime.Calculation
{
	public class DebugEventTracker :IRuntimeEventTracker
	{
		/// <summary>
		/// The shared instance's mask admits every event type, yet nothing is stored.
		/// </summary>
		public static readonly IRuntimeEventTracker Default = new DebugEventTracker { EventMask = RuntimeEventType.All};

		public void RecordEvent(RuntimeEvent rtEvent)
		{

		}

		public IDisposable TrackEvent(RuntimeEvent rtEvent)
		{	
			return Disposable.Empty;
		}

		public RuntimeEventType EventMask { get; set; }
		public IEnumerable<RuntimeEvent> Events
		{
			get { yield break; } 
		}
	}
}
