/*
 * Turns a WPF TextBox into a command console. Subclasses supply command handling and suggestion
 * display, and this base wires the box's key and text events to them and to its own
 * CommandHistory. Attach must run before input is seen, and Detach removes the same three
 * handlers. Enter records and runs the text; Up, Down and Escape step or reset the history and
 * rewrite the box.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace Sollavo.Runtime.Controls.Diagnostics
{
    public abstract class ConsolePresenter<TContext> : ICommandProcessor, IHasCommandHistory
    {
        readonly TextBox _textbox;
        readonly ICommandHistory _history = new CommandHistory();

        protected ConsolePresenter(TextBox textbox)
        {
            _textbox = textbox;
            _history.Reset();
        }

        #region ICommandProcessor Members

        public TContext Context { get; set; }

        public ICommandHistory History
        {
            get { return _history; }
        }

        public void Attach()
        {
            _textbox.KeyDown += TextboxKeyDown;
            _textbox.KeyUp += TextboxKeyUp;
            _textbox.TextChanged += TextBoxTextChanged;
        }

        public void Detach()
        {
            _textbox.KeyDown -= TextboxKeyDown;
            _textbox.KeyUp -= TextboxKeyUp;
            _textbox.TextChanged -= TextBoxTextChanged;
        }

        void TextboxKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up)
            {
                // Add leaves the cursor on the newest command, so the first Up after Enter moves
                // to the one before it; with a single command it stays on that one.
                _history.Prior();
                UpdateConsoleToCommandFromHistory();
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Down)
            {
                _history.Next();
                UpdateConsoleToCommandFromHistory();
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Escape)
            {
                _history.Reset();
                UpdateConsoleToCommandFromHistory();
                e.Handled = true;
                return;
            }
        }

        void TextboxKeyDown(object sender, KeyEventArgs e)
        {
            // The text goes into history before ProcessCommand runs, and the box is cleared only
            // after ProcessCommand returns; empty text is recorded too.
            if (e.Key == Key.Return)
            {
                var cmd = _textbox.Text;
                _history.Add(cmd);

                ProcessCommand(cmd);

                e.Handled = true;
                _textbox.Clear();
            }
        }
#endregion

        public abstract void ProcessCommand(string cmd);
        public abstract void DisplayIntellisense(string partialCmd);

        /// <summary>
        /// Also fires for the changes this class makes with Clear and Text, so DisplayIntellisense
        /// can receive empty or recalled text.
        /// </summary>
        void TextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            DisplayIntellisense(_textbox.Text);
        }

        void UpdateConsoleToCommandFromHistory()
        {
            _textbox.Clear();
            // With no active command, as after Escape, the box stays empty; otherwise the caret is
            // put after the recalled text.
            if (string.IsNullOrEmpty(_history.ActiveCommand)) return;
            
            _textbox.Text = _history.ActiveCommand;
            _textbox.CaretIndex = _textbox.Text.Length;
        }
    }
}
