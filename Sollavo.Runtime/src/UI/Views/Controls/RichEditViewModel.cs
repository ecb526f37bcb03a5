using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using Sollavo.Core;
using Sollavo.Core.Data;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using Sollavo.Core.Metadata;
using Sollavo.Core.Preferences;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Validation;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.DesignTime;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using Sollavo.Runtime.UI.ViewModel.Sheet.Interactivity;
using Sollavo.Runtime.UI.Views.Interactivity;

namespace Sollavo.Runtime.UI.Views.Controls
{
	/// <summary>
	/// Editor state for one sheet cell: text or checkbox value, formula entry and list choices,
	/// with commit and cancel paths.
	/// </summary>
	public sealed class RichEditViewModel : TextEditViewModelBase<RichEditViewModel>, IEditControlView, IFocusable
	{
		private readonly Calculation.Formatting.IValueFormattingServices _fmtServices;
		private readonly ISheetViewModelServices _services;
		private readonly IInputValidationServices _validationServices;

		private bool _booleanValue;
		private ICell _cell;
		private ICellPresentation _cellPresentation;
		private EditDisplayMode _editState;
		private IInputValidator _inputValidator;
		private readonly IValidationConfirmation _validationConfirmation;
		private ICellValueSelectionList _selectionList;
		private WidgetElement _widget;

		public RichEditViewModel(SheetViewModel sheet, ISheetViewModelServices services)
			: base(sheet, new RichEditUiEventHandler())
		{
			_services = services;
			_fmtServices = _services.GetValueFormattingServices();
			_validationServices = _services.GetInputValidationServices();
			_validationConfirmation = _validationServices.GetValidationConfirmation();
		}

		public ICellPresentation CellPresentation
		{
			get => _cellPresentation;
			set
			{
				_cellPresentation = value;
				if (_cellPresentation == null)
				{
					IsBooleanModel = false;
				}
				else
				{
					// A presentation that hints CheckBox switches the model to boolean; the
					// boolean value is then reloaded from the cell.
					IsBooleanModel = _cellPresentation.PresentationTypeHint == CellPresentationType.CheckBox;
				}
				RefreshBooleanValue();
			}
		}

		/// <summary>
		/// Group 1 is an optional name starting with a letter, group 2 the formula from "=" on;
		/// "Total=A+B" names the cell Total and stores "=A+B".
		/// </summary>
		private static readonly Regex GroupedFormulaRegex = new Regex(@"^\s*([a-zA-Z][A-zA-Z0-9]*)?\s*(=.*)$", RegexOptions.Compiled, Constants.RegexTimeout);
		private static readonly Regex FormulaRegex = new Regex(@"^\s*(=.*)$", RegexOptions.Compiled, Constants.RegexTimeout);

		public bool IsSubCellElement { get; set; }

		public ICell Cell
		{
			get => _cell;
			set
			{
				_cell = value;
				// The validator follows the cell, so it must be set before any text refresh or
				// keyboard validation uses it.
				_inputValidator = _validationServices.GetInputValidator(_cell);
				RefreshTextValue();
				OnPropertyChanged(nameof(Cell));
				OnPropertyChanged("SelectableValues");
				OnPropertyChanged(nameof(ContextMenuItems));
			}
		}

		public HostedControlType SuggestedControlType
		{
			get
			{
				if (CellPresentation != null)
				{
					switch (CellPresentation.PresentationTypeHint)
					{
						case CellPresentationType.CheckBox:
							return HostedControlType.CheckBox;
						case CellPresentationType.Standard:
						{
							// A non-empty selection list turns a default text cell into a combo
							// box.
							if (SelectionList != null && (SelectionList.Items?.Any() ?? false))
							{
								return HostedControlType.ComboBox;
							}

							return HostedControlType.TextBox;
						}
						// If we want to implement a hosted control for Memo/ResizableMemo then we should do so here.
					}
				}
				return HostedControlType.Default;
			}
		}

		public WidgetElement Widget
		{
			get => _widget;
			set
			{
				_widget = value;
				OnPropertyChanged(nameof(Widget));
			}
		}

		public ICellValueSelectionList SelectionList
		{
			get
			{
				// The list is built once and cached; later changes to the cell or presentation do
				// not rebuild it, and CellPresentation must be set by the first read.
				if (_selectionList == null)
				{
					var listSvc = _services.GetCellValueListServices();
					Action<ICell, string> selectionCommitHandler = (cell, value) =>
					{
						CommitEdit(cell, value);
					};
					// A null list from the service becomes the empty list, so Items can be read
					// without a null check.
					_selectionList = listSvc.GetList(_cell, CellPresentation.UniformId, selectionCommitHandler) ?? NullCellValueSelectionList.Empty;
				}
				return _selectionList;
			}
		}

		public bool HasSelectableItems => SelectionList.Items.Any();

		// The handler that the UI control can use to delegate key stroke handling for the
		// drop-down list (if there is one present).
		public Action<KeyEventArgs> SelectionListKeyHandler { get; set; }

		// Called just before the proposed value is checked for viability.  Needed for
		// support of multi-control input like our date picker.  We have a bound textbox
		// for basic entry and a calendar control for click-based date selection.
		public Action ValueFinalizer { get; set; }

		public IEnumerable<ContextMenuItem> ContextMenuItems => _services.GetContextMenuServices().GetMenuContent(_cell);

		public bool IsBooleanModel { get; private set; }

		public bool BooleanValue
		{
			get => _booleanValue;
			set
			{
				if (_booleanValue == value)
				{
					return;
				}
				// Marks the sheet edited before the value changes; a commit with real changes
				// clears the flag again.
				Sheet.EditsOccurred = true;
				SetBooleanValue(value);
				// When the sheet commits checkboxes immediately, each toggle writes "X" or empty
				// to the cell at once.
				if (Sheet.CommitCheckBoxChangesImmediately)
				{
					CommitEdit();
				}
			}
		}

		private void SetBooleanValue(bool value)
		{
			if (_booleanValue == value)
			{
				return;
			}
			_booleanValue = value;
			OnPropertyChanged(nameof(BooleanValue));
		}

		/// <summary>
		/// Boolean models accept only bool and text models only string; ForceUpdate is reset in
		/// finally even when the type check throws.
		/// </summary>
		public void SetValue(object value, bool forceUpdate = false)
		{
			try
			{
				ForceUpdate = forceUpdate;
				if (IsBooleanModel)
				{
					if (!(value is bool))
					{
						throw new ArgumentException("Boolean model may only accept boolean values.");
					}
					BooleanValue = (bool)value;
					return;
				}

				if (!(value is string))
				{
					throw new ArgumentException("Text model may only accept text values.");
				}

				Text = (string)value;
			}
			finally
			{
				ForceUpdate = false;
			}
		}

		public event EventHandler<EventArgs<RichEditViewModel>> ValueRefreshed;

		public void RefreshValue()
		{
			RefreshTextValue();
			RefreshBooleanValue();
			ValueRefreshed.RaiseEvent(this, new EventArgs<RichEditViewModel>(this));
			SelectionStart = 0;
			// Selects the whole refreshed text so the next keystroke replaces it.
			SelectionLength = Text.Length;
		}

		public bool IsInvalidValue => Cell != null && CellMetadataHelper.CurrentCellIsInvalid(Sheet);

		/// <summary>
		/// The character goes to the base only when the validator did not take it or the entry is
		/// refused; a processed character has already updated Text.
		/// </summary>
		public override void SendChar(char c)
		{
			var textTyped = c.ToString();
			if (!ValidateKeyboardInput(textTyped))
			{
				base.SendChar(c);
			}
		}

		private void RefreshBooleanValue()
		{
			if (IsBooleanModel && _cell != null)
			{
				var element = Sheet.CalcModelAdaptor.ResolveEffectiveElement(_cell);
				// A checkbox is checked only when the effective element's text is exactly "X".
				var boolVal = element.Value.AsString == "X";
				SetBooleanValue(boolVal);
			}
			else
			{
				SetBooleanValue(false);
			}
		}

		private void RefreshTextValue()
		{
			var formattedValue = GetCellValue();
			// Skipped without a cell, matching GetCellValue's handling of null.
			if (_cell != null)
			{
				GetEnterableValue(_cell.Value, ref formattedValue);
			}
			Text = formattedValue;
		}

		public bool ValidateKeyboardInput(string enteredText)
		{
			if (string.IsNullOrEmpty(enteredText))
			{
				return true;
			}

			var t = Text;
			var start = SelectionStart;
			var len = SelectionLength;
			// The validator may rewrite the text and selection through the ref arguments; the new
			// selection is applied only when it reports processed.
			var processed = _inputValidator.ProcessInput(enteredText, ref t, ref start, ref len);

			// When formula input is blocked, text that would become a formula is dropped before it
			// reaches Text.
			if (!IsEntryAllowed(t))
			{
				return false;
			}

			Text = t;
			if (processed)
			{
				SelectionStart = start;
				SelectionLength = len;
			}

			return processed;
		}

		private string GetCellValue()
		{
			if (_cell == null)
			{
				return string.Empty; // Avoid strangeness like '{}' in the display
			}

			// Falls back to the sheet's selected presentation when this editor has none of its
			// own.
			var myPres = _cellPresentation ?? Sheet.SelectedCellPresentation;
			if (myPres == null)
			{
				return _cell.Value.AsString;
			}

			return _fmtServices.FormatValue(myPres.ValueFormat, _cell.Value.Variant).Text;
		}

		public bool BeginEdit(bool makeActive)
		{
			if (makeActive)
			{
				Sheet.SetFocus(this);
			}
			EditState = EditDisplayMode.Edit;
			var cellHasFormula = Sheet.ShowFormulaInCellEditor && !string.IsNullOrEmpty(_cell.Formula);
			// In dev mode a custom formula is shown only while the user has entered no value over
			// it.
			var customFormulaFromService = DevModeMetadata.IsDevModeEnabled(PreferenceRepository.Current) && _cell.HasCustomFormula && _cell.EnteredValue.IsUnset;
			if (cellHasFormula || customFormulaFromService)
			{
				// Format the editor text as a formula.
				var formulaText = "=" + _cell.Formula;
				// An empty formula shows a quoted empty string rather than a lone "=".
				if (formulaText == "=")
				{
					formulaText = "\"\""; // Ensure we recognize as "use value".
				}

				SetTextWithoutEdit(formulaText);
			}
			else if (_cell != null)
			{
				// Only allow raw entry if there is not a formattable text value
				var raw = GetCellValue();
				// Raw text replaces the formatted display only when the value converts back to
				// something enterable, such as a date or a number.
				if (GetEnterableValue(_cell.Value, ref raw))
				{
					SetTextWithoutEdit(raw);
				}
			}
			SelectionStart = 0;
			SelectionLength = Text.Length;
			return true;
		}

		private bool _preparedForCommit;

		public void PrepareForCommit()
		{
			// The flag stops CommitEdit from running the finalizer a second time; it is cleared on
			// every commit.
			_preparedForCommit = true;
			ValueFinalizer?.Invoke();
		}

		public bool CommitEdit()
		{
			return CommitEdit(_cell, Text);
		}

		public bool CommitEdit(ICell cell, string enteredText)
		{
			if (cell == null)
			{
				return false;
			}

			// The input is trimmed, so "  12 " is handled as "12"; a null entry would throw here.
			enteredText = enteredText.Trim();

			if (!_preparedForCommit)
			{
				PrepareForCommit();
			}
			_preparedForCommit = false;

			if (IsEntryAllowed(enteredText) == false)
			{
				return false;
			}

			// An array reference out of bounds shows a stop message and returns true, so the
			// caller treats the entry as handled although nothing was written.
			if (!Sheet.CalcModelAdaptor.IsArrayReferenceInBounds(cell))
			{
				const string nopeMessage ="An entry cannot be made to this field at this time.  " +
					"Check for Forms Updates to be certain you have the latest version.  Use the navigation controls at the top of the page and try again.  " +
					"If the problem persists, please refer to \"Form Prevents Data Entry\" in the BRASAREN Knowledge Library.";
				var evt = new DisplaySimpleMessageEventArgs
				{
					Caption = "Data Entry Prevented",
					Message = nopeMessage,
					MessageType = "Stop",
					IsCancel = true,
					IsDefault = true,
					Content = "_Close",
				};
				Sheet.EventAggregator.GetEvent<DisplaySimpleMessageEvent>().Publish(evt);
				Sheet.EditsOccurred = false;
				return true;
			}

			var originalElement = Sheet.CalcModelAdaptor.ResolveEffectiveElement(cell);
			// Entering "0" into a hard-coded-zero cell writes nothing.
			if (cell.IsHardCodedZero() && enteredText == "0")
			{
				Sheet.EditsOccurred = false;
				return true;
			}

			// We need to check for valid input even if the entered text is the same as the
			// previous value because we may be setting a default to correct something that
			// was entered in error.

			var dataChanged = false;
			// Stays Unset on the formula path, so the formula step clears the stored value.
			RuntimeValue newValue = Variant.Unset;

			var formulaMatch = GroupedFormulaRegex.Match(enteredText);
			if (formulaMatch.Success)
			{
				var identifier = formulaMatch.Groups[1].Value;
				var formula = formulaMatch.Groups[2].Value;
				// The formula goes to the effective element when it is a cell, otherwise to the
				// edited cell.
				var element = originalElement as ICell ?? cell;
				dataChanged = true;
				QueuePendingAction(() =>
				{
					// Order matters: the override is cleared and the value reset before the
					// formula is set, then hide-row and hide-column bindings are processed and the
					// optional name is registered.
					element.ClearOverride();
					element.Value = newValue;
					element.Formula = formula;
					ProcessFormulaBindAction(element, BindingAction.Default); // validate if sollavo.bindings exist
					if (!string.IsNullOrEmpty(identifier))
					{
						Sheet.SetGlobalName(identifier, element.UniformId);
					}
				});
			}
			else
			{
				// Checkbox models commit "X" for checked and empty text for unchecked, whatever
				// text was entered.
				var textEntry = IsBooleanModel ? (BooleanValue ? "X" : string.Empty) : enteredText;
				// In allowed behavior for some participants, periods are entered in blank
				// or protected cells.  We don't want them when we can't edit the cell.  We could consider
				// allowing periods to be entered when the cell actually could be edited.
				if (textEntry.Equals("."))
				{
					Sheet.EditsOccurred = false;
					return true;
				}
				if (string.IsNullOrWhiteSpace(textEntry))
				{
					var currentValue = originalElement.Value;
					// Pressing delete on a cell with a blank whitespace will not give an error.
					//				   A function will still exists on the cell with a whitespace assigned to it, instead of clearing the cell out.
					var desiredValue = originalElement.HasStaticValue || originalElement.IsCalculated || 
						Sheet.IsRecordBased || cell.IsCalculated ? 
						RuntimeValue.Empty : RuntimeValue.Unset;
					var currentNumericValue = currentValue.Variant.TryAsDouble;
					// When clearing out a cell that is calculated but has a current value of zero don't change anything.
					if (!desiredValue.Equals(currentValue) && (!originalElement.IsCalculated || !currentValue.IsNumeric || !currentNumericValue.IsSuccess || !currentNumericValue.Value.Equals(0.0)))
					{
						dataChanged = true;
						RemoveUserLinkOrOptionBoxOverride(originalElement);
						originalElement.Value = desiredValue;
						CellMetadataHelper.SetCurrentCellIsInvalid(Sheet, false);
					}
					else
					{
						// User hit Delete but nothing changed; nothing to worry about on their part.
						Sheet.EditsOccurred = false;
						return true;
					}
				}
				else if (ValidateEntry(textEntry, out newValue))
				{
					// make sure that the new value is truly different than the original,
					// else decimals with trailing zeroes will incorrectly trigger data-changed events
					var originalValue = originalElement.Value;
					// Numbers whose text matches count as unchanged, so "1.50" over 1.5 raises no
					// change.
					if (!originalValue.Equals(newValue) && (!originalValue.IsNumeric || !originalValue.AsString.Equals(newValue.AsString)))
					{
						dataChanged = true;
						RemoveUserLinkOrOptionBoxOverride(originalElement);
						QueuePendingAction(() => originalElement.Value = newValue);

						// There is a bug with entering values less than one (.5) in to a cell that has a percent format.
						// The value will get entered in to the cell as (.5) instead of (50). The code here will format the value to
						// remove the decimal places and update it
						if (newValue.IsDouble)
						{
							// Percent-formatted text keeps the value as validated; otherwise the
							// formatted text is parsed again and written a second time, so the
							// cell ends up with the value as it displays.
							var newValueNumberFormattedToEnter = Sheet.CalcModelAdaptor.GetCellValueAsText(CellPresentation.ValueFormat, _fmtServices, newValue.Variant);
							if (!newValueNumberFormattedToEnter.Text.EndsWith("%"))
							{
								var formattedTextNoDecimals = newValueNumberFormattedToEnter.ToVariant().TryAsDecimal;
								if (formattedTextNoDecimals.IsSuccess && ValidateEntry(formattedTextNoDecimals.Value.ToString(), out var textNumberFormattedToEnter))
								{
									// The reparsed value keeps the sign of the original entry; if
									// the two signs differ it is negated.
									if ((newValue.AsDouble < 0 && textNumberFormattedToEnter.AsDouble > 0) || (newValue.AsDouble > 0 && textNumberFormattedToEnter.AsDouble < 0))
									{
										textNumberFormattedToEnter = RuntimeValue.Create(textNumberFormattedToEnter.AsDouble * -1);
									}
									QueuePendingAction(() => originalElement.Value = textNumberFormattedToEnter.AsDouble);
								}
							}
						}
					}
					else
					{
						// User entered the same value; nothing to worry about on their part.
						Sheet.EditsOccurred = false;
						return true;
					}
				}
			}

			if (dataChanged)
			{
				// Checkbox editors keep focus after a commit; text editors give it up.
				if (IsBooleanModel == false)
				{
					WantsFocus = false;
				}

				var cellArgs = new EventArgs<ICell>(cell);
				Sheet.NotifyCellCommiting(cellArgs);

				EditState = EditDisplayMode.Selection;
				Sheet.EditsOccurred = false;
				// Recalculation is skipped while edit updates are locked, but the cell is still
				// invalidated and marked modified.
				if (!Sheet.LockEditUpdates)
				{
					Sheet.Recalculate();
				}
				Sheet.InvalidateCell(cell, newValue);
				ICellExtensions.SetModified(cell);

				return true;
			}

			// Reached when a formula or value was refused, leaving the editor open.
			return false;
		}

		private void QueuePendingAction(Action action)
		{
			// NOTE: Fig 27128
			// We used to queue these actions to the deferred task, please see the comments in
			// Sheet.EnqueueDeferredTask for more details on why this had to be changed.
			action.Invoke();
		}

		private void RemoveUserLinkOrOptionBoxOverride(IRuntimeElement element)
		{
			// Define special behavior for editing a hyperlink/option-box field.  If the user calculation
			// does not already modify the link/option-box, then just:
			//	 + restore the original value
			//	 + rename to empty text (to force SpaceAce to call us back when the field is clicked)
			// that way the shape fill and all click metadata are preserved, but editing the link text just works.
			var metadata = element.Metadata;
			// Hyperlink, option-box and hard-coded-zero overrides are dropped before a user value
			// is written.
			if (metadata.HasValue(StandardRuntimeMetadata.UserLink) || 
				metadata.HasValue(StandardRuntimeMetadata.OptionBoxOverride) ||
				metadata.HasValue(StandardRuntimeMetadata.IsHardCodedZero))
			{
				element.ClearOverride();
			}
		}

		public void CancelEdit()
		{
			RefreshValue();
			WantsFocus = false;
			EditState = EditDisplayMode.Selection;
		}

		public void EnterEditMode()
		{
			// Runs once per sheet edit session, only for text models that are already in Edit
			// state.
			if(IsBooleanModel || EditState != EditDisplayMode.Edit || Sheet.EnteredEditMode)
			{
				return;
			}
			Sheet.EnteredEditMode = true;
			SelectionStart = Text.Length;	// Put at end for keyboard convenience
			SelectionLength = 0;
		}

		public EditDisplayMode EditState
		{
			get => _editState;
			private set
			{
				_editState = value;
				OnPropertyChanged(nameof(EditState));
			}
		}

		public void Relayout()
		{
			var loc = Sheet.GetActiveCellLocation();
			Top = loc.Top;
			Left = loc.Left;
			Width = loc.Width;
			Height = loc.Height;
		}

		public static bool GetEnterableValue(RuntimeValue value, ref string formattedValue)
		{
		    // Text that parses as a date with a year after 1000 is returned unchanged as
		    // enterable.
		    if (DateTime.TryParse(formattedValue, out var enteredDate) && enteredDate.Year > 1000) return true;// new date format
		    if (DateTime.TryParseExact(formattedValue, "mmddyyyy", null, DateTimeStyles.None, out enteredDate) || DateTime.TryParseExact(formattedValue, "mmddyy", null, DateTimeStyles.None, out enteredDate))
			{
                if (enteredDate.Month <= 12 && enteredDate.Day <= 31 && enteredDate.Year>1000) return true;
			}

			if (value.IsEnhancedValue)
			{
				// Enhanced values are unwrapped to their inner value before the numeric check.
				value = value.AsEnhancedValue.Value;
			}
			if (value.IsInt32 || value.IsDouble || value.IsDecimal)
			{
				// For currency fields with parentheses, use the value to check if a number was entered.
				if (formattedValue.Length >= 2 && formattedValue[0] == '(' && formattedValue[formattedValue.Length-1] == ')')
				{
					// Parenthesised currency text is replaced by the plain number, so "(50)"
					// becomes "-50".
					formattedValue = value.AsDouble.ToString(CultureInfo.InvariantCulture);
				}
				// If the original text is numeric, drop the leading zeroes
				// Ignore decimal strings because they may have trailing zeroes
				// If property name for schedule is numeric only, it wasn't able to be edited.  Revert back to original format so can edit.
				var decimalElements = formattedValue.Split('.');
	            var numDecimals = 0;
	            if (decimalElements.Length == 2)
	            {
	                // Problem with decimals always produces a round up/down issue. This change will keep the schedule dep number as originally entered.
	                numDecimals = decimalElements[1].Trim().Length;
	                if (double.TryParse(decimalElements[0], out var left) && double.TryParse(decimalElements[1], out var right))
	                {
	                    // With one decimal point the text becomes left + right/100; "12.5" gives
	                    // 12.05 and "3.75" gives 3.75.
	                    formattedValue = (left + (right / 100)).ToString(CultureInfo.InvariantCulture);
	                }
	            }
				// NumberStyles.Any accepts currency symbols, thousands separators and parentheses
				// in the current culture.
				if (double.TryParse(formattedValue, NumberStyles.Any, null, out var d))
		        {
		            // we pass the value because it contains the proper number of decimal digits, while the text
				    // format may just be a whole number.
	                // Problem with decimals always produces a round up/down issue. This change will keep the schedule dep number as originally entered
	                var textFormat = "0.".PadRight(numDecimals + 2, '0'); 
				    // Ensure negative displays as negative
					formattedValue = value.AsDouble.ToString(textFormat);
					return true;
				}
			}
			// Non-numeric values and text that does not parse leave formattedValue unchanged and
			// report false.
			return false;
		}

		private void ProcessFormulaBindAction(ICell cell, BindingAction action)
		{
			// A formula mentioning HIDEROW or HIDECOL, in any case, gets a row binding if HIDEROW
			// appears, otherwise a column binding.
			var containsHideRow = cell.Formula.ContainsIgnoreCase("HIDEROW");
			var containsHideCol = cell.Formula.ContainsIgnoreCase("HIDECOL");
			if (containsHideRow || containsHideCol)
			{
				Sheet.HandleHideRowOrColBinding(cell.UniformId, containsHideRow ? MatrixAxis.Row : MatrixAxis.Col, action);
			}
		}

		private bool ValidateEntry(string textEntry, out RuntimeValue value)
		{
			// InputValidator is empty when neither a cell nor a ValueFormat is set (reset state).
			var isValid = _inputValidator.ValidateInput(textEntry, _validationConfirmation, out value);
			var selListControl = SelectionList;
			// Free text typed into a fixed (non-custom) combo box is stored as a string even when
			// the validator converted it to a number or date.
			if (!value.IsString && SuggestedControlType == HostedControlType.ComboBox && selListControl != null && !selListControl.IsUserCustomList)
			{
				// Values were getting corrupted to "n/a" on editing.
				// Given a combo box, the user can select from predefined items.  However, they can also enter any
				// text value directly.  The validator is going to try to convert all text values to double or datetime.
				// For combo's adv from allowed values, convert back to string.
				value = RuntimeValue.Create(value.AsString);
			}
			var valueIsInvalid = !isValid || (value.IsEnhancedValue && value.AsEnhancedValue.ExtraData.IsError());
			CellMetadataHelper.SetCurrentCellIsInvalid(Sheet, valueIsInvalid);
			return isValid;
		}

		private bool IsEntryAllowed(string text)
		{
			bool allowed;

			// Scratch work must first be checked before allowing the input text to be sent to the cell
			if (!Sheet.AllowFormulaInput)
			{
				if (DevModeMetadata.IsDevModeEnabled(PreferenceRepository.Current))
				{
					allowed = true;
				}
				else
				{
					allowed = !FormulaRegex.IsMatch(text);
				}
			}
			else
			{
				allowed = true;
			}
			return allowed;
		}

		/// <summary>
		/// This method provides basic hit testing so that control editors are able to do it correctly.
		/// There things like floating headers and paper mode make the location that the drawing element is presented
		/// at the times where we are rendering the edit control and actually allowing the virtual sheet to be scrolled to 
		/// offset this
		/// </summary>
		/// <param name="pt">The point to use for normalization</param>
		public override bool Contains(Point pt)
		{
			// The point is first shifted by the sheet's scroll position, then tested.
			return base.Contains(Sheet.NormalizeToScrollPosition(pt));
		}
	}
}
