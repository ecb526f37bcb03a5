using System;
using System.Collections.Generic;
using Sollavo.Core.Matrix;

namespace Sollavo.Core.Layout
{
	/// <summary>
	/// The row heights and column widths of a sheet as a matrix view lays it out, with its
	/// expanded sections.
	/// </summary>
	public interface IMatrixLayoutDimensions : IHasRowsAndColumns, IHasExpandedSections
	{
		IEnumerable<RowColDimension> RowHeights { get; }

		IEnumerable<RowColDimension> ColumnWidths { get; }

		bool ShowHiddenRowsAndColumns { get; set; }

		bool UsePrintTheseRows { get; set; }

		ViewPosId GetViewPosIdFromPresentationPos(MatrixPos pos, int recordNum = 0);

		/// <summary>
		/// Fires with this object whenever a height, width or section changes.
		/// </summary>
		IObservable<IMatrixLayoutDimensions> Changed { get; }

		void Clear();
	}
}
