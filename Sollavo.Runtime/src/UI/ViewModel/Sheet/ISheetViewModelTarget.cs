/*
 * Receives what a sheet view model produces. It has one Create method for each kind of laid-out
 * item (cell, text block, border, graphic, watermark, button, cell graphic and barcode), and each
 * takes an updating flag. Further calls cover refresh, reset and view changes, report the visible
 * rows and columns, and invalidate a rectangular region. IsActive reports whether the target is
 * active.
 */
using System.Collections.Generic;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
	/// <summary>
	/// Represents the target of a sheet's viewmodel. 
	/// </summary>
	public interface ISheetViewModelTarget
	{
		CellElement CreateCellElement(ILayedOutCell layoutInfo, bool updating);
		TextBlockElement CreateTextBlockElement(IHasSheetUniqueId sourceObject, bool updating);
		BorderElement CreateBorderElement(LayedOutBorder layoutInfo, bool updating);
		/// <summary>
		/// Graphics are returned as the base element type, not as a dedicated element class.
		/// </summary>
		SheetViewModelElement CreateGraphicElement(LayedOutGraphic layoutInfo, bool updating);
		WatermarkElement CreateWatermarkElement(LayedOutTextWatermark layoutInfo, bool updating);
		ButtonElement CreateButtonCellElement(LayedOutCell layoutInfo, bool updating);
		CellGraphicElement CreateCellGraphicElement(LayedOutCell layoutInfo, bool updating);
		BarcodeElement CreateBarcodeElement(LayedOutCell layoutInfo, bool updating);
		void ActiveCellChanged();
		void Reset();
		void Refresh(bool forceRefresh = false);
		void AfterRefresh();
		void ViewChanged();
		void UpdateVisibleRange(IList<PositionedRow> visiblePositionedRows, IList<PositionedColumn> visiblePositionedCols);
		void InvalidateRegion(RectInt region);
		bool IsActive { get; }
	}
}
