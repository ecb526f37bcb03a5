/*
 * A formula-bar text box that uses TextBoxWithUiHandler with FormulaBarViewModel as its context.
 */
using Sollavo.Runtime.UI.ViewModel.Sheet.DesignTime;

namespace Sollavo.Runtime.UI.Views.Controls
{
    public class FormulaBarTextBox
        : TextBoxWithUiHandler<FormulaBarViewModel>
    {
        public FormulaBarTextBox()
        {}
    }
}
