using System;
using System.Collections.Generic;
using Sollavo.Runtime.Calculation.Formulas;

namespace Sollavo.Runtime.Calculation
{
    /// <summary>
    /// Bit flags used as a tracking mask. All leaves out RegressionInfo, so that type has to be
    /// requested explicitly.
    /// </summary>
    [Flags]
    public enum RuntimeEventType
    {
        /// <summary>
        /// The none
        /// </summary>
        None = 0,
        /// <summary>
        /// The macro
        /// </summary>
        Macro = 1 << 0,
        /// <summary>
        /// The calculation
        /// </summary>
        Calculation = 1 << 1,
        /// <summary>
        /// The genevent
        /// </summary>
        Genevent = 1 << 2,
        /// <summary>
        /// The error
        /// </summary>
        Error = 1 << 3,
        /// <summary>
        /// The formset load
        /// </summary>
        FormsetLoad = 1 << 4,
        /// <summary>
        /// The regression information
        /// </summary>
        RegressionInfo = 1 << 5,
        /// <summary>
        /// The dropdownlist open
        /// </summary>
        DropListOpen = 1 << 6,
        /// <summary>
        /// All
        /// </summary>
        All = Macro | Calculation | Genevent | Error | FormsetLoad | DropListOpen,
    }

    /// <summary>
    /// Records runtime events filtered by EventMask. TrackEvent returns a scope, and disposing it
    /// marks the end of the event.
    /// </summary>
    public interface IRuntimeEventTracker
    {
        /// <summary>
        /// Records the event.
        /// </summary>
        void RecordEvent(RuntimeEvent rtEvent);

        /// <summary>
        /// Tracks the event.
        /// </summary>
        IDisposable TrackEvent(RuntimeEvent rtEvent);

        /// <summary>
        /// Gets the event mask.
        /// </summary>
        RuntimeEventType EventMask { get; }

        /// <summary>
        /// Gets the events.
        /// </summary>
        IEnumerable<RuntimeEvent> Events { get; }
    }

    /// <summary>
    /// Gives access to the runtime event tracker.
    /// </summary>
    public interface IHasRuntimeEventTracker
    {
        /// <summary>
        /// Gets the event tracker.
        /// </summary>
        IRuntimeEventTracker EventTracker { get; }
    }
}
