using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.Views.Controls;

namespace Sollavo.Runtime.Controls.Spreadsheet
{
    /// <summary>
    /// The sheet's elements as 026's default factory makes them, and its edit control: a
    /// RichEditViewModel over the active cell, made as LorviLinViewModelElementFactory makes one.
    /// </summary>
    public class SheetViewModelElementFactory : DefaultViewModelElementFactory, IViewModelElementFactory
    {
        public new IEditControlView CreateCellEditControl(SheetViewModel viewModel, ICell element, ICellPresentation cellPresentation, ISheetViewModelServices services, bool isSubCellElement)
        {
            var editControlBounds = viewModel.GetActiveCellLocation();
            return new RichEditViewModel(viewModel, services)
            {
                Cell = element,
                IsSubCellElement = isSubCellElement,
                CellPresentation = cellPresentation,
                Top = editControlBounds.Top,
                Left = editControlBounds.Left,
                Width = editControlBounds.Width,
                Height = editControlBounds.Height
            };
        }
    }
}
