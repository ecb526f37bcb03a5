using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using System;
using System.Linq;
using System.Windows;

namespace Sollavo.Runtime.Controls.TickMarks
{
    public static class CellElementExtensions
    {
        /// <summary>
        /// Decides whether the tick mark sits at the right edge. That happens for right alignment,
        /// or for general (auto) alignment when the cell holds a non-empty string.
        /// </summary>
        private static bool GoRight(this CellElement cell)
        {
            if (cell.CellFormat.HorizontalAlignment is Sollavo.Runtime.Presentation.HorizontalAlignment.Right)
                return true;

            if (cell.CellFormat.HorizontalAlignment is Sollavo.Runtime.Presentation.HorizontalAlignment.General &&
                cell.BoundCell.Value.IsString &&
                !cell.BoundCell.Value.AsString.IsNullOrEmpty())
                return true;

            return false;
        }

        public static Rect GetTickMarkPosition(this CellElement cell)
        {
            // The icon is a square of at most 16 units, shrunk to fit shorter cells. It is centred
            // vertically. For example, a cell 10 high at top 100 gives a 10 by 10 icon at top 100.
            var imageHeight = Math.Min(16d, cell.Height);
            return new Rect(
                GoRight(cell) ? cell.Left + cell.Width - imageHeight : cell.Left,
                cell.Top + (cell.Height - imageHeight) / 2d,
                imageHeight,
                imageHeight
            );
        }
    }
}
