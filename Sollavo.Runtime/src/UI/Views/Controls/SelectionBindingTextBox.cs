using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Sollavo.Runtime.UI.Views.Controls
{
	/// <summary>
	/// This is a combination of a textBox that doesn't have its own underlying Copy
	/// implementation AND a copy of CaretBindingTextBox. Text can be whatever so that things like blue attribute colors can be handled
	/// by the text box. The SelectionBindings are in case we want to get the selection range from the viewmodel.
	/// </summary>
	public class SelectionBindingTextBox : TextBox
	{
		/// <summary>
		/// Removing the context menu disables the built-in text box menu.
		/// </summary>
		public SelectionBindingTextBox()
		{
			SelectionChanged += OnSelectionChanged;
			ContextMenu = null;
		}

		#region Caret binding

		public static readonly DependencyProperty BindableSelectionStartProperty =
			DependencyProperty.Register(
				"BindableSelectionStart",
				typeof(int),
				typeof(SelectionBindingTextBox),
				new PropertyMetadata(OnBindableSelectionStartChanged)
			);

		public int BindableSelectionStart
		{
			get => (int) GetValue(BindableSelectionStartProperty);
			set
			{
				// Code-driven setters mark themselves Explicit so the change callback pushes the
				// value into the text box.
				Enter(Driver.Explicit);
				SetValue(BindableSelectionStartProperty, value);
				Leave();
			}
		}

		#endregion

		#region Selection binding

		public static readonly DependencyProperty BindableSelectionLengthProperty =
			DependencyProperty.Register(
				"BindableSelectionLength",
				typeof(int),
				typeof(SelectionBindingTextBox),
				new PropertyMetadata(OnBindableSelectionLengthChanged)
			);

		public int BindableSelectionLength
		{
			get => (int) GetValue(BindableSelectionLengthProperty);
			set
			{
				Enter(Driver.Explicit);
				SetValue(BindableSelectionLengthProperty, value);
				Leave();
			}
		}

		#endregion

		/// <summary>
		/// The driver is the system that decided to update the SelectionStart. If the binding has driven it, don't update the binding again.
		/// Otherwise according to the ordering of things, we get stale updates from the UI being sent back to the private selection, 
		/// eg the viewmdoel says "set the selection back to zero!", we reply with "no thanks I have 6 here instead, follow my lead".
		/// </summary>
		private enum Driver
		{
			Unset,

			/// <summary>
			/// User is updating the selection directly
			/// </summary>
			UI,

			/// <summary>
			/// Binding is changing values
			/// </summary>
			Binding,

			/// <summary>
			/// Code is changing values
			/// </summary>
			Explicit
		}

		private int _callDepth;
		private Driver _driver;

		/// <summary>
		/// Only the outermost call sets the driver; nested changes caused by it keep the original
		/// driver until the depth returns to zero.
		/// </summary>
		private void Enter(Driver driver)
		{
			_callDepth++;

			// NOTE: we are only interested in the driver at the top of the stack
			if (_callDepth == 1)
			{
				_driver = driver;
			}
		}

		private void Leave()
		{
			_callDepth--;
			if (_callDepth == 0)
			{
				_driver = Driver.Unset;
			}
		}

		private static void OnBindableSelectionStartChanged(
			DependencyObject dependencyObject, 
			DependencyPropertyChangedEventArgs args)
		{
			var textBox = dependencyObject as SelectionBindingTextBox;

			if (textBox == null)
			{
				return;
			}

			textBox.Enter(Driver.Binding);

			var s = (int) args.NewValue;
			// When the change came from the user's own selection, it is not written back to the
			// text box.
			if (textBox._driver != Driver.UI)
			{
				// Don't set if the caret was updated through the UI (else we get into an infinite cycle).
				textBox.SelectionStart = s;
			}

			textBox.Leave();
		}

		private static void OnBindableSelectionLengthChanged(
			DependencyObject dependencyObject,
			DependencyPropertyChangedEventArgs args)
		{
			var textBox = dependencyObject as SelectionBindingTextBox;

			if (textBox == null)
			{
				return;
			}

			textBox.Enter(Driver.Binding);

			var s = (int) args.NewValue;
			if (textBox._driver != Driver.UI)
			{
				// Don't set if the caret was updated through the UI (else we get into an infinite cycle).
				textBox.SelectionLength = s;
			}

			textBox.Leave();
		}

		private void OnSelectionChanged(object sender, RoutedEventArgs e)
		{
			// Selection changes caused by a binding or by code are not copied back, so stale
			// values from the view do not overwrite the view model.
			Enter(Driver.UI);
			if (_driver == Driver.UI)
			{
				// SetCurrentValue updates the value without replacing the binding on the property.
				SetCurrentValue(BindableSelectionStartProperty, SelectionStart);
				SetCurrentValue(BindableSelectionLengthProperty, SelectionLength);
			}
			Leave();
		}

		protected override void OnMouseDown(MouseButtonEventArgs e)
		{
			// If user double-clicks in the cell and the editor text is "selected" (because the Talon doesn't
			// correctly track the mouse position on the way in), move the cursor and text selection to the
			// point of the mouse click.
			if (e.ClickCount == 2 && SelectionLength == Text.Length)
			{
				SetCursorToMousePosition(e);
				e.Handled = true;
			}

			base.OnMouseDown(e);
		}

		private void SetCursorToMousePosition(MouseEventArgs e)
		{
			var mouseCharIndex = GetCharacterIndexFromPoint(e.GetPosition(this), false);
			// NOTE: binding set to zero here generates a Talon error because it thinks the editor just went away.
			SetCurrentValue(BindableSelectionStartProperty, mouseCharIndex == -1 ? Text.Length : mouseCharIndex);
			SetCurrentValue(BindableSelectionLengthProperty, 0);
		}
	}
}
