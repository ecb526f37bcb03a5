using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
    /// <summary>
    /// Lightweight visitor to get a list of strings, within a specified value of possible value types.
    /// Considers arrays, lists, values and single references, i.e.: arrays can be full arrays
    /// or a collection of cells from a parameter/name. Empty values are included only when requested.
    /// </summary>
    public class ResolveTextList : RuntimeValueVisitorWithStateResolvedText<IRuntimeValueContext, IList<string>, bool>
    {
        private readonly bool _visitRanges;
        private readonly bool _visitLists;
        private readonly bool _visit1DVerticalArrays;
        private readonly bool _visit1DHorizontalArrays;
        private readonly bool _visitFullArrays;
        private readonly bool _includeEmpty;

        /// <summary>Visitor that includes null and empty values in results.</summary>
        public static IRuntimeValueVisitorWithState<IRuntimeValueContext, IList<string>, bool> Visitor =
            new ResolveTextList(true, true, true, true, true, true);

        /// <summary>Visitor that excludes all empty values from results.</summary>
        public static IRuntimeValueVisitorWithState<IRuntimeValueContext, IList<string>, bool> VisitorExcludeEmpty =
            new ResolveTextList(true, true, true, true, true, false);

        /// <summary>Resolves single strings or list of strings, with possibility of 1D/2D arrays/refs. Null values are included in the result.</summary>
        public static IList<string> Resolve(IRuntimeValueContext context, Variant value)
        {
            var list = new List<string>();
            // A false result means some item could not be taken as text, and the caller then gets
            // null rather than a partial list. Items already added before the failure are
            // discarded with the local list.
            if (!value.Accept(context, list, Visitor))
            {
                return null;
            }

            return list;
        }

        /// <summary>Resolves single strings or list of strings, with possibility of 1D/2D arrays/refs. Empty and null values are not included in the result.</summary>
        public static IList<string> ResolveExcludeEmpty(IRuntimeValueContext context, Variant value)
        {
            var list = new List<string>();
            // Same contract as Resolve, but empty and null strings are skipped, so an all-empty
            // range gives an empty list rather than null.
            if (!value.Accept(context, list, VisitorExcludeEmpty))
            {
                return null;
            }

            return list;
        }

        public ResolveTextList(bool visitRanges, bool visitLists, bool visit1DVerticalArrays,
            bool visit1DHorizontalArrays, bool visitFullArrays, bool includeEmpty)
        {
            _visitRanges = visitRanges;
            _visitFullArrays = visitFullArrays;
            _visit1DHorizontalArrays = visit1DHorizontalArrays;
            _visit1DVerticalArrays = visit1DVerticalArrays;
            _visitLists = visitLists;
            _includeEmpty = includeEmpty;
        }

        /// <summary>
        /// Any error anywhere in the value fails the whole resolve, so one error cell in a range
        /// makes Resolve return null.
        /// </summary>
        public override bool Visit(IRuntimeValueContext context, IList<string> state, CalcValueError value)
        {
            return false;
        }

        protected override bool VisitCellRange(IRuntimeValueContext context, IList<string> state, 
            ISheet sheet, MatrixRange range)
        {
            if (!_visitRanges)
            {
                return false;
            }

            // All() stops at the first failing cell, so later cells are never visited. Strings
            // from cells before the failure stay in the state list.
            return sheet.SpreadsheetCells.ItemsInRange(range).Select(cell =>
                cell.Value.Accept(context, state, this)).All(success => success);
        }

        public override bool Visit(IRuntimeValueContext context, IList<string> state, IValueArray value)
        {
            // A 1x1 array passes either 1D test. A 3x1 array passes only the vertical test, so
            // with that flag off and full arrays off it is rejected.
            if (!(_visitFullArrays ||
                  (_visit1DVerticalArrays && value.NumCols == 1) ||
                  (_visit1DHorizontalArrays && value.NumRows == 1)))
            {
                return false;
            }

            // Items are added in the order the array enumerates them, and the walk stops at the
            // first item that fails.
            return value.Items.Select(v => v.Accept(context, state, this)).All(success => success);
        }

        public override bool Visit(IRuntimeValueContext context, IList<string> state, IEnumerable<Variant> valueList)
        {
            if (!_visitLists)
            {
                return false;
            }

            return valueList.Select(v => v.Accept(context, state, this)).All(success => success);
        }

        public override bool Visit(IRuntimeValueContext context, IList<string> state, string value)
        {
            // Null and empty strings count as success even when excluded, so skipping them never
            // fails the resolve.
            if (_includeEmpty || !string.IsNullOrEmpty(value))
            {
                state.Add(value);
            }

            return true;
        }
    }
}
