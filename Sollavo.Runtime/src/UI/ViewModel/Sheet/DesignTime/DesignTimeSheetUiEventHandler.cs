using System.Windows;
using System.Windows.Input;
using Sollavo.Runtime.UI.Views.Interactivity;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.DesignTime
{
	/// <summary>
	/// Sheet event handler for design time. Alt plus right-click toggles between designer behaviour
	/// and end-user (app default) behaviour.
	/// </summary>
	public class DesignTimeSheetUiEventHandler : ClientAppSheetUiEventHandler
	{
		private bool _mimicAppDefaultSettings;


		public override bool AllowEditOfUnboundCells
		{
			// In designer mode unbound cells can be edited and selected. Mimic mode turns both
			// off.
			get { return !_mimicAppDefaultSettings; }
		}
	
		public override bool AllowSelectionOfUnboundCells
		{
			get { return !_mimicAppDefaultSettings; }
		}

		public override void LeftButtonDown(SheetViewModel model, MouseButtonEventArgs e, Point pt)
		{
			// DEV role doesn't allow selection of unbound cells, so use the Reader behavior instead.
			MouseButtonDown(model, e, pt, _mimicAppDefaultSettings ? true : false);
		}

		public override void MouseDoubleClick(SheetViewModel model, MouseButtonEventArgs e, Point pt)
		{
			// DEV role allows edit of unbound cells, so use the Designer behavoior instead.
			MouseDoubleClick(model, e, pt, !_mimicAppDefaultSettings);
		}

		public override void RightButtonUp(SheetViewModel context, MouseButtonEventArgs e, Point pt)
		{
			// Ensure the this class has a control event handler so that RightButtonUp will 
			// function as expected. Then toggle the app behavior.
			if (Keyboard.Modifiers == ModifierKeys.Alt)
				_mimicAppDefaultSettings = !_mimicAppDefaultSettings;

			base.RightButtonUp(context, e, pt);
		}
	}
}
