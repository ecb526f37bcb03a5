/*
 * Hosts a keyboard- and button-driven calculator whose arithmetic lives in a CalculatorViewModel,
 * which is also the control's DataContext. The static constructor registers two routed commands
 * and a set of key gestures once for the whole type. Gestures and operation commands carry an
 * Operation parameter that is forwarded to the view model's OperationCommand, while digit buttons
 * and typed digits go to ProcessKey. Preview key and text handlers catch input before the
 * templated input box acts on it. OnApplyTemplate wires up named template parts, so the paper
 * trail list follows its newest entry and focus lands in the input box.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Sollavo.Taxes.UI.Calculator
{
    /*
     * CalculatorControl Template XAML Convention
     * PART_PaperTrailListBox as listbox name - get bindings for items source of paper trail for observable collection
     * PART_Input as textbox name - to get to the input control in the control collection
     */
    public class CalculatorControl : Control
    {
        /// <summary>
        /// Template part names looked up in OnApplyTemplate. A template that lacks one of them
        /// leaves the matching field or handler unset, and the null checks below then skip that
        /// behaviour.
        /// </summary>
        private const string PaperTrailListBoxName = "PART_PaperTrailListBox";
        private const string InputName = "PART_Input";
        private const string InsertButtonName = "PART_Insert";

        /// <summary>
        /// Kept so that its view's CollectionChanged handler can be detached when the template is
        /// applied again.
        /// </summary>
        private ListBox _paperTrailListBox;
        /// <summary>
        /// OnGotFocus forwards focus here, so this stays null until a template providing PART_Input
        /// has been applied.
        /// </summary>
        private TextBox _input;
        private CalculatorViewModel _viewModel;

        /// <summary>
        /// Defaults to false. As a dependency property it can be set from XAML or through a
        /// binding.
        /// </summary>
        public static readonly DependencyProperty CloseAfterInsertProperty =
                DependencyProperty.Register("CloseAfterInsert", typeof(bool), typeof(CalculatorControl),
                new UIPropertyMetadata(false));

        /// <summary>
        /// Runs once for the type before any instance exists, so command and gesture registration
        /// is shared by every CalculatorControl instead of being repeated per instance. The style
        /// key override makes the control use the default style keyed by its own type.
        /// </summary>
        static CalculatorControl()
        {
            InitializeCommands();
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CalculatorControl), new FrameworkPropertyMetadata(typeof(CalculatorControl)));
        }

        /// <summary>
        /// The view model is created before any template is applied, so the class command handlers
        /// and text handlers find a ViewModel unless a caller later assigns null.
        /// </summary>
        public CalculatorControl()
        {
            ViewModel = new CalculatorViewModel();
            DataContext = ViewModel;

            // when control loads set focus to control to capture events
            this.Loaded += (a, c) =>
            {
                //make sure input control has focus so that keybord gestures work on loading
                this.Focus();
            };
        }

        public CalculatorViewModel ViewModel
        {
            get { return _viewModel; }
            // Also resets DataContext, so bindings in the template follow a replaced view model.
            set
            {
                _viewModel = value;
                DataContext = value;
            }
        }

        public bool CloseAfterInsert
        {
            get { return (bool)GetValue(CloseAfterInsertProperty); }
            set { SetValue(CloseAfterInsertProperty, value); }
        }

        #region region Digit and Operation Commands Declaration

        // this will register all key gestures to class
        private static void InitializeCommands()
        {
            // Each RoutedCommand is stored on CalculatorCommands and bound at class level.
            // Executing it on any CalculatorControl therefore calls the static handler, with that
            // control as the sender.
            CalculatorCommands.DigitBtn = new RoutedCommand("DigitBtnClickCommand", typeof(CalculatorControl));
            CommandManager.RegisterClassCommandBinding(
                                typeof(CalculatorControl),
                                new CommandBinding(CalculatorCommands.DigitBtn,
                                                    OnDigitBtn_Click)
                                                   );

            CalculatorCommands.Operation = new RoutedCommand("OperationCommand", typeof(CalculatorControl));
            CommandManager.RegisterClassCommandBinding(
                                typeof(CalculatorControl),
                                new CommandBinding(CalculatorCommands.Operation,
                                                    OnOperationCommand)
                                                   );
            //MemoryStore
            RegisterKeyGesture(new KeyGesture(Key.M, ModifierKeys.Control), Operation.MemStore);
            //MemoryPlus       
            RegisterKeyGesture(new KeyGesture(Key.P, ModifierKeys.Control), Operation.MemAdd);
            // One operation can have two gestures. Ctrl+P and Ctrl+A both add to memory, just as
            // Ctrl+Q and Ctrl+S both subtract from it.
            RegisterKeyGesture(new KeyGesture(Key.A, ModifierKeys.Control), Operation.MemAdd);
            //MemoryRecall
            RegisterKeyGesture(new KeyGesture(Key.R, ModifierKeys.Control), Operation.MemRecall);
            //MemoryMinus
            RegisterKeyGesture(new KeyGesture(Key.Q, ModifierKeys.Control), Operation.MemSubtract);
            RegisterKeyGesture(new KeyGesture(Key.S, ModifierKeys.Control), Operation.MemSubtract);
            //MemoryClear
            RegisterKeyGesture(new KeyGesture(Key.L, ModifierKeys.Control), Operation.MemClear);
            //Negation
            RegisterKeyGesture(new KeyGesture(Key.F9, ModifierKeys.None), Operation.Negate);
            //ClearAll
            RegisterKeyGesture(new KeyGesture(Key.Delete, ModifierKeys.Control), Operation.Clear);
            //ClearCurrentEntry
            //reg for a key handler del for removing all in current entry so far
            RegisterKeyGesture(new KeyGesture(Key.Delete, ModifierKeys.None), Operation.ClearEntry);
            //bind an escape key handler for escape key
            RegisterKeyGesture(new KeyGesture(Key.Escape, ModifierKeys.None), Operation.Clear);
            // Insert, plain Delete and Ctrl+A are also mapped in HandlePreviewKeyDown, which sees
            // them first, in the preview phase.
            RegisterKeyGesture(new KeyGesture(Key.Insert, ModifierKeys.None), Operation.InsertResult);
            // Passing true for handledEventsToo makes these class handlers run even after another
            // element has marked the event handled.
            EventManager.RegisterClassHandler(typeof(CalculatorControl), Keyboard.PreviewKeyDownEvent, new RoutedEventHandler(HandlePreviewKeyDown), true);
            EventManager.RegisterClassHandler(typeof(CalculatorControl), TextCompositionManager.PreviewTextInputEvent, new RoutedEventHandler(HandleTextInput), true);
        }

        /// <summary>
        /// Builds one class-level binding per gesture. The Operation becomes the command parameter
        /// that OnOperationCommand casts back; for example, F9 executes the Operation command with
        /// Operation.Negate.
        /// </summary>
        private static void RegisterKeyGesture(KeyGesture keyGesture, Operation operation)
        {
            InputBinding inputBinding = new InputBinding(CalculatorCommands.Operation, keyGesture);
            inputBinding.CommandParameter = operation;
            CommandManager.RegisterClassInputBinding(typeof(CalculatorControl), inputBinding);
        }
        #endregion

        // convention - listbox and textbox required names PART_PaperTrailListBox and PART_Input; keeps the paper trail scrolled to its last item when its collection changes
        public override void OnApplyTemplate()
        {                        
            base.OnApplyTemplate();

            // Detaching from the previous list box's view first means a reapplied template does
            // not leave the old subscription active alongside the new one.
            if (_paperTrailListBox != null)
            {
                // The default view of ItemsSource raises CollectionChanged when the source
                // collection changes. A null view leaves the list unsubscribed, so it does not
                // auto-scroll.
                var view = CollectionViewSource.GetDefaultView(_paperTrailListBox.ItemsSource);
                if (view != null)
                {
                    view.CollectionChanged -= calcItems_CollectionChanged;
                }
            }
            _paperTrailListBox = GetTemplateChild(PaperTrailListBoxName) as ListBox;

            if (_paperTrailListBox != null)
            {
                var view = CollectionViewSource.GetDefaultView(_paperTrailListBox.ItemsSource);
                
                if (view != null)
                {
                    view.CollectionChanged += calcItems_CollectionChanged;
                }
            }
            _input = GetTemplateChild(InputName) as TextBox;

            // The insert button is optional. Its Click handler clears the view model's
            // IsLastOperEqual flag, and a template without PART_Insert gets no handler.
            Button insertButton = GetTemplateChild(InsertButtonName) as Button;
            if (insertButton != null)
            {
                insertButton.Click += (s, e) =>
                    {
                        ViewModel.IsLastOperEqual = false;
                    };
            }
        }

        /// <summary>
        /// Moves the list's current item to the last entry and scrolls it into view, so after each
        /// change the newest paper trail entry is visible; with three entries, it scrolls to the
        /// third.
        /// </summary>
        private void calcItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_paperTrailListBox == null)
                return;

            _paperTrailListBox.Items.MoveCurrentToLast();
            _paperTrailListBox.ScrollIntoView(_paperTrailListBox.Items.CurrentItem);
        }

        /// <summary>
        /// Focus that reaches the control is pushed on to the input box, which is how the Focus
        /// call in the Loaded handler ends up in PART_Input.
        /// </summary>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            if (_input != null)
            {
                _input.Focus();
            }
        }

        #region Operation Key Handlers
        /// <summary>
        /// Handles clicks of numerical digits buttons
        /// </summary>
        private static void OnDigitBtn_Click(object sender, ExecutedRoutedEventArgs e)
        {
            // Requires the command to come from a Button with non-empty content. Only the first
            // character is used, so content "7" sends '7' to ProcessKey.
            Button button = (Button)e.OriginalSource;
            char[] contentChars = button.Content.ToString().ToCharArray();
            var calculator = ((CalculatorControl)sender);
            calculator.ViewModel.ProcessKey(contentChars[0]);
        }

        /// <summary>
        /// Handles calculator operation commands - main logic of each key.
        /// </summary>
        private static void OnOperationCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter is supplied by the command source, such as the Operation stored by
            // RegisterKeyGesture. Checking CanExecute first means an operation the view model
            // currently refuses is ignored instead of executed.
            Operation operation = (Operation)e.Parameter;
            var cmd = ((CalculatorControl)sender).ViewModel.OperationCommand;

            if (cmd.CanExecute(operation))
                cmd.Execute(operation);
        }

        /// <summary>
        /// Runs in the preview phase for typed text and looks only at the first character of the
        /// composition.
        /// </summary>
        private static void HandleTextInput(object sender, RoutedEventArgs e)
        {
            var eventArgs = e as TextCompositionEventArgs;
            var text = eventArgs.Text;
            var calculatorControl = sender as CalculatorControl;

            if (calculatorControl == null || string.IsNullOrEmpty(text))
                return;

            var digit = text.ToCharArray()[0];
            var vm = calculatorControl.ViewModel;

            //input is a digit or a period
            if ((digit >= '0' && digit <= '9') || digit == '.')
            {
                // Marking the event handled stops the character from also being typed into the
                // input box, because the paired TextInput event shares the same handled state.
                eventArgs.Handled = true;
                vm.ProcessKey(digit);
                return;
            }

            // input an operation of any type
            Operation operation = Operation.None;

            // Operator characters map to operations, so '*' becomes Multiply. A ',' or any
            // unlisted character leaves Operation.None, so the event stays unhandled and passes on
            // to the input box.
            switch (digit)
            {
                case '+':
                    operation = Operation.Add;
                    break;

                case '-':
                    operation = Operation.Subtract;
                    break;

                case '*':
                    operation = Operation.Multiply;
                    break;

                case '/':
                    operation = Operation.Divide;
                    break;

                case '%':
                    operation = Operation.Percent;
                    break;

                case '=':
                    operation = Operation.Equal;
                    break;

                case ',':
                    break;

                case '.':
                    break;
            }
            if (operation != Operation.None)
            {
                // Handled is set whenever the character mapped to an operation, even if CanExecute
                // then declines it, so operator characters never reach the input box.
                eventArgs.Handled = true;
                if (vm.OperationCommand.CanExecute(operation))
                    vm.OperationCommand.Execute(operation);
            }
        }

        /// <summary>
        /// Maps Backspace, plain Delete, Insert, Return and Ctrl+A to operations during the preview
        /// phase, before the focused input box receives them.
        /// </summary>
        private static void HandlePreviewKeyDown(object sender, RoutedEventArgs e)
        {
            var keyEvent = e as KeyEventArgs;
            var calculatorControl = sender as CalculatorControl;

            if (calculatorControl == null)
                return;

            Operation operation = Operation.None;

            // input control keys directly
            if (keyEvent.Key == Key.Back)
            {
                operation = Operation.Backspace;
            }
            else if (keyEvent.Key == Key.Delete && (Keyboard.Modifiers & ModifierKeys.Control) == 0)
            {
                operation = Operation.ClearEntry;
            }
            else if (keyEvent.Key == Key.Insert)
            {
                operation = Operation.InsertResult;
            }
            else if (keyEvent.Key == Key.Return)
            {
                operation = Operation.Equal;
            }
            else if (Keyboard.Modifiers == ModifierKeys.Control && keyEvent.Key == Key.A)
            {
                operation = Operation.MemAdd;
            }

            if (operation != Operation.None)
            {
                if (calculatorControl.ViewModel.OperationCommand.CanExecute(operation))
                    calculatorControl.ViewModel.OperationCommand.Execute(operation);
                // Only mapped keys are consumed. Any other key continues normally, including
                // digits, which later arrive through HandleTextInput.
                keyEvent.Handled = true;
            }
        }
        #endregion
    }
}
