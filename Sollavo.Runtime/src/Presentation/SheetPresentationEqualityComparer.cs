/*
 * Decides whether two sheet presentations hold the same content, checking the scalar properties
 * first and returning false at the first difference. Merged ranges and spreadsheet cells are
 * compared as given. Positioned cells and graphics are first sorted with their own CompareTo and
 * then compared element by element. Row and column formats are compared last through
 * FormatSpansComparer.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Presentation
{
    public class SheetPresentationEqualityComparer : IEqualityComparer<ISheetPresentation>
    {
        public bool Equals(ISheetPresentation left, ISheetPresentation right)
        {
            if (left.Name != right.Name)
                return false;
            if (left.Height != right.Height)
                return false;
            if (left.Width != right.Width)
                return false;
            if (left.Index != right.Index)
                return false;
            if (!left.MergedRanges.SequenceEqual(right.MergedRanges, (l, r) => l.CompareTo(r) == 0))
                return false;
            if (!left.SpreadsheetCells.IsEqualTo(right.SpreadsheetCells, (l, r) => l.CompareTo(r) == 0))
                return false;
            // Both sides are sorted by the same comparer, so two sheets listing the same cells in
            // different orders still compare equal.
            var cellComparer = Comparer<IPositionedCellPresentation>.Create((l, r) => l.CompareTo(r));
            // ComparisonDebug.Enabled is off only while the two lists are sorted, and it is turned
            // back on before the element-wise comparison below.
            ComparisonDebug.Enabled = false;
            var leftCells = left.PositionedCells.OrderBy(k => k, cellComparer).ToList();
            var rightCells = right.PositionedCells.OrderBy(k => k, cellComparer).ToList();
            ComparisonDebug.Enabled = true;
            if (!leftCells.SequenceEqual(rightCells, (l, r) => l.CompareTo(r) == 0))
                return false;
            var flexSheetGraphicComparer = Comparer<IGraphic>.Create((l, r) => l.CompareTo(r));
            ComparisonDebug.Enabled = false;
            var leftGraphics = left.Graphics.OrderBy(k => k, flexSheetGraphicComparer).ToList();
            var rightGraphics = right.Graphics.OrderBy(k => k, flexSheetGraphicComparer).ToList();
            ComparisonDebug.Enabled = true;
            if (!leftGraphics.SequenceEqual(rightGraphics, (l, r) => l.CompareTo(r) == 0))
                return false;
            if (FormatSpansComparer<RowFormat>.Default.Compare(left.RowFormats, right.RowFormats) != 0)
                return false;
            if (FormatSpansComparer<ColFormat>.Default.Compare(left.ColFormats, right.ColFormats) != 0)
                return false;
            return true;
        }

        /// <summary>
        /// Shared instance; the comparer holds no state, so one instance serves every caller.
        /// </summary>
        public static readonly SheetPresentationEqualityComparer Default = new SheetPresentationEqualityComparer();

        /// <summary>
        /// Uses the sheet index, which is the same for any two sheets that Equals finds equal.
        /// </summary>
        public int GetHashCode(ISheetPresentation obj)
        {
            return obj.Index;
        }
    }
}
