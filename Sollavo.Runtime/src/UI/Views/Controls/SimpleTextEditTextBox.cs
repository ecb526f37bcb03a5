/*
 * A text box whose UI events route to SimpleTextEditViewModel's handler.
 */
using Sollavo.Runtime.UI.ViewModel.Sheet.DesignTime;

namespace Sollavo.Runtime.UI.Views.Controls
{
	public class SimpleTextEditTextBox : TextBoxWithUiHandler<SimpleTextEditViewModel>
	{
	}
}
