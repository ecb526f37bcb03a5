/*
 * Supplies the default sheet view-model elements. Cell, watermark, graphic, barcode and button
 * requests each get a new element built from the sheet view model and its layout data. Widget
 * requests get only what WidgetElement.CreateNull returns, and edit-control requests get nothing.
 */
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using Sollavo.Runtime.UI.Views.Controls;
using System.Collections.Generic;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
	/// <summary>
	/// A default implementation of <see cref="IViewModelElementFactory"/>
	/// </summary>
	public class DefaultViewModelElementFactory : IViewModelElementFactory
	{
		public CellElementBase CreateCellElement(SheetViewModel viewModel, ILayedOutCell layedOutCell)
		{
			return new CellElement(viewModel, layedOutCell);
		}

		public WatermarkElement CreateWatermarkElement(SheetViewModel viewModel, LayedOutTextWatermark watermark)
		{
			return new WatermarkElement(viewModel, watermark);
		}

		/// <summary>
		/// The cell element is ignored; the widget comes from WidgetElement.CreateNull for the view
		/// model alone.
		/// </summary>
		public WidgetElement CreateWidgetElement(SheetViewModel viewModel, CellElement cellElement)
		{
			return WidgetElement.CreateNull(viewModel);
		}
	
		public CellGraphicElement CreateCellGraphicElement(SheetViewModel sheetViewModel, ILayedOutCell layoutInfo)
		{
			return new CellGraphicElement(sheetViewModel, layoutInfo);
		}


		/// <summary>
		/// Wraps that same CreateNull widget in a one-item list, so the returned sequence is never
		/// empty.
		/// </summary>
		public IEnumerable<WidgetElement> CreateWidgetElements(SheetViewModel viewModel, CellElement cellElement)
		{
			return new List<WidgetElement>(new[] { WidgetElement.CreateNull(viewModel) });
		}


		public CellElementBase CreateBarcodeElement(SheetViewModel sheetViewModel, ILayedOutCell layoutInfo)
		{
			return new BarcodeElement(sheetViewModel, layoutInfo);
		}

		public CellElementBase CreateButtonElement(SheetViewModel sheetViewModel, ILayedOutCell layoutInfo)
		{
			return new ButtonElement(sheetViewModel, layoutInfo);
		}

		/// <summary>
		/// Always returns null whatever the arguments, so this factory supplies no edit control for
		/// any cell.
		/// </summary>
		public IEditControlView CreateCellEditControl(SheetViewModel viewModel, ICell element, Presentation.ICellPresentation cellPresentation, ISheetViewModelServices services, bool isSubCellElement)
		{
			return null;
		}
	}
}
