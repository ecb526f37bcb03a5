using System;
using System.Collections.Generic;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Presentation
{
	/// <summary>
	/// A page in a Form. In terms of the actual Visual Basic forms represents a line of forms and is tab-accessible
	/// With controls on it.
	/// </summary>
	public interface ISheetPresentation : INavigableChild<IFormPresentation, string, string>
	{

		/// <summary>
		/// Id
		/// </summary>
		string Name { get; set; }

		/// <summary>
		/// The form
		/// </summary>
		IFormPresentation Form { get; }

		/// <summary>
		/// Index
		/// </summary>
		int Index { get; set; }

		/// <summary>
		/// Calc7/Calc8 only, limits the tab order on a sheet.
		/// </summary>
		MatrixRange SheetLimit { get; set; }

		/// <summary>
		/// Page height
		/// </summary>
		Dimension Height { get; set; }

		/// <summary>
		/// Page width
		/// </summary>
		Dimension Width { get; set; }

		/// <summary>
		/// Sheet tab order, bounded by SheetLimit in the configurations that use it.
		/// </summary>
		TabOrder TabOrder { get; set; }

		/// <summary>
		/// The print areas for legacy.exe
		/// </summary>
		IItemProvider<string, ISheetPrintArea> PrintAreas { get; }

		/// <summary>
		/// Despite the name this holds a MatrixPos, a single position.
		/// </summary>
		MatrixPos PrintTheseRows { get; set; }

		IFormatSpans<RowFormat> RowFormats { get; }

		IFormatSpans<ColFormat> ColFormats { get; }

		/// <summary>
		/// Row and column bindings.
		/// </summary>
		IEnumerable<RowColVisibilityBinding> RowColBindings { get; }

		/// <summary>
		/// sections
		/// </summary>
		IItemProvider<string, ISheetSection> ExpandableSections { get; }

		// Merges

		/// <summary>
		/// Ranges of cells in the form that are merged. Cells that remain unmerged are excluded.
		/// Only merged cell ranges are returned (i.e. there are always 2 or more cells in the range).
		/// </summary>
		System.Collections.Generic.IEnumerable<MatrixRange> MergedRanges { get; }

		/// <summary>
		/// Grid cells; PositionedCells are the free-placed ones, and AllCells covers both.
		/// </summary>
		IMatrix<IMatrixCellPresentation> SpreadsheetCells { get; }

		IEnumerable<IPositionedCellPresentation> PositionedCells { get; }

		IEnumerable<ICellPresentation> AllCells { get; }

		IEnumerable<IGraphic> Graphics { get; }

		/// <summary>
		/// Merge takes a range; Unmerge takes any position and affects the merged range containing
		/// it.
		/// </summary>
		void Merge( MatrixRange range );
		void Unmerge( MatrixPos position );

		void AddRowColVisibilityBinding( RowColVisibilityBinding binding );
		void RemoveRowColVisibilityBinding( RowColVisibilityBinding binding );

		ITextGraphic CreateTextGraphic();
		ILineGraphic CreateLineGraphic();
		IImageGraphic CreateImageGraphic();
		IBarcodeGraphic CreateBarcodeGraphic();

		IPositionedCellPresentation CreatePositionedCell();

		/// <summary>
		/// Emits a cell whenever a cell inside one of the watched ranges changes.
		/// </summary>
		IObservable<IMatrixCellPresentation> MatrixCellChanges( IEnumerable<MatrixRange> toWatch );

		IObservable<IPositionedCellPresentation> PositionedCellChanges();

		

		/// <summary>
		/// Row and column indexes where printed pages break.
		/// </summary>
		IEnumerable<int> RowPageBreaks { get; set; }
		IEnumerable<int> ColPageBreaks { get; set; }

		/// <summary>
		/// Each tuple gives a range and the border drawn along that edge of the range.
		/// </summary>
		IEnumerable<Tuple<MatrixRange, ICellBorder>> TopBorders { get; }
		IEnumerable<Tuple<MatrixRange, ICellBorder>> LeftBorders { get; }
		IEnumerable<Tuple<MatrixRange, ICellBorder>> BottomBorders { get; }
		IEnumerable<Tuple<MatrixRange, ICellBorder>> RightBorders { get; }

		IEnumerable<MatrixRange> CenterAcrossRanges { get; }
	}
}
