/*
 * Receives sheet input events, each with a caller-chosen context object as the first argument. The
 * events cover key and text input, left and right mouse buttons with a point, wheel, move, double
 * click, enter, leave and click. Preview methods sit beside their plain counterparts, as WPF pairs
 * them. Two flags say whether unbound cells may be edited or selected, and NavigateTab returns the
 * result of a tab move. TContext is contravariant, so a handler for a base context type also
 * serves derived context types.
 */
using System.Windows;
using System.Windows.Input;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
	public interface ISheetUiEventHandler<in TContext>
	{
		void PreviewKeyDown(TContext context, KeyEventArgs e);

		void KeyDown(TContext context, KeyEventArgs e);

		void PreviewTextInput(TContext context, TextCompositionEventArgs e);

		void TextInput(TContext context, TextCompositionEventArgs e);

		void KeyUp(TContext context, KeyEventArgs e);

		void PreviewLeftButtonDown(TContext context, MouseButtonEventArgs e, Point pt);

		void LeftButtonDown(TContext context, MouseButtonEventArgs e, Point pt);

		void LeftButtonUp(TContext context, MouseButtonEventArgs e, Point pt);

		void PreviewRightButtonDown(TContext context, MouseButtonEventArgs e, Point pt);

		void RightButtonDown(TContext context, MouseButtonEventArgs e, Point pt);

		void RightButtonUp(TContext context, MouseButtonEventArgs e, Point pt);

		void MouseWheel(TContext context, MouseWheelEventArgs e);

		void MouseMove(TContext context, MouseEventArgs e, Point pt);

		void MouseDoubleClick(TContext context, MouseButtonEventArgs e, Point pt);

		void MouseEnter(TContext context, MouseEventArgs e);

		void MouseLeave(TContext context, MouseEventArgs e);

		void Click(TContext context, RoutedEventArgs routedEventArgs);

		bool AllowEditOfUnboundCells { get; }

		bool AllowSelectionOfUnboundCells { get; }

		NavigationResult NavigateTab(TContext context);
	}
}
