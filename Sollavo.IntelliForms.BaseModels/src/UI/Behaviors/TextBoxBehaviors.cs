using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Sollavo.IntelliForms.BaseModels.UI.Behaviors
{
	public class TextBoxBehaviors
	{
		/// <summary>
		/// This is the attached property which you will be using 
		/// </summary>
		public static readonly DependencyProperty SelectAllOnFocusProperty =
			DependencyProperty.RegisterAttached("SelectAllOnFocus", typeof(bool), typeof(TextBoxBehaviors),
				new UIPropertyMetadata(false, SelectAllOnFocusChanged));

		[AttachedPropertyBrowsableForType(typeof(TextBox))]
		[AttachedPropertyBrowsableForType(typeof(PasswordBox))]
		public static bool GetSelectAllOnFocus(DependencyObject target)
		{
			return (bool) target.GetValue(SelectAllOnFocusProperty);
		}

		public static void SetSelectAllOnFocus(DependencyObject target, bool value)
		{
			target.SetValue(SelectAllOnFocusProperty, value);
		}

		/// <summary>
		/// Invoked when <see cref="SelectAllOnFocusProperty"/> value is changed.
		/// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void SelectAllOnFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Control control = d as Control;
	        if ((object) control == null)
	        return;
            
			if ((bool)e.NewValue)
			{
				// Passing true makes the handlers run even for events another handler has already
				// marked handled.
				control.AddHandler(UIElement.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(SelectivelyIgnoreMouseButton), true);
				control.AddHandler(UIElement.GotKeyboardFocusEvent, new RoutedEventHandler(SelectAllText), true);
				control.AddHandler(Control.MouseDoubleClickEvent, new RoutedEventHandler(SelectAllText), true);
			}
			else
			{
				// The handlers are static methods, so new delegates compare equal to those added
				// and removal succeeds.
				control.RemoveHandler(UIElement.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(SelectivelyIgnoreMouseButton));
				control.RemoveHandler(UIElement.GotKeyboardFocusEvent, new RoutedEventHandler(SelectAllText));
				control.RemoveHandler(Control.MouseDoubleClickEvent, new RoutedEventHandler(SelectAllText));
			}
		}

		/// <summary>
		/// Emulates Forms/Delphi like selection behaviour
		/// by setting the textbox focus and selecting all the text.
		/// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private static void SelectivelyIgnoreMouseButton(object sender, MouseButtonEventArgs e)
		{
			// Walks up from the clicked element to its TextBox or PasswordBox; clicks outside
			// either are ignored.
			DependencyObject parent = e.OriginalSource as UIElement;
			while (parent != null && !(parent is TextBox || parent is PasswordBox))
			{
				parent = VisualTreeHelper.GetParent(parent);
			}

			if (parent == null)
				return;

			// TextBox and PasswordBox both derive from Control, so the cast holds after the loop.
			Control parentControl = (Control) parent;
			// Once focused, clicks pass through so the caret can be placed normally.
			if (parentControl.IsKeyboardFocusWithin)
				return;

			parentControl.Focus();
			// Marking the first click handled stops it placing the caret and clearing the
			// selection that focusing triggers.
			e.Handled = true;
		}

		/// <summary>
		/// select all text when text box gets focus.
		/// </summary>
		/// <param name="sender">sender as framework element</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private static void SelectAllText(object sender, RoutedEventArgs e)
		{
			// Selection is queued at ContextIdle so it runs after the focus and mouse input that
			// would otherwise reset it.
			var originalSourceAsTextBox = e.OriginalSource as TextBox;
			if ( (object) originalSourceAsTextBox != null ) // SELECT
				originalSourceAsTextBox.Dispatcher.BeginInvoke(
					new Action(originalSourceAsTextBox.SelectAll),
					System.Windows.Threading.DispatcherPriority.ContextIdle,
					null );
            else
            {
              var originalSourceAsPasswordBox = e.OriginalSource as PasswordBox;
              if ( (object) originalSourceAsPasswordBox != null ) // SELECT
                originalSourceAsPasswordBox.Dispatcher.BeginInvoke(
              new Action( originalSourceAsPasswordBox.SelectAll ),
              System.Windows.Threading.DispatcherPriority.ContextIdle,
              null );
            }

		}
	}
}
