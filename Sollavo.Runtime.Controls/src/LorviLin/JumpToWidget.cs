/*
 * A widget element built from a sheet and a command that also carries the cell element it was
 * created for, in a settable Element property.
 */
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using System.Windows.Input;

namespace Sollavo.Runtime.Controls.LorviLin
{
    public class JumpToWidget : WidgetElement
    {
        public JumpToWidget(SheetViewModel sheet, ICommand command, CellElement element) : base(sheet, command)
        {
            Element = element;
        }

        public CellElement Element
        {
            get; set;
        }
    }
}
