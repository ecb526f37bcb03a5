/*
 * Collects int values from a value into a caller-supplied list and returns false as soon as an
 * element is an error or is otherwise not accepted. Five flags decide which containers may be
 * walked: cell ranges, lists, one-column arrays, one-row arrays and arrays of any shape. The
 * static helpers pass a fresh list through the visit and return null on failure, so a partly
 * filled list never reaches the caller.
 */
using Sollavo.Runtime.Calculation.Values.Arrays;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
    public class ResolveIntegerList : RuntimeValueVisitorWithStateResolvedInt<IRuntimeValueContext, IList<int>, bool>
    {
        private readonly bool _visitRanges;
        private readonly bool _visitLists;
        private readonly bool _visit1DVerticalArrays;
        private readonly bool _visit1DHorizontalArrays;
        private readonly bool _visitFullArrays;

        /// <summary>
        /// Allows every container kind, so lists and ranges inside lists are flattened in visiting
        /// order.
        /// </summary>
        public static IList<int> ResolveFull(IRuntimeValueContext context, Variant value)
        {
            var result = new List<int>();
            var success = value.Accept(context, result, Visitor);
            if (!success)
            {
                return null;
            }
            return result;
        }

        /// <summary>
        /// Accepts a plain int or a single-column array only; a range, a list or a one-row array
        /// fails and gives null.
        /// </summary>
        public static IList<int> Resolve1DVerticalArray(IRuntimeValueContext context, Variant value)
        {
            var result = new List<int>();
            var success = value.Accept(context, result, Visitor1DVerticalArray);
            if (!success)
            {
                return null;
            }
            return result;
        }

        public static IRuntimeValueVisitorWithState<IRuntimeValueContext, IList<int>, bool> Visitor = new ResolveIntegerList(true, true, true, true, true);
        public static IRuntimeValueVisitorWithState<IRuntimeValueContext, IList<int>, bool> Visitor1DVerticalArray = new ResolveIntegerList(false, false, true, false, false);

        public ResolveIntegerList(bool visitRanges, bool visitLists, bool visit1DVerticalArrays, bool visit1DHorizontalArrays, bool visitFullArrays)
        {
            _visitRanges = visitRanges;
            _visitFullArrays = visitFullArrays;
            _visit1DHorizontalArrays = visit1DHorizontalArrays;
            _visit1DVerticalArrays = visit1DVerticalArrays;
            _visitLists = visitLists;
        }

        /// <summary>
        /// An error anywhere fails the whole resolution.
        /// </summary>
        public override bool Visit(IRuntimeValueContext context, IList<int> state, CalcValueError value)
        {
            return false;
        }

        protected override bool VisitCellRange(IRuntimeValueContext context, IList<int> state, ISheet sheet, MatrixRange range)
        {
            if (!_visitRanges)
            {
                return false;
            }
            var cells = sheet.SpreadsheetCells.ItemsInRange(range);
            // Select is lazy and All stops at the first false, so cells after a failing cell are
            // never visited and add nothing to the list.
            return cells.Select(cell => cell.Value.Accept(context, state, this)).All(success => success);
        }


        /// <summary>
        /// With full arrays allowed, any shape passes. Otherwise a 3x1 array passes only in
        /// vertical mode (NumCols == 1), and a 1x3 array only in horizontal mode.
        /// </summary>
        public override bool Visit(IRuntimeValueContext context, IList<int> state, IValueArray value)
        {
            if (_visitFullArrays ||
                (_visit1DVerticalArrays && value.NumCols == 1) ||
                (_visit1DHorizontalArrays && value.NumRows == 1))
            {
                foreach (var element in value.Items)
                {
                    // The first element that is an error or not an int fails the whole array.
                    if (!element.Accept(context, state, this))
                    {
                        return false;
                    }
                }
                return true;
            }

            return false;
        }

        public override bool Visit(IRuntimeValueContext context, IList<int> state, IEnumerable<Variant> valueList)
        {
            if (!_visitLists)
            {
                return false;
            }
            return valueList.Select(v => v.Accept(context, state, this)).All(success => success);
        }

        /// <summary>
        /// Only this overload adds to the list; every container path ends here for each int it
        /// reaches.
        /// </summary>
        public override bool Visit(IRuntimeValueContext context, IList<int> state, int value)
        {
            state.Add(value);
            return true;
        }
    }
}
