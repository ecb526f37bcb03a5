/*
 * Supplies an empty default for every keyboard and mouse callback of a sheet UI event handler, so
 * a subclass overrides only the events it handles. By default unbound cells can be neither edited
 * nor selected, and tab navigation reports failure. A second class adds focus-on-click for
 * contexts that are sheet elements and can take focus.
 */
using System.Windows;
using System.Windows.Input;

using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using Sollavo.Runtime.UI.ViewModel.Sheet.Interactivity;

namespace Sollavo.Runtime.UI.Views.Interactivity
{
    /// <summary>
    /// TContext is the view model passed back to every callback. This class places no constraint on
    /// it.
    /// </summary>
    public class SheetUiEventHandlerBase<TContext> : ISheetUiEventHandler<TContext>
    {
        public virtual void PreviewKeyDown(TContext context, KeyEventArgs e)
        {
        }

        public virtual void KeyDown(TContext context, KeyEventArgs e)
        {
        }

        public virtual void PreviewTextInput(TContext context, TextCompositionEventArgs e)
        {
        }

        public virtual void TextInput(TContext context, TextCompositionEventArgs e)
        {
        }

        public virtual void KeyUp(TContext context, KeyEventArgs e)
        {
        }

        public virtual void PreviewLeftButtonDown(TContext context, MouseButtonEventArgs e, Point pt)
        {
        }

        public virtual void LeftButtonDown(TContext context, MouseButtonEventArgs e, Point pt)
        {
        }

        public virtual void LeftButtonUp(TContext context, MouseButtonEventArgs e, Point pt)
        {
        }

        public virtual void PreviewRightButtonDown(TContext context, MouseButtonEventArgs e, Point pt)
        {
        }

        public virtual void RightButtonDown(TContext context, MouseButtonEventArgs e, Point pt)
        {
        }

        public virtual void RightButtonUp(TContext context, MouseButtonEventArgs e, Point pt)
        {
        }

        public virtual void MouseWheel(TContext context, MouseWheelEventArgs e)
        {
        }

        public virtual void MouseMove(TContext context, MouseEventArgs e, Point pt)
        {
        }

        public virtual void MouseDoubleClick(TContext context, MouseButtonEventArgs e, Point pt)
        {
        }

        public virtual void MouseEnter(TContext context, MouseEventArgs e)
        {
        }

        public virtual void MouseLeave(TContext context, MouseEventArgs e)
        {
        }

        public virtual void Click(TContext context, RoutedEventArgs routedEventArgs)
        {
        }

        /// <summary>
        /// Read-only flags that a subclass can override to permit editing or selecting unbound
        /// cells.
        /// </summary>
        public virtual bool AllowEditOfUnboundCells => false;
        public virtual bool AllowSelectionOfUnboundCells => false;

        /// <summary>
        /// Returns Failure unless a subclass overrides it.
        /// </summary>
        public virtual NavigationResult NavigateTab(TContext context)
        {
            return NavigationResult.Failure;
        }
    }

    /// <summary>
    /// The constraint gives the handler access to the owning sheet and to the context's WantsFocus
    /// flag.
    /// </summary>
    public class SheetUiEventHandlerWithFocus<TContext>: SheetUiEventHandlerBase<TContext>
        where TContext: SheetViewModelElementBase, IFocusable, ISupportUiEventHandler<TContext>
    {
        public override void PreviewLeftButtonDown(TContext context, MouseButtonEventArgs e, Point pt)
        {
            SheetViewModel sheet = context.Sheet;
            // Focus is requested only when a sheet is present and the element does not already
            // want focus, so repeated clicks do not repeat the request. The empty base method is
            // not called.
            if(sheet != null && !context.WantsFocus) {
                sheet.SetFocus(context);
            }
        }
    }
}
