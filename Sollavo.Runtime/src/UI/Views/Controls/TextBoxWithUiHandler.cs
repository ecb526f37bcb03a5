/*
 * A selection-binding text box that registers itself as a TextBox with the UI event handler for
 * its context type when constructed, so the handler can find it when UI events occur.
 */
using Sollavo.Runtime.UI.ViewModel.Sheet.Interactivity;
using Sollavo.Runtime.UI.Views.Interactivity;

namespace Sollavo.Runtime.UI.Views.Controls
{
	public class TextBoxWithUiHandler<THandlerContext> : SelectionBindingTextBox
		where THandlerContext : class, ISupportUiEventHandler<THandlerContext>
	{
		public TextBoxWithUiHandler()
		{
			UiEventHandler<THandlerContext>.WireUp(this, HostedControlType.TextBox);
		}

		/// <summary>
		/// Reverses the constructor's registration and then clears this control's bindings.
		/// </summary>
		public void TearDown()
		{
			UiEventHandler<THandlerContext>.TearDown(this, HostedControlType.TextBox);

			// These are already cleared for the user control.
			this.ClearBindings();
		}
	}
}
