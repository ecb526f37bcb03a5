using System;
using System.IO;
using System.Windows.Controls;

namespace Sollavo.Runtime.Controls.Diagnostics.InspectorTools
{
    /// <summary>
    /// Tab that displays command output and redirects Console.Out
    /// </summary>
    public partial class CommandOutputTab : TabItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommandOutputTab"/>.
        /// </summary>
        public CommandOutputTab()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets a <see cref="T:IOutputWindow"/> which can be passed to commands for their output.
        /// </summary>
        /// <returns>A new instance of an <see cref="T:IOutputWindow"/>.</returns>
        public IOutputWindow GetOutputWindow()
        {
            // Every call builds a new adaptor with its own saved writer, so the same instance must
            // be used for both Attach and Detach.
            return new OutputAdaptor(OutputWindow);
        }

        /// <summary>
        /// Makes Console.Out write to the output window
        /// </summary>
        private class ConsoleRedirector : StringWriter
        {
            /// <summary>
            /// The text box that receives every Write and WriteLine call.
            /// </summary>
            private readonly TextBox _textBox;

            /// <summary>
            /// Initializes a new instance of the <see cref="ConsoleRedirector"/>.
            /// </summary>
            /// <param name="textBox">The text box.</param>
            public ConsoleRedirector(TextBox textBox)
            {
                this._textBox = textBox;
            }

            /// <summary>
            /// Writes a line terminator to the string.
            /// </summary>
            public override void WriteLine()
            {
                this._textBox.AppendText(Environment.NewLine);
                this._textBox.ScrollToEnd();
            }

            /// <summary>
            /// Writes a string to the string, followed by a line terminator.
            /// </summary>
            /// <param name="value">The string to write.</param>
            public override void WriteLine(string value)
            {
                this._textBox.AppendText(value + Environment.NewLine);
                this._textBox.ScrollToEnd();
            }

            /// <summary>
            /// Writes a character to the text box.
            /// </summary>
            /// <param name="value">The character to write.</param>
            public override void Write(char value)
            {
                this._textBox.AppendText(value.ToString());
                this._textBox.ScrollToEnd();
            }

            /// <summary>
            /// Writes a string to the text box.
            /// </summary>
            /// <param name="value">The string to write.</param>
            public override void Write(string value)
            {
                this._textBox.AppendText(value);
                this._textBox.ScrollToEnd();
            }

            /// <summary>
            /// Writes a range of characters to the text box.
            /// </summary>
            /// <param name="buffer">The characters.</param>
            /// <param name="index">The start index.</param>
            /// <param name="count">The number of characters.</param>
            public override void Write(char[] buffer, int index, int count)
            {
                this._textBox.AppendText(new string(buffer, index, count));
                this._textBox.ScrollToEnd();
            }
        }

        /// <summary>
        /// Provides access to the text output for old gear.
        /// </summary>
        private class OutputAdaptor : IOutputWindow, ICommandOutputDisplay, IOutputRedirector
        {
            /// <summary>
            /// Created once per adaptor and reused, so attaching again routes Console.Out to the
            /// same writer.
            /// </summary>
            private readonly ConsoleRedirector _redirector;
            private readonly TextBox _textBox;
            /// <summary>
            /// Holds the writer that was current at the last Attach; it stays null until Attach
            /// runs.
            /// </summary>
            private TextWriter _savedOutput;

            /// <summary>
            /// Initializes a new instance of the <see cref="OutputAdaptor"/>.
            /// </summary>
            /// <param name="textBox">The text box.</param>
            public OutputAdaptor(TextBox textBox)
            {
                this._textBox = textBox;
                this._redirector = new ConsoleRedirector(_textBox);
            }

            /// <summary>
            /// Writes the line.
            /// </summary>
            /// <param name="text">The text.</param>
            public void WriteLine(string text)
            {
                this._textBox.AppendText(text + Environment.NewLine);
                this._textBox.ScrollToEnd();
            }

            /// <summary>
            /// Clears this instance.
            /// </summary>
            public void Clear()
            {
                this._textBox.Clear();
            }

            /// <summary>
            /// Attaches Console.WriteLine to the output window.
            /// </summary>
            public void Attach()
            {
                // Saved before replacing so Detach can put it back; a second Attach without Detach
                // would save the redirector itself and lose the first writer.
                this._savedOutput = Console.Out;
                Console.SetOut(this._redirector);
            }

            /// <summary>
            /// Restores Console.WriteLine to its normal output stream.
            /// </summary>
            public void Detach()
            {
                // Calling this before any Attach passes null, which Console.SetOut does not
                // accept.
                Console.SetOut(this._savedOutput);
            }
        }
    }
}
