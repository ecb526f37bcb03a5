using System;
using System.Diagnostics;
using Sollavo.Core.Extensions;
using Sollavo.Runtime.Calculation.Ast;

namespace Sollavo.Runtime.Calculation
{
    /// <summary>
    /// Flags that may be combined, for example Calculating | FullRecalc is 3 during a forced full
    /// recalculation.
    /// </summary>
    [Flags]
    public enum CalcEngineState { Idle = 0, Calculating = 1, FullRecalc = 2 }

    public enum CalcEngineTrigger { Automatic, Background, Manual }

    /// <summary>
    /// Runs recalculation over a context in the foreground or the background, with cancellation,
    /// and publishes completion through Recalculated.
    /// </summary>
    public interface ICalculationEngine
    {
        /// <summary>
        /// Gets the state.
        /// </summary>
        CalcEngineState State { get; }

        /// <summary>
        /// Gets a value indicating whether [disable input optimizations].
        /// </summary>
        /// <value>
        /// <c>true</c> if [disable input optimizations]; otherwise, <c>false</c>.
        /// </value>
        bool DisableInputOptimizations{ get; }

        /// <summary>
        /// Recalculates the specified core context.
        /// </summary>
        void Recalculate(ICalculationContext coreContext, bool forceFullRecalc);

        /// <summary>
        /// Backgrounds the recalculate.
        /// </summary>
        void BackgroundRecalculate(ICalculationContext coreContext, bool forceFullRecalc, Action callback);

        /// <summary>
        /// Cancels the recalc.
        /// </summary>
        void CancelRecalc();

        /// <summary>
        /// Gets the recalculated.
        /// </summary>
        IObservable<UnusedType> Recalculated { get; }

        /// <summary>
        /// Determines whether the specified element is circular.
        /// </summary>
        bool IsCircular(CalculationNode el);
    }
}
