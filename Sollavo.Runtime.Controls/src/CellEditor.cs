using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Sollavo.Runtime.Calculation.Validation;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using Sollavo.UI.Wpf.Extensions;
using Sollavo.Runtime.Controls.LorviLin;

namespace Sollavo.Runtime.Controls
{
	/// <summary>
	/// Custom control for editing and presenting cell content.
	/// </summary>
	[TemplatePart(Name="PART_EditControlHost", Type=typeof(Grid))]
	[TemplatePart(Name="PART_WidgetHost", Type=typeof(StackPanel))]
	[TemplatePart(Name="PART_ControlRoot", Type = typeof(Grid))]
	[TemplatePart(Name="PART_LogicalCellEditor", Type = typeof(Control))]
	[TemplatePart(Name="PART_NumericCellEditor", Type = typeof(Control))]
	[TemplatePart(Name="PART_StringCellEditor", Type = typeof(Control))]
	[TemplatePart(Name="PART_StringListCellEditor", Type = typeof(Control))]
	[TemplatePart(Name="PART_FrontWidgetHost", Type=typeof(StackPanel))]
	public class CellEditor : Control
	{
		/// <summary>
		/// Cell editor control for editing a logical value, such as a bool.
		/// </summary>
		private const string LogicalCellEditorName = "PART_LogicalCellEditor";

		/// <summary>
		/// Cell editor control for editing a numeric value.
		/// </summary>
		private const string NumericCellEditorName = "PART_NumericCellEditor";

		/// <summary>
		/// Cell editor contorl for editing a string value.
		/// </summary>
		private const string StringCellEditorName = "PART_StringCellEditor";

		/// <summary>
		/// Cell editor control for editing a string value from a list.
		/// </summary>
		private const string StringListCellEditorName = "PART_StringListCellEditor";

		/// <summary>
		/// The name of the containing host control that is comprised of the cell editor controls, and the buttons.
		/// </summary>
		private const string ControlRootName = "PART_ControlRoot";

		/// <summary>
		/// Containing host control that encompasses any cell editors.
		/// </summary>
		private const string EditControlHostName = "PART_EditControlHost";

		/// <summary>
		/// Name of a control or stackpanel that contains widgets that should be displayed in the front of the control.
		/// </summary>
		private const string FrontWidgetHostName = "PART_FrontWidgetHost";

		/// <summary>
		/// Name of the control that contains any bound <see cref="WidgetElement"/>s.
		/// </summary>
		private const string BackWidgetHostName = "PART_WidgetHost";

		/// <summary>
		/// Name of the widget provided in the template for a <see cref="WidgetElement"/>.
		/// </summary>
		private const string WidgetName = "PART_Widget";

		/// <summary>
		/// The last-seen logical editor control identified in an applied visual template.
		/// </summary>
		private CheckBox _logicalEditor;

		/// <summary>
		/// The last-seen string editor control identified in an applied visual template.
		/// </summary>
		private TextBox _stringEditor;

		/// <summary>
		/// The last-seen selectable string editor control identified in an applied visual template.
		/// </summary>
		private ComboBox _stringListEditor;

		/// <summary>
		/// The last-seen numeric editor control identified in an applied visual template.
		/// </summary>
		private TextBox _numericEditor;

		/// <summary>
		/// The last-seen host control identified in an applied visual template.
		/// </summary>
		private Grid _editControlHost;

		/// <summary>
		/// The last-seen widget control identified in an applied visual template that contains widgets that should appear in front of the editor.
		/// </summary>
		private StackPanel _frontWidgetHost;

		/// <summary>
		/// The last-seen widget control identified in an applied visual template.
		/// </summary>
		private StackPanel _backWidgetHost;

		private IInputValidator _inputValidator;

		private readonly Queue<Tuple<CellElement, RuntimeValue>> _valueQueue;

		private readonly Queue<Tuple<BindingExpression, BindingGroup>> _bindingQueue;

		private readonly DispatcherTimer _queueProcessor;

		
		public static readonly DependencyProperty CellEditorProperty = DependencyProperty.RegisterAttached("CellEditor", typeof(CellEditor), typeof(FrameworkElement));

		public static readonly DependencyProperty InternalDataContextProperty = DependencyProperty.Register("InternalDataContext", typeof(Object), typeof(CellEditor), new UIPropertyMetadata(null, new PropertyChangedCallback(OnInternalDataContextChanged), new CoerceValueCallback(OnCoerceInternalDataContext)));

		/// <summary>
		/// Specifies the dependency property by which the sequence of
		/// <see cref="WidgetElement"/> objects are provided to the control.
		/// </summary>
		public static readonly DependencyProperty WidgetsProperty = DependencyProperty.Register("Widgets", typeof(IEnumerable<WidgetElement>), typeof(CellEditor), new UIPropertyMetadata(null));

		public static readonly DependencyProperty CellElementProperty = DependencyProperty.Register("CellElement", typeof (CellElement), typeof (CellEditor), new UIPropertyMetadata (null, OnCellElementChanged));

		static CellEditor ()
		{
			DefaultStyleKeyProperty.OverrideMetadata (typeof (CellEditor), new FrameworkPropertyMetadata (typeof (CellEditor)));
		}

		public CellEditor ()
		{
			// Required for initial data binding to DataContext.UserControl
			SetBinding (InternalDataContextProperty, new Binding ());
			_valueQueue = new Queue<Tuple<CellElement, RuntimeValue>> ();
			_bindingQueue = new Queue<Tuple<BindingExpression, BindingGroup>> ();
			// Commits are applied from this timer rather than inline, so the sheet is updated
			// outside the event that triggered the commit. At 10 ms the queue is drained on the
			// next dispatcher tick after Start.
			_queueProcessor = new DispatcherTimer () {Interval = TimeSpan.FromMilliseconds (10)};
			_queueProcessor.Tick += (s, e) => ProcessQueues ();
		}

		public override void OnApplyTemplate ()
		{
			base.OnApplyTemplate ();

			_logicalEditor = GetTemplateChild (LogicalCellEditorName) as CheckBox;
			_stringEditor = GetTemplateChild (StringCellEditorName) as TextBox;
			_stringListEditor = GetTemplateChild (StringListCellEditorName) as ComboBox;
			_numericEditor = GetTemplateChild (NumericCellEditorName) as TextBox;
			_editControlHost = GetTemplateChild (EditControlHostName) as Grid;
			_backWidgetHost = GetTemplateChild (BackWidgetHostName) as StackPanel;
			_frontWidgetHost = GetTemplateChild (FrontWidgetHostName) as StackPanel;

			SetupTextChangedHandlers (_numericEditor);
			SetupTextChangedHandlers (_stringEditor);
			SetupSelectionChangedHandlers (_stringListEditor);
			WireUpStringListEditor ();

			// DisplayEditorItems was requested before the template parts existed.
			if (_scheduleDisplay)
			{
				Dispatcher.BeginInvoke (System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart (DisplayEditorItems));
			}

		}

		public static void SetCellEditor (FrameworkElement element, CellEditor value)
		{
			element.SetValue (CellEditorProperty, value);
		}

		public static CellEditor GetCellEditor (FrameworkElement element)
		{
			return (CellEditor)element.GetValue (CellEditorProperty);
		}

		/// <summary>
		/// Override to modify the internal data context before assignment.
		/// </summary>
		/// <param name="o">The dependency object on which this property has coercion applied.</param>
		/// <param name="value">A value to coerce.</param>
		/// <returns>The coerced value being applied.</returns>
		private static object OnCoerceInternalDataContext(DependencyObject o, object value)
		{
			CellEditor control = o as CellEditor;

			if (control == null)
			{
				return value;
			}

			return control.OnCoerceInternalDataContext(value);
		}

		/// <summary>
		/// Called when our internal data context value property has changed.
		/// </summary>
		/// <param name="o">Dependency object whose value is changing.</param>
		/// <param name="e">Argument holding old and new values.</param>
		private static void OnInternalDataContextChanged (DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			CellEditor control = o as CellEditor;

			if (control != null)
			{
				control.OnInternalDataContextChanged (e.OldValue as SheetViewModelElement, e.NewValue as SheetViewModelElement);
			}      
		}

		/// <summary>
		/// Called before the <see cref="InternalDataContextProperty"/> value is applied to the element.
		/// </summary>
		/// <param name="value">The candidate data context value to be applied.</param>
		/// <returns>The approved data context value to be applied.</returns>
		protected virtual object OnCoerceInternalDataContext(object value)
		{
			return value;
		}

		/// <summary>
		/// Called when <see cref="InternalDataContextProperty"/> has changed.
		/// </summary>
		/// <param name="oldValue">The old data context value.</param>
		/// <param name="newValue">The new data context value.</param>
		protected virtual void OnInternalDataContextChanged (SheetViewModelElement oldValue, SheetViewModelElement newValue)
		{
			// Cleanup subscription, if exists, to cell element change observable.
			CleanupSubscription (_elementChangingSubscription, out _elementChangingSubscription);

			// Cleanup subscription, if exists, to cell element edit commit observable.
			CleanupSubscription (_elementCommitEditSubscription, out _elementCommitEditSubscription);

			// Cleanup subscription, if exists, to cell element edit cancel observable.
			CleanupSubscription (_elementCancelEditSubscription, out _elementCancelEditSubscription);

			// Cleanup subscription, if exists, to cell element show value list observable.
			CleanupSubscription (_elementShowValueListSubscription, out _elementShowValueListSubscription);

			// Cleanup subscription, if exists, to cell element override change observable.
			CleanupSubscription (_elementOverrideChangingSubscription, out _elementOverrideChangingSubscription);

			// Cleanup subscription, if exists, to cell element lock change observable.
			CleanupSubscription (_elementLockChangingSubscription, out _elementLockChangingSubscription);

			// All six subscriptions follow the sheet of the new data context; the old ones are
			// disposed above so a previous sheet stops driving this editor.
			if (newValue != null)
			{
			    SheetViewModel sheet = newValue.Sheet;

				// Establish subscription to cell element change observable.
				_elementChangingSubscription = sheet.CellElementChanging.Subscribe (oldcellelement =>
				{
					// Moving to another cell commits the pending edit first.
					CommitEdits ();
				});

				// Establish subscription to cell element edit commit observable.
				_elementCommitEditSubscription = sheet.CellElementCommitEdit.Subscribe (oldcellelement =>
				{
					CommitEdits ();
				});

				// Establish subscription to cell element edit cancel observable.
				_elementCancelEditSubscription = sheet.CellElementCancelEdit.Subscribe (oldcellelement =>
				{
					CancelEdits ();
				});

				// Establish subscription to cell element show value list observable.
				_elementShowValueListSubscription = sheet.CellElementShowValueList.Subscribe (oldcellelement =>
				{
					ShowValueList ();
				});

				// Establish subscription to cell element override change observable.
				_elementOverrideChangingSubscription = sheet.CellElementOverrideChanging.Subscribe (oldcellelement =>
				{
					DisplayEditorItems ();
				});

				// Establish subscription to cell element lock change observable.
				_elementLockChangingSubscription = sheet.CellElementLockChanging.Subscribe (oldcellelement =>
				{
					// A lock change commits the current edit before the editor is redrawn.
					CommitEdits ();
				});
			}
		}

		/// <summary>
		/// Clean up a subscription to some observable.
		/// </summary>
		/// <param name="oldSubscription">Existing subscription to dispose.</param>
		/// <param name="newSubscription">New subscription.</param>
		private static void CleanupSubscription (IDisposable oldSubscription, out IDisposable newSubscription)
		{
			if (oldSubscription != null)
			{
				oldSubscription.Dispose ();
			}
			// Always nulls the field, even if nothing was subscribed.
			newSubscription = null;
		}

		/// <summary>
		/// Gets/Sets a sequence of <see cref="WidgetElement"/> objects to be
		/// displayed next to or behind the edit control to indicate some state of
		/// the <see cref="CellElement"/> being edited.
		/// </summary>
		public IEnumerable<WidgetElement> Widgets
		{
			get { return (IEnumerable<WidgetElement>)GetValue (WidgetsProperty); }
			set { SetValue (WidgetsProperty, value); }
		}

		public CellElement CellElement
		{
			get { return (CellElement) GetValue (CellElementProperty); }
			set { SetValue (CellElementProperty, value); }
		}

		private static void OnCellElementChanged (DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			CellEditor control = o as CellEditor;
			if (control != null)
				control.OnCellElementChanged ((CellElement) e.OldValue, (CellElement) e.NewValue);
		}

		protected virtual void OnCellElementChanged (CellElement oldValue, CellElement newValue)
		{
			// Without a bound cell there is no validator, and typed text is then not filtered.
			if (newValue != null && newValue.BoundCell != null)
			{
				_inputValidator = newValue.Sheet.Services.GetInputValidationServices ().GetInputValidator (newValue.BoundCell);
			}
			else
			{
				_inputValidator = null;
			}
			WireUpStringListEditor ();
			DisplayEditorItems ();
			EditsOccurred = false;
		}

		private bool EditsOccurred
		{
			// The flag lives on the data context, so it is shared by whatever else binds to that
			// element.
			get { return  (DataContext as EditableCellElement) != null && ((EditableCellElement) DataContext).EditsOccurred; }
			set
			{
				var cellElement = DataContext as EditableCellElement;
				if (cellElement != null)
					cellElement.EditsOccurred = value;
			}
		}

		#region Content Changes.

		/// <summary>
		/// Setup our textbox to monior text changes.
		/// </summary>
		/// <param name="textBox">Textbox to setup.</param>
		private void SetupTextChangedHandlers (TextBox textBox)
		{
			if (textBox == null)
				return;
			textBox.PreviewTextInput += ValidatePreviewTextInput;
			textBox.TextChanged += textBox_TextChanged;
		}

		private void ValidatePreviewTextInput (object sender, TextCompositionEventArgs e)
		{
			var textBox = sender as TextBox;
			// Only runs when a validator exists and the box is editable; without a validator all
			// typed input passes through.
			if (textBox != null && _inputValidator != null && !textBox.IsReadOnly && ProcessKeyboardInput(textBox, e.Text))
			{
				e.Handled = true;
			}
		}

		public bool ProcessKeyboardInput(TextBox textBox, string enteredText)
		{
			bool handled = false;
			//Don't process the carriage return. Only the return key signifies the commit of the edit.
			if (enteredText == "\r" || enteredText == "\n")
			{
				handled = false;
			}
			else
			{
				//don't do validation as the user is typing: the text box takes the text, and it is validated on commit
				handled = false;
			}
			return handled;
		}


		/// <summary>
		/// Setup our selectable combo box to monitor a change in selection and Drop Down Opened event. This will allow us to detect when our edit zone has been edited. <see cref="EditsOccurred"/></summary>
		/// <param name="comboBox">Combox to monitior.</param>
		private void SetupSelectionChangedHandlers(ComboBox comboBox)
		{
			if (comboBox == null)
				return;
			comboBox.SelectionChanged += comboBox_SelectionChanged;
			// Handlers are added to the popup each time the drop-down opens, so they accumulate
			// over repeated openings; each only sets EditsOccurred to true.
			comboBox.DropDownOpened += (object sender, EventArgs args) =>
			{
				var popup = comboBox.Template.FindName("PART_Popup", comboBox) as Popup;
				if (popup != null)
				{
					popup.PreviewMouseLeftButtonDown += (s, e) =>
					{
						EditsOccurred = true;
					};
					popup.PreviewKeyDown += (s, e) =>
					{
						if ((e.Key == Key.Return) || (e.Key == Key.Tab))
							EditsOccurred = true;
					};
				}
			};
		}

		protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
		{
			base.OnRender(drawingContext);
			// Called on every render because the editable combo box's inner text box only exists
			// once the combo's template is loaded; earlier calls return without wiring.
			SetupTextChangedHandlers(_stringListEditor);
		}


		/// <summary>
		/// Setup our custom (text editable) combo box to monitor text and selection changes and wire up <see cref="TextBox"/>.
		/// </summary>
		/// <param name="comboBox">Editable combobox to setup.</param>
		private void SetupTextChangedHandlers (ComboBox comboBox)
		{
			// The inner text box is looked up by its template part name; it is absent until the
			// combo box is loaded.
			if (comboBox == null || !comboBox.IsLoaded)
				return;

			var textBox = comboBox.Template.FindName ("PART_EditableTextBox", comboBox) as TextBox;

			if (textBox != null)
			{
				SetCellEditor (textBox, this);
				// Wiring clears EditsOccurred, so any edit flag set before this point is lost.
				EditsOccurred = false;
				textBox.TextChanged += textBox_TextChanged;
             	textBox.PreviewTextInput += ValidatePreviewTextInput;
			    textBox.ContextMenu = comboBox.ContextMenu;
			}
		}

		/// <summary>
		/// Setting up a combo box is asynchronous and could be too late for a standalone CellEditor that is already loaded.
		/// We delay until the first focus on the combobox, which is long before any setup on that string list value.
		/// </summary>
		private void WireUpStringListEditor ()
		{
			if (_stringListEditor == null)
				return;

			_stringListEditor.GotFocus += StringListEditor_GotFocus;
			// This lambda is added on each template application and each CellElement change, so
			// Loaded handlers accumulate.
			_stringListEditor.Loaded += ((s, e) => { SetupTextChangedHandlers(_stringListEditor); });
		}

		private void StringListEditor_GotFocus (object sender, RoutedEventArgs e)
		{
			var control = sender as ComboBox;

			if (control == null)
				return;

			SetupTextChangedHandlers (control);

			// Unsubscribes after the first focus so later focus changes do not wire the handlers
			// again.
			control.GotFocus -= StringListEditor_GotFocus;
		}

		#endregion

		/// <summary>
		/// Edits have been made.  Monitor textbox text changes and flag that edits have occurred.
		/// </summary>
		/// <param name="sender">Typically a TextBox but we've wired up some events to the ComboBoxes' internal textboxes as well.</param>
		/// <param name="e"><see cref="TextChangedEventArgs"/></param>
		private void textBox_TextChanged (object sender, TextChangedEventArgs e)
		{
			if (!_rebuildingEditor)
			{
				EditsOccurred = true;
			}
		}

		/// <summary>
		/// Edits have been made.  Reponsible for setting the EditsOccurred flag to true which will provide a visual indication that our control/value has changed.
		/// </summary>
		/// <param name="sender">Combo box.</param>
		/// <param name="e"><see cref="SelectionChangedEventArgs"/></param>
		private void comboBox_SelectionChanged (object sender, SelectionChangedEventArgs e)
		{
			if (!_rebuildingEditor)
			{
				EditsOccurred = true;
			}
		}

		/// <summary>
		/// Indentify the dependency property being used for text values from the currently active editor.
		/// </summary>
		/// <returns>The dependency property used to bind value from the currently active editor.</returns>
		private DependencyProperty GetDependencyProperty ()
		{
			if (_activeEditor is TextBox)
				return TextBox.TextProperty;
			if (_activeEditor is ComboBox)
				return ComboBox.TextProperty;
			if (_activeEditor is CheckBox)
				return CheckBox.IsCheckedProperty;

			// Reached only if the active editor is none of the three editor types.
			throw new Exception ("Invalid active editor");
		}

		/// <summary>
		/// Commit user value changes to the underlying sheet.
		/// </summary>
		private void CommitEdits ()
		{
			// Throttle: a commit within 250 ms of the last recorded time is dropped. The time is
			// recorded whenever EditsOccurred is still true after an attempt, which covers a
			// rejected entry (validation returned false before the flag was cleared), so a burst
			// of triggers from one rejected entry, such as element change followed by lock change,
			// raises one validation error rather than several.
			TimeSpan elapsed = DateTime.Now.Subtract(_lastFailedCommit);
			if (elapsed.TotalMilliseconds < 250)
            {
				return;
            }

			CommitEditsDo();
			if (EditsOccurred)
            {
				_lastFailedCommit = DateTime.Now;
            }
		}

		private void CommitEditsDo()
        {
            // Editing the default cell - we want to commit value changes.
            var cellElement = DataContext as EditableCellElement;

            if (_activeEditor == null || cellElement == null)
                return;

            if (_activeEditor is CheckBox)
            {
                // Commit defaults to true; an unedited checkbox therefore skips the reset below.
                var confirmEventArgs = new CommitEditConfirmationEventArgs(true, (RuntimeValue)null, (RuntimeValue)null);

                if (EditsOccurred)
                {
                    if (ValidateCheckboxEntryForCommit(confirmEventArgs))
                    {
                        if (confirmEventArgs.Commit)
                        {
                            QueueValueChange(cellElement.CellElement, confirmEventArgs.NewValue);
                        }
                    }
                    else
                    {
                        return;
                    }
                }

                // When the commit was vetoed, the checkbox is reset from the bound value so the
                // display matches the sheet.
                if (confirmEventArgs.Commit == false)
                {
                    _logicalEditor.IsChecked = cellElement.CellElement.BoundElement.Value.AsBool;
                }

                EditsOccurred = false;
            }
            else if (_activeEditor is TextBox || _activeEditor is ComboBox)
            {
                var bindingExpression = _activeEditor.GetBindingExpression(GetDependencyProperty());
                var bindingGroup = _activeEditor.BindingGroup;

                if (bindingExpression != null && bindingGroup != null)
                {
                    var confirmEventArgs = new CommitEditConfirmationEventArgs(true, (RuntimeValue)null, (RuntimeValue)null);

                    if (EditsOccurred)
                    {
                        if (ValidateEntryForCommit(confirmEventArgs))
                        {
                            if (confirmEventArgs.Commit)
                            {
                                QueueValueChange(cellElement.CellElement, confirmEventArgs.NewValue);
                                QueueBindingUpdate(bindingExpression, bindingGroup);
                                // Update value list.
                                AddToCellValueList();
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        // No edits occured.
                        confirmEventArgs.Commit = false;
                    }

                    // Vetoed or unedited entries are rolled back: the binding group discards
                    // pending edits and the target is refreshed from the source.
                    if (confirmEventArgs.Commit == false)
                    {
                        // Binding updates are queued, not applied here, so the source changes on
                        // the timer tick together with the value.
                        bindingGroup.CancelEdit();
                        bindingExpression.UpdateTarget();
                    }
                }
                EditsOccurred = false;
            }
        }

        /// <summary>
		/// Validate entry for commit, publish notifications where appropriate.
		/// </summary>
		/// <param name="confirmEventArgs">Event args to received validation results for commit, validation errors.</param>
		/// <returns><c>True</c> if successful.</returns>
		private bool ValidateEntryForCommit(CommitEditConfirmationEventArgs confirmEventArgs)
        {
            var cellElement = DataContext as EditableCellElement;
            if (cellElement == null)
            {
                return false;
            }

            // Text is trimmed before validation, so " 5 " is validated as "5". Empty text skips
            // validation and commits the empty value.
            var originalText = _activeEditor is TextBox ? ((TextBox)_activeEditor).Text : ((ComboBox)_activeEditor).Text;
            originalText = originalText.Trim();

            var valid = false;
            RuntimeValue newValue = "";
            if (originalText.IsEmpty() || ValidateEntry(originalText, out newValue))
            {
                valid = true;
            }

            if (!valid)
            {
                // On failure the raw text is wrapped and published as a validation error; a
                // handler may set IgnoreError to commit the unvalidated text anyway.
                newValue = RuntimeValue.Create(originalText);
                var cellValidationError = new RuntimeValueValidationErrorEventArgs(false, cellElement.CellElement.BoundElement.Value, newValue);
                cellElement.Sheet.ObservableSubjectHost.OnNextCellValidationError(cellValidationError);
                if (cellValidationError.IgnoreError)
                {
                    valid = true;
                }
            }

            if (valid)
            {
                confirmEventArgs.Value = cellElement.CellElement.BoundElement.Value;
                confirmEventArgs.NewValue = newValue;
                // Handlers of this notification may clear Commit or change NewValue before the
                // caller queues it.
                cellElement.Sheet.ObservableSubjectHost.OnNextCommitEditConfirmation(confirmEventArgs);
                return true;
            }
            else
            {
                // A rejected entry keeps the editor open with all text selected for retyping;
                // EditsOccurred stays true.
                SelectAllText();
                return false;
            }
        }

		/// <summary>
		/// Select all text in a text box.
		/// </summary>
		private void SelectAllText()
		{
		  var textBox = _activeEditor is TextBox ? (TextBox)_activeEditor : ((ComboBox)_activeEditor).Template.FindName("PART_EditableTextBox", _activeEditor) as TextBox;

		  if (textBox != null)
		  {
			  textBox.SelectAll();
		  }
		}

		private bool ValidateEntry(string textEntry, out RuntimeValue value)
		{
			// Without a bound cell there is no validator, and the text is taken as typed.
			if (_inputValidator == null)
			{
				value = RuntimeValue.Create(textEntry);
				return true;
			}
			return _inputValidator.ValidateInput(textEntry, out value);
		}

		private bool ValidateCheckboxEntryForCommit(CommitEditConfirmationEventArgs confirmEventArgs)
        {
            var cellElement = DataContext as EditableCellElement;
            if (cellElement == null)
            {
                return false;
            }

            RuntimeValue newValue = _logicalEditor.IsChecked == true;

            confirmEventArgs.Value = cellElement.CellElement.BoundElement.Value;
            confirmEventArgs.NewValue = newValue;
            cellElement.Sheet.ObservableSubjectHost.OnNextCommitEditConfirmation(confirmEventArgs);
            return true;
        }

		/// <summary>
		/// Add an item to the list of value boundCell.
		/// </summary>
		private void AddToCellValueList ()
		{
            // Get our cell element.
            var cellElement = DataContext as EditableCellElement;

			if (cellElement != null)
            {
                var cellValueListServices = cellElement.Sheet.Services.GetCellValueListServices();
                var newText = _activeEditor is TextBox ? ((TextBox)_activeEditor).Text : ((ComboBox)_activeEditor).Text;
                newText = newText.Trim();

                var edititem = new CellValueItem {DisplayText = newText, Value = newText};

                var isValidValue = true;
                double numericValue;
                // Numeric entries equal to zero (for example "0" or "0.00") are never remembered
                // in the value list.
                if (double.TryParse(newText, out numericValue))
                {
                    if (numericValue == 0)
                    {
                        // Ignore text entries for zero values.
                        isValidValue = false;
                    }
                }

                // Get our list associated with the cell.
                var cellValueList = cellValueListServices.GetList(cellElement.CellElement.BoundCell);

                // We're good to go if:
                //  1) we have text.
                //  2) it's a valid value.
                //  3) the list is not locked.
                //  4) we don't already have the value in our list already.
                if (newText.Length > 0 && isValidValue && cellValueList.IsLocked == false &&
                    cellValueList.Items.Contains(edititem, new CellValueItemComparer()) == false) {
                    // Add the new value.
                    cellValueList.Insert(0, edititem);
                }
            }
        }

		private void QueueValueChange(CellElement cellElement, RuntimeValue value)
		{
			_valueQueue.Enqueue(Tuple.Create(cellElement, value));
			_queueProcessor.Start ();
		}

		private void QueueBindingUpdate(BindingExpression expression, BindingGroup group)
		{
			_bindingQueue.Enqueue(Tuple.Create(expression, group));
			_queueProcessor.Start();
		}

		public void ProcessQueues ()
		{
			// Stopped first so one timer tick drains both queues exactly once; any
			// QueueValueChange during processing restarts it for a later tick.
			_queueProcessor.Stop ();

			// Get our cell element.
			var cellElement = DataContext as EditableCellElement;

			var commitComplete = new List<CellElement> ();
			// Ordinarily the cellChecked assignment will be a no-op,
			// but when publishing the results of a system calc,
			// it can throw an exception if we don't wait like this
			var checkBox = _activeEditor as CheckBox;
			// Snapshot of the checkbox state before the queued values are written, so it can be
			// restored afterwards if writing the cell values toggles the box. When no checkbox is
			// active the snapshot is false and is never used.
			bool? cellChecked = checkBox != null ? checkBox.IsChecked : false;

			// Values are written before bindings are committed, and CommitEditComplete is raised
			// only after both queues are drained, so listeners see the final cell value.
			while (_valueQueue.Count > 0)
			{
				var item = _valueQueue.Dequeue ();
				var cell = item.Item1;
				var value = item.Item2;
				// The cell receives the string form of the value, whatever type the validator
				// produced.
				cell.Value = value.AsString;
				commitComplete.Add (cell);
			}
			while (_bindingQueue.Count > 0)
			{
				var item = _bindingQueue.Dequeue ();
				var group = item.Item2;
				var expression = item.Item1;

                group.CommitEdit ();
                expression.UpdateSource ();
            }

			if (checkBox != null)
			{
				if (checkBox.IsChecked != cellChecked)
				{
					checkBox.IsChecked = cellChecked;
				}
			}

			// If the data context is not an EditableCellElement, queued values are still written
			// but no completion is reported.
			if (cellElement != null)
			{
				foreach (var cell in commitComplete)
				{
					cellElement.CommitEditComplete (cell);
				}
			}
		}

		private void CancelEdits ()
		{
			if (_activeEditor == null)
				return;
			if (!(_activeEditor is TextBox) && !(_activeEditor is ComboBox))
				return;

			var bindingExpression = _activeEditor.GetBindingExpression (_activeEditor is TextBox ? TextBox.TextProperty : ComboBox.TextProperty);
			var bindingGroup = _activeEditor.BindingGroup;

			if (bindingExpression != null && bindingGroup != null)
			{
				bindingGroup.CancelEdit ();
				bindingExpression.UpdateTarget ();
			}
			EditsOccurred = false;
		}

		private void ShowValueList ()
		{
			if (_activeEditor != null)
			{
				if (_activeEditor is ComboBox)
				{
					// Open the editable combobox popup.
					var comboBoxPopup = ((ComboBox)_activeEditor).Template.FindName("PART_Popup", _activeEditor) as Popup;
					if (comboBoxPopup != null) comboBoxPopup.IsOpen = true;
				}
			}
		}

		/// <summary>
		/// Tracks whether our editor is in the process of being rebuilt (initialized).
		/// This matters because some TextChange detection won't be able to accurately
		/// detect a user editing a value vs an initialization of a value.
		/// </summary>
		private bool _rebuildingEditor;

		private bool _scheduleDisplay;

		/// <summary>
		/// Provides access to the currenlty active editor.
		/// </summary>
		private Control _activeEditor;

		/// <summary>
		/// Displays any editor considered active and any decendant <see cref="WidgetElement"/> items.
		/// </summary>
		private void DisplayEditorItems ()
		{
			// Template parts are not available yet; OnApplyTemplate checks this flag and reruns
			// the display.
			if (_editControlHost == null || _backWidgetHost == null)
			{
				_scheduleDisplay = true;
				return;
			}

			// Suppresses the TextChanged and SelectionChanged handlers while editors are swapped,
			// so programmatic value loads are not counted as user edits.
			_rebuildingEditor = true;
			_scheduleDisplay = false;
			_activeEditor = null;

			_editControlHost.Children.Clear ();
			_backWidgetHost.Children.Clear ();
			// Assumes the front host exists whenever the other two do; a template without it
			// throws here.
			_frontWidgetHost.Children.Clear ();

			// Display widgets.
			if (Widgets != null)
			{
				foreach (var widget in Widgets)
				{
					var control = CreateWidgetControl (widget);

					switch (widget.RelativePosition)
					{
						case RelativePosition.Front:
							_frontWidgetHost.Children.Add (control);
							break;

						case RelativePosition.Back:
							_backWidgetHost.Children.Add (control);
							break;
					}
				}
			}

			// Without a cell element there is no editor to show; the hosts keep only the widgets.
			if (CellElement == null)
			{
				ResetWidth ();
				_rebuildingEditor = false;
				return;
			}

			// Display editor.
			var cellElement = DataContext as EditableCellElement;
			bool startProcessors = false;
			// Only managed-value cells use the checkbox; they start the timer instead of draining
			// the queue immediately, presumably leaving pending values to be applied after the
			// editor is swapped in.
			if (CellElement.CellPresentation.PresentationTypeHint == Presentation.CellPresentationType.CheckBox)
			{
				_activeEditor = _logicalEditor;
				startProcessors = true;
                    if (cellElement != null && cellElement.CellElement is LorviLinCellElement)
                    {
						if (_logicalEditor.IsChecked != cellElement.CellElement.BoundElement.Value.AsBool)
							_logicalEditor.IsChecked = cellElement.CellElement.BoundElement.Value.AsBool;
					    if(cellElement.Sheet.IsInEditDefaultsMode)
						{
							_logicalEditor.IsHitTestVisible = true;																		
						}
						else
						{
							_logicalEditor.IsHitTestVisible = !((LorviLinCellElement)cellElement.CellElement).IsLocked;							
						}
					}
            }
			else
			{
				_activeEditor = _stringEditor;
				if (cellElement != null)
				{
					// The pick list replaces the text box only when the cell is not a locked
					// LorviLin cell, has selectable values, and is either not calculated or
					// overridden. Otherwise plain text is edited even if a list exists.
					if ((!(cellElement.CellElement is LorviLinCellElement) || 
						((LorviLinCellElement)cellElement.CellElement).IsLocked == false)  
						&& cellElement.SelectableValues.Any()
						&& (!cellElement.CellElement.BoundElement.IsCalculated
							|| cellElement.CellElement.BoundElement.IsOverridden))
					{
						_activeEditor = _stringListEditor;
					}
				}
			}

            if (startProcessors)
            {
                _queueProcessor.Start();
            }
            else
            {
                // Non-checkbox editors flush pending changes synchronously before the new editor
                // is shown.
                ProcessQueues();
            }
			_activeEditor.Visibility = Visibility.Visible;
			_editControlHost.Children.Add (_activeEditor); ;

			ResetWidth ();
			SetFocus (_activeEditor);
            InvalidateVisual();
			_rebuildingEditor = false;
		}

		/// <summary>
		/// Resets the total width of the control to match all sub controls' width
		/// </summary>
		private void ResetWidth ()
		{
			// Width is the sum of visible children's explicit Width; a child with no explicit
			// width contributes NaN, making the whole width NaN.
			Width = _editControlHost.Children.OfType<FrameworkElement> ()
				.Concat (_frontWidgetHost.Children.OfType<FrameworkElement> ())
				.Concat (_backWidgetHost.Children.OfType<FrameworkElement> ())
				.Where (x => x.Visibility == Visibility.Visible).Sum(x => x.Width);
		}


		/// <summary>
		/// Create a control for rendering a Widget Element.
		/// </summary>
		/// <param name="widget">Widget element to render.</param>
		/// <returns>Widget control of some kind.</returns>
		private Control CreateWidgetControl (WidgetElement widget)
		{
			return new Control ()
			{
				Width = widget.Width,
				Height = widget.Height,
				DataContext = widget,
				Template = TryFindResource ("WidgetContentControlTemplate") as ControlTemplate,
				Visibility = Visibility.Visible,
				Name = widget.Name
			};
		}

		/// <summary>
		/// Perform a delayed set-focus operation, considering it may not be available yet.
		/// </summary>
		/// <param name="ctrl">Set focus to this control.</param>
		private void SetFocus (Control ctrl)
		{
			// Postpone until control is loaded if calling this before it's loaded.
			Dispatcher.BeginInvoke (System.Windows.Threading.DispatcherPriority.Normal,
				new System.Threading.ThreadStart (() =>
				{
					ctrl.Focus ();
					Keyboard.Focus (ctrl);
					ctrl.BringIntoView ();
					if (ctrl is TextBox)
					{
						((TextBox)ctrl).SelectAll ();
					}
					else if (ctrl is ComboBox)
					{
						((ComboBox)ctrl).IsDropDownOpen = false;
					}
				})
			);
		}

		private IDisposable _elementChangingSubscription;
		private IDisposable _elementCommitEditSubscription;
		private IDisposable _elementCancelEditSubscription;
		private IDisposable _elementShowValueListSubscription;
		private IDisposable _elementOverrideChangingSubscription;
		private IDisposable _elementLockChangingSubscription;

		/// <summary>
		/// Initialized to construction time, so any CommitEdits call within 250 ms of creating the
		/// control returns without committing.
		/// </summary>
		private DateTime _lastFailedCommit = DateTime.Now;
	}
}
