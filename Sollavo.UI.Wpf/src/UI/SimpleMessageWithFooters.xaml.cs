/*
 * Variant of the message dialog that also lists footnotes. Its model extends
 * SimpleMessageViewModel with a Footers list, and its static ShowDialog opens it modally and
 * returns the chosen option as a string. Help and Ctrl+C work as in the plain message dialog: the
 * model's HelpDelegate can close the window with a true result, and Ctrl+C copies the caption,
 * message and button labels, but not the footers.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

namespace Sollavo.UI.Wpf.UI
{
    /// <summary>
    /// Interaction logic for SimpleMessageWithFooters.xaml
    /// </summary>
    public partial class SimpleMessageWithFooters : StandardDialog
    {
        private readonly SimpleMessageWithFootersViewModel _viewModel;

        public SimpleMessageWithFooters(SimpleMessageWithFootersViewModel viewModel, Window owner) : base(viewModel, owner)
        {
            InitializeComponent();
            _viewModel = viewModel;
            // Subscribing here lets a help request with HelpCloses set close this window.
            viewModel.HelpDelegate += HelpLaunched;
        }

        public SimpleMessageWithFooters(SimpleMessageWithFootersViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
            viewModel.HelpDelegate += HelpLaunched;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            this.KeyDown += (s, e2) =>
            {
                // Control must be the only modifier held; the text frames the caption, message and
                // button labels with dashed lines, the same as the plain dialog.
                if (Keyboard.Modifiers == ModifierKeys.Control && e2.Key == Key.C)
                {
                    string separator = string.Join("   ", _viewModel.Buttons.Select(b => b.Content.ToString())).Replace("_", "");
                    Clipboard.SetText(string.Format("{0}{1}{0}{2}{0}{3}{0}", "\r\n---------------------------\r\n", _viewModel.Caption, _viewModel.Message, separator).Trim());
                }
            };
        }

        public void HelpLaunched(bool closeDialog)
        {
            if (closeDialog == false)
            {
                return;
            }
            // A true result lets ShowDialog return SelectedOption instead of null.
            DialogResult = true;
            Close();
        }

        #region ShowDialog
        public static string ShowDialog(Window owner, string caption, string message, FrameworkElement contentIcon, FootnoteViewModel[] footers, params string[] buttons)
        {
            var viewModel = new SimpleMessageWithFootersViewModel(caption, message, contentIcon, footers, buttons);
            var dialog = new SimpleMessageWithFooters(viewModel, owner);
            var result = dialog.ShowDialog();
            // Any result other than true, including closing the window, gives null.
            return result == true ? viewModel.SelectedOption as string : null;
        }
        #endregion
    }

    public class SimpleMessageWithFootersViewModel : SimpleMessageViewModel
    {
        /// <summary>
        /// ButtonBuilder turns the string buttons into ButtonBase instances; no help keyword is
        /// set.
        /// </summary>
        public SimpleMessageWithFootersViewModel(string caption, string message, FrameworkElement contentIcon, FootnoteViewModel[] footers, params string[] buttons)
            : this(caption, message, contentIcon, null, false, footers, ButtonBuilder.Build(buttons).ToArray())
        {
        }

        public SimpleMessageWithFootersViewModel(string caption, string message, FrameworkElement contentIcon, string helpKeyword, bool closeOnHelp, FootnoteViewModel[] footers, params string[] buttons)
            : this(caption, message, contentIcon, helpKeyword, closeOnHelp, footers, ButtonBuilder.Build(buttons).ToArray())
        {
        }

        public SimpleMessageWithFootersViewModel(string caption, string message, FrameworkElement contentIcon, FootnoteViewModel[] footers, params System.Windows.Controls.Primitives.ButtonBase[] buttons)
            : this(caption, message, contentIcon, null, false, footers, buttons)
        {
        }

        public SimpleMessageWithFootersViewModel(string caption, string message, FrameworkElement contentIcon, string helpKeyword, bool closeOnHelp, FootnoteViewModel[] footers, params System.Windows.Controls.Primitives.ButtonBase[] buttons)
            : base(caption, message, contentIcon, helpKeyword, closeOnHelp, buttons)
        {
            HelpKeyword = helpKeyword;
            HelpCloses = closeOnHelp;
            Caption = caption;
            Message = message;
            ContentIcon = contentIcon;
            Buttons = new System.Collections.Generic.List<System.Windows.Controls.Primitives.ButtonBase>(buttons);
            // ToList copies the footers; a null array makes it throw ArgumentNullException, so
            // callers must pass an array, which may be empty.
            Footers = footers.ToList();
        }

        public System.Collections.Generic.List<FootnoteViewModel> Footers { get; set; }
        public String Footer { get; set; }
    }
}
