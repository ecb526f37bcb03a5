using Sollavo.Core.Matrix;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
    /// <summary>
    /// Macro call context that attaches to a current sheet - basically needed for 
    /// macro calls that occur in a script on load (since there's no `this`, and
    /// for ones that get over-ridden).
    /// </summary>
    public class SheetMacroCallContext : ISheetMacroCallContext
    {
        /// <container name="parameters">
        /// <param name="sheet">Sheet on top of which the call is being run.</param>
        /// <param name="range">The range (top left corner at least) on which the call is being run.</param>
        /// <param name="queuUntilAfterNextRecalc">Queue the request until after the next full recalc (i.e., after re-entrancy).</param>
        /// </container>
        public SheetMacroCallContext(ISheet sheet, MatrixRange range, bool queuUntilAfterNextRecalc)
        {
            // The three values are fixed at construction; the setters are private.
            QueuUntilAfterNextRecalc = queuUntilAfterNextRecalc;
            Sheet = sheet;
            Range = range;
        }

        /// <summary>
        /// Queue the request until after the next full recalc (i.e., after re-entrancy).
        /// </summary>
        public bool QueuUntilAfterNextRecalc
        {
            // When true, the call waits until the next full recalculation, so it does not run
            // during re-entrant evaluation.
            get; private set;
        }

        /// <summary>
        /// The sheet on top of which the macro call is taking place.
        /// </summary>
        public ISheet Sheet
        {
            get; private set;
        }

        /// <summary>
        /// The range (top left corner at least) on which the macro call is taking place.
        /// </summary>
        public MatrixRange Range
        {
            // Only the top-left corner of this range is guaranteed to be meaningful.
            get; private set;
        }
    }
}
