using System.Collections.Generic;
using System.Windows.Input;
using Sollavo.Runtime.UI.ViewModel.Sheet.DesignTime;
using Sollavo.Runtime.UI.Views.Interactivity;

namespace Sollavo.Runtime.UI.Views.Controls
{
	/// <summary>
	/// Text box for the rich cell editor; custom key bindings run after the normal preview-key
	/// handling and only for exact key and modifier matches.
	/// </summary>
	public class RichEditTextBox : TextBoxWithUiHandler<RichEditViewModel>
	{
		private List<KeyBinding> _customKeyBindings = new List<KeyBinding>();

		public void AddCustomKeyBinding(KeyBinding keyBinding)
		{
			_customKeyBindings.Add(keyBinding);
		}

		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			// NOTE: Key bindings that involve the arrow or tab keys will not process here
			//		because those keys are not sent to the TextBox for some reason.
			base.OnPreviewKeyDown(e);

			// Every matching binding whose command can execute runs, and the event is not marked
			// handled afterwards.
			foreach (KeyBinding b in _customKeyBindings)
			{
				if (b.Key == e.Key && b.Modifiers == Keyboard.Modifiers && b.Command.CanExecute(b.CommandParameter))
				{
					b.Command.Execute(b.CommandParameter);
				}
			}
		}
	}
}
