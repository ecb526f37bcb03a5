using System.Collections.Generic;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using Sollavo.Runtime.UI.Views.Controls;

namespace Sollavo.Runtime.Controls.LorviLin
{
    /// <summary>
    /// Sollavo Legacy Edit uses special cells to edit date, boolean, combo, and
    /// decimal numbers. This is unique to this type of presentation model.
    /// </summary>
    public class LorviLinViewModelElementFactory : IViewModelElementFactory
    {
        #region IPresentationFactory Member
        
        #region Cell Elements
        /// <summary>
        /// Create a Data Cell Element
        /// </summary>
        public virtual CellElementBase CreateCellElement(SheetViewModel viewModel, ILayedOutCell layedOutCell)
        {
            // Only check box cells get a logical cell, as CellEditor gives them its logical
            // editor; every other hint, not just numeric ones, gets a numeric cell.
            if (layedOutCell.CellPresentation.PresentationTypeHint == CellPresentationType.CheckBox)
                return new LogicalCellElement(viewModel, layedOutCell);
            else 
                return new NumericCellElement(viewModel, layedOutCell);           
        }
       
        /// <summary>
        /// Creates a watermark element.
        /// </summary>
        /// <param name="viewModel"></param>
        /// <param name="watermark"></param>
        /// <returns></returns>
        public WatermarkElement CreateWatermarkElement(SheetViewModel viewModel, LayedOutTextWatermark watermark)
        {
            return new WatermarkElement(viewModel, watermark);
        }
        #endregion Cell Elements

        #region Overlays
        /// <summary>
        /// Creates an 'Enter Parent' overlay
        /// </summary>
        /// <param name="viewModel"></param>
        /// <param name="cellElement">The cell to which an overlay is to be added.</param>
        /// <returns></returns>
        public virtual WidgetElement CreateWidgetElement(SheetViewModel viewModel, CellElement cellElement)
        {

            // The widget sits one unit to the right of the cell's right edge, e.g. a cell at Left
            // 100 with Width 80 puts it at 181.
            var widgetElement =
                 new JumpToWidget(viewModel, LorviLinSheetViewModelCommands.JumpTo, cellElement)
                 {
                     Top = cellElement.Top,
                     Left = cellElement.Left + cellElement.Width + 1
                 };

            // Matches the cell height with a fixed width of 20, so it lines up with the row.
            widgetElement.Height = cellElement.Height;
            widgetElement.Width = 20;
            return widgetElement;
        }
        #endregion Overlays

        #region Other
        
        /// <summary>
        /// Creates any graphic elements.
        /// </summary>
        public CellGraphicElement CreateCellGraphicElement(SheetViewModel sheetViewModel, ILayedOutCell layoutInfo)
        {
            return new CellGraphicElement(sheetViewModel, layoutInfo);
        }

        /// <summary>
        /// Returns a list holding only the null widget.
        /// </summary>
        /// <param name="viewModel"></param>
        /// <param name="cellElement">The associated element.</param>
        /// <returns></returns>
        public virtual IEnumerable<WidgetElement> CreateWidgetElements(SheetViewModel viewModel, CellElement cellElement)
        {
            // A single null widget is returned instead of an empty list, so each cell still has
            // one widget entry.
            return new List<WidgetElement>(new[] { WidgetElement.CreateNull(viewModel) });
        }

        /// <summary>
        /// Creates a bar code element.
        /// </summary>
        public CellElementBase CreateBarcodeElement(SheetViewModel sheetViewModel, ILayedOutCell layoutInfo)
        {
            return new BarcodeElement(sheetViewModel, layoutInfo);
        }

        /// <summary>
        /// Creates a button element.
        /// </summary>
        public CellElementBase CreateButtonElement(SheetViewModel sheetViewModel, ILayedOutCell layoutInfo)
        {
            return new ButtonElement(sheetViewModel, layoutInfo);
        }
        #endregion Other

        /// <summary>
        /// Creates the edit control for the active cell.
        /// </summary>
        /// <param name="viewModel"></param>
        /// <param name="element"></param>
        /// <param name="cellPresentation">The cell layout</param>
        /// <param name="services"></param>
        /// <param name="isSubCellElement"></param>
        /// <returns>A presentation for an edit control.</returns>
        public IEditControlView CreateCellEditControl(SheetViewModel viewModel, Structure.Forms.ICell element, ICellPresentation cellPresentation, ISheetViewModelServices services, bool isSubCellElement)
        {
            // The editor is placed over the active cell's on-screen rectangle, not the given
            // presentation's layout.
            Core.Layout.RectInt editControlBounds = viewModel.GetActiveCellLocation();
            var presentationModel = new RichEditViewModel(viewModel, services)
                                                     {Cell = element, IsSubCellElement = isSubCellElement, CellPresentation = cellPresentation};

            // Get at the position of the parent bounds.
            presentationModel.Top = editControlBounds.Top;
            presentationModel.Left = editControlBounds.Left;
            presentationModel.Width = editControlBounds.Width;
            presentationModel.Height = editControlBounds.Height;
            return presentationModel;
        }
        #endregion IPresentationFactory Member

    }
}
