using System.Windows.Controls;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using Sollavo.Runtime.UI.Views.Interactivity;

namespace Sollavo.Runtime.UI.Views.Controls
{
	/// <summary>
	/// Button bound to a ButtonElement context for shared UI event handling.
	/// </summary>
	public class SheetAwareButton : SheetAwareButtonWithUiHandler<ButtonElement>
	{
	}

	public class SheetAwareButtonWithUiHandler<THandlerContext> : Button
		where THandlerContext : class, ViewModel.Sheet.Interactivity.ISupportUiEventHandler<THandlerContext>
	{
		/// <summary>
		/// Registers this button with the shared handler as a Button so UI events can find it from
		/// its context.
		/// </summary>
		public SheetAwareButtonWithUiHandler()
		{
			// The context (button element) doesn't own this control instance, but we wire it up so that
			// the IUiControlEventHandler can look up the instance associated with the context when UI
			// events occur (like keyboard intercept).
			UiEventHandler<THandlerContext>.WireUp(this, HostedControlType.Button);
		}
	}
}
