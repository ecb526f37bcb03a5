/*
 * A one-line text editor on a sheet that acts as its own UI event handler and starts from the text
 * the getter returns. Return commits the text through the commit callback, and Escape restores the
 * getter's text. Tab commits and, only when the commit succeeds, passes the same key event on to
 * the sheet's handler. A left-button press asks the sheet for focus; all other keyboard and mouse
 * events are ignored, and tab navigation always reports failure.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Sollavo.Runtime.UI.ViewModel.Sheet.Interactivity;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.DesignTime
{
	public class SimpleTextEditViewModel
		: TextEditViewModelBase<SimpleTextEditViewModel>, ISheetUiEventHandler<SimpleTextEditViewModel>
	{
		private readonly Func<SheetViewModel, string, bool> _commit;
		private readonly Func<SheetViewModel, string> _getter;

		public string Caption { get; set; }

		public SimpleTextEditViewModel(string caption, SheetViewModel sheet, Func<SheetViewModel, string, bool> commit, Func<SheetViewModel, string> getter)
			: base(sheet, null)
		{
			this.Caption = caption;
			this._commit = commit;
			this._getter = getter;
			// The base constructor received null for the handler, so the element is wired to
			// itself here.
			this.SheetUiEventHandler = this;
			// WantsFocus and ForceUpdate are still false here, so loading the initial text does
			// not flag the sheet as edited.
			this.Text = this._getter(sheet);
		}

		#region ISheetUiEventHandler<SimpleTextEditViewModel> Members

		#region Keyboard Events

		public virtual void PreviewKeyDown(SimpleTextEditViewModel context, KeyEventArgs e)
		{
			var sheet = context.Sheet;
			switch (e.Key)
			{
				case Key.Return:
					// The commit result is ignored here; the text stays in the editor either way.
					this._commit(sheet, this.Text);
					e.Handled = true;
					break;

				case Key.Escape:
					// While the editor wants focus, this revert goes through the Text setter and
					// is reported to the sheet like any edit.
					this.Text = this._getter(sheet);
					e.Handled = true;
					break;

				case Key.Tab:
					// The key is marked handled even when the commit fails, so a rejected value
					// stops the Tab from reaching the sheet.
					e.Handled = true;
					if (this._commit(sheet, this.Text))
					{
						sheet.SheetUiEventHandler.PreviewKeyDown(sheet, e);
					}
					break;
			}
		}

		public virtual void KeyDown(SimpleTextEditViewModel context, KeyEventArgs e)
		{
		}

		public virtual void PreviewTextInput(SimpleTextEditViewModel context, TextCompositionEventArgs e)
		{
		}

		public virtual void TextInput(SimpleTextEditViewModel context, TextCompositionEventArgs e)
		{
		}

		public virtual void KeyUp(SimpleTextEditViewModel context, KeyEventArgs e)
		{
		}

		#endregion Keyboard Events

		#region Mouse Events
		public virtual void PreviewLeftButtonDown(SimpleTextEditViewModel context, MouseButtonEventArgs e, Point pt)
		{
			var sheet = context.Sheet;
			// Focus is requested only when the editor does not already want it.
			if (sheet != null && !context.WantsFocus)
			{
				sheet.SetFocus(context);
			}
		}

		public virtual void LeftButtonDown(SimpleTextEditViewModel context, MouseButtonEventArgs e, Point pt)
		{
		}

		public virtual void LeftButtonUp(SimpleTextEditViewModel context, MouseButtonEventArgs e, Point pt)
		{
		}

		public virtual void PreviewRightButtonDown(SimpleTextEditViewModel context, MouseButtonEventArgs e, Point pt)
		{
		}

		public virtual void RightButtonDown(SimpleTextEditViewModel context, MouseButtonEventArgs e, Point pt)
		{
		}

		public virtual void RightButtonUp(SimpleTextEditViewModel context, MouseButtonEventArgs e, Point pt)
		{
		}

		public virtual void MouseWheel(SimpleTextEditViewModel context, MouseWheelEventArgs e)
		{
		}

		public virtual void MouseMove(SimpleTextEditViewModel context, MouseEventArgs e, Point pt)
		{
		}

		public virtual void MouseDoubleClick(SimpleTextEditViewModel context, MouseButtonEventArgs e, Point pt)
		{
		}

		public void MouseEnter(SimpleTextEditViewModel context, MouseEventArgs e)
		{
		}

		public void MouseLeave(SimpleTextEditViewModel context, MouseEventArgs e)
		{
		}

		#endregion Mouse Events

		#region Misc Events

		public virtual void Click(SimpleTextEditViewModel context, RoutedEventArgs routedEventArgs)
		{
		}

		#endregion Misc Events

		#region Other

		public bool AllowEditOfUnboundCells => false;

		public bool AllowSelectionOfUnboundCells => false;

		public NavigationResult NavigateTab(SimpleTextEditViewModel context) => NavigationResult.Failure;

		#endregion Other

		#endregion ISheetUiEventHandler<SimpleTextEditViewModel> Members
	}
}
