/*
 * Base for text-box elements laid out on a sheet, holding text, selection and a focus wish as
 * bindable properties. Changes to text and selection are reported to the sheet only while the
 * element wants focus or ForceUpdate is set. Programmatic updates to an unfocused editor therefore
 * do not count as edits, and SetTextWithoutEdit bypasses the reporting altogether.
 */
using System;
using System.Windows;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using Sollavo.Runtime.UI.ViewModel.Sheet.Interactivity;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.DesignTime
{
	public class TextEditViewModelBase<TSelf>
		: RectangleElement, IFocusable, ISupportUiEventHandler<TSelf>
		where TSelf : TextEditViewModelBase<TSelf>
	{
		#region Fields

		private int _selectionLength;
		private int _selectionStart;
		private string _text;
		private Visibility _visibility = Visibility.Visible;
		private bool _wantsFocus;

		#endregion Fields

		#region Constructors

		public TextEditViewModelBase(SheetViewModel sheet, ISheetUiEventHandler<TSelf> handler)
			: base(sheet)
		{
			this.SheetUiEventHandler = handler;
		}

		#endregion Constructors

		#region Protected Properties

		/// <summary>
		/// Lets a subclass have text and selection changes reported to the sheet even while the
		/// element does not want focus.
		/// </summary>
		protected bool ForceUpdate { get; set; }

		#endregion Protected Properties

		#region IFocusable Members

		public Visibility Visibility
		{
			get { return this._visibility; }
			set
			{
				this._visibility = value;
				this.OnPropertyChanged("Visibility");
			}
		}

		public string Text
		{
			get { return this._text; }
			set
			{
				// Assigning the current text again does nothing: no event is raised and no edit is
				// reported.
				if (this._text != value)
				{
					this._text = value;
					if (this.WantsFocus || this.ForceUpdate)
					{
						this.Sheet.EditsOccurred = true;
						this.Sheet.ReportEditTextChanged(this._text);
					}
					this.OnPropertyChanged("Text");
				}
			}
		}

		protected void SetTextWithoutEdit(string text)
		{
			this._text = text;
			this.OnPropertyChanged("Text");
		}

		public int SelectionStart
		{
			get { return this._selectionStart; }
			set
			{
				if (this._selectionStart != value)
				{
					this._selectionStart = value;
					this.OnPropertyChanged("SelectionStart");
				}
			}
		}

		public int SelectionLength
		{
			get { return this._selectionLength; }
			set
			{
				if (this._selectionLength != value)
				{
					this._selectionLength = value;
					this.OnPropertyChanged("SelectionLength");
				}
			}
		}

		public bool WantsFocus
		{
			get { return this._wantsFocus; }
			set
			{
				this._wantsFocus = value;
				this.OnPropertyChanged("WantsFocus");
			}
		}

		public ISheetUiEventHandler<TSelf> SheetUiEventHandler { get; protected set; }

		#endregion IFocusable Members

		/// <summary>
		/// Replaces the selection with the character and leaves the caret after it. With Text
		/// "abcd", SelectionStart 1 and SelectionLength 2, "bc" is removed and "x" is inserted to
		/// give "axd"; the selection then becomes start 2, length 0.
		/// </summary>
		public virtual void SendChar(char c)
		{
			var text = this.Text;
			var selectionLength = this.SelectionLength;
			if (selectionLength > 0)
			{
				text = this.Text.Remove(this.SelectionStart, selectionLength);
			}
			var newText = text.Insert(this.SelectionStart, c.ToString());
			this.Text = newText;
			this.SelectionLength = 0;
			this.SelectionStart++;
		}

		#region Void Methods

		/// <summary>
		/// Only reports the new range to the sheet; the SelectionStart and SelectionLength
		/// properties are not updated here.
		/// </summary>
		public void SelectionChanged(int selectionStart, int selectionLength)
		{
			if (this.WantsFocus || this.ForceUpdate)
			{
				this.Sheet.ReportEditTextSelectionChanged(selectionStart, selectionLength);
			}
		}

		public virtual void ProcessAutomationCommand(string command, params string[] args) => this.Sheet.ProcessAutomationCommand(command, args);

		#endregion Void Methods
	}
}
