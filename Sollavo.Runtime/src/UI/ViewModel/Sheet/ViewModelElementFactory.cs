/*
 * Declares the factory that builds sheet view model elements: cell, button, barcode and cell
 * graphic elements from laid-out cells, watermark elements, widgets from cell elements, and edit
 * control views for cells. Each method takes the sheet view model as its first argument.
 * RelativePosition names front, back, top and bottom.
 */
using System.Collections.Generic;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using Sollavo.Runtime.UI.Views.Controls;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
	public enum RelativePosition
	{
		Front,
		Back,
		Top,
		Bottom
	}

	public interface IViewModelElementFactory
	{
		CellElementBase CreateCellElement(SheetViewModel viewModel, ILayedOutCell layedOutCell);
		WatermarkElement CreateWatermarkElement(SheetViewModel viewModel, LayedOutTextWatermark watermark);
		/// <summary>
		/// Widgets are created either singly or as a sequence for one cell element.
		/// </summary>
		WidgetElement CreateWidgetElement(SheetViewModel viewModel, CellElement cellElement);
		/// <summary>
		/// The edit control receives the cell, its presentation, the services and a flag for
		/// sub-cell elements.
		/// </summary>
		IEditControlView CreateCellEditControl(SheetViewModel viewModel, ICell element, ICellPresentation cellPresentation, ISheetViewModelServices services, bool isSubCellElement);
		CellElementBase CreateButtonElement(SheetViewModel sheetViewModel, ILayedOutCell layoutInfo);
		CellGraphicElement CreateCellGraphicElement(SheetViewModel sheetViewModel, ILayedOutCell layoutInfo);
		IEnumerable<WidgetElement> CreateWidgetElements(SheetViewModel viewModel, CellElement cellElement);
		CellElementBase CreateBarcodeElement(SheetViewModel sheetViewModel, ILayedOutCell layoutInfo);
	}
}
