using Sollavo.Runtime.Controls.LorviLin;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.Views.Controls;

namespace Sollavo.Runtime.Controls.Spreadsheet
{
    /// <summary>
    /// The sheet's elements as Sollavo.Runtime's default factory makes them, and its edit control as
    /// LorviLinViewModelElementFactory makes one: a RichEditViewModel over the active cell.
    /// </summary>
    public class SheetViewModelElementFactory : DefaultViewModelElementFactory, IViewModelElementFactory
    {
        private static readonly LorviLinViewModelElementFactory EditControlFactory = new LorviLinViewModelElementFactory();

        public new IEditControlView CreateCellEditControl(SheetViewModel viewModel, ICell element, ICellPresentation cellPresentation, ISheetViewModelServices services, bool isSubCellElement)
        {
            return EditControlFactory.CreateCellEditControl(viewModel, element, cellPresentation, services, isSubCellElement);
        }
    }
}
