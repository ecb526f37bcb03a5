/*
 * Message dialog with a caption, text, an optional icon, buttons and an optional help button. Each
 * static ShowDialog builds a SimpleMessageViewModel, opens a modal SimpleMessage for the owner,
 * and turns the model's SelectedOption into a string, a MessageBoxResult or the matching button.
 * The help command runs ApplicationCommands.Help with the keyword, then calls back into the dialog
 * through HelpDelegate, which closes it with a true result when HelpCloses is set. Ctrl+C copies
 * the caption, message and button labels to the clipboard, and SollavoDialogIcons maps
 * MessageBoxImage values to shared 32-pixel images.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Imaging;

namespace Sollavo.UI.Wpf.UI
{
    /// <summary>
    /// Interaction logic for SimpleMessage.xaml
    /// </summary>
    public partial class SimpleMessage : StandardDialog
    {
        private readonly SimpleMessageViewModel _viewModel;

        #region ShowDialog
        /// <summary>
        /// With string buttons, the selected option is returned as a string only when the dialog
        /// result is true; closing any other way, or an option that is not a string, gives null.
        /// </summary>
        public static string ShowDialog(Window owner, string caption, string message, FrameworkElement contentIcon, params string[] buttons)
        {
            var viewModel = new SimpleMessageViewModel(caption, message, contentIcon, buttons);
            var dialog = new SimpleMessage(viewModel, owner);
            var result = dialog.ShowDialog();
            if (result == true)
            {
                return viewModel.SelectedOption as string;
            }
            return null;
        }

        public static string ShowDialog(Window owner, string caption, string message, FrameworkElement contentIcon, string helpKeyword, bool closesOnHelp, params string[] buttons)
        {
            var viewModel = new SimpleMessageViewModel(caption, message, contentIcon, helpKeyword, closesOnHelp, buttons);
            var dialog = new SimpleMessage(viewModel, owner);
            var result = dialog.ShowDialog();
            if (result == true)
            {
                return viewModel.SelectedOption as string;
            }
            return null;
        }

        /// <summary>
        /// A plain message, closed with OK.
        /// </summary>
        public static MessageBoxResult ShowDialog(Window owner, string caption, string message, FrameworkElement contentIcon)
        {
            return ShowDialog(owner, caption, message, contentIcon, MessageBoxButton.OK);
        }

        public static MessageBoxResult ShowDialog(Window owner, string caption, string message, FrameworkElement contentIcon, MessageBoxButton buttons)
        {
            var viewModel = new SimpleMessageViewModel(caption, message, contentIcon, ButtonBuilder.Build(buttons).ToArray());
            var dialog = new SimpleMessage(viewModel, owner);
            dialog.ShowDialog();
            // Only SelectedOption is checked, not the dialog result; the cast expects it to hold a
            // boxed MessageBoxResult, and no selection gives None.
            if (viewModel.SelectedOption != null)
            {
                return (MessageBoxResult)viewModel.SelectedOption;
            }

            return MessageBoxResult.None;
        }

        public static MessageBoxResult ShowDialog(Window owner, string caption, string message, FrameworkElement contentIcon, string helpKeyword, bool closesOnHelp, MessageBoxButton buttons)
        {
            var viewModel = new SimpleMessageViewModel(caption, message, contentIcon, helpKeyword, closesOnHelp, ButtonBuilder.Build(buttons).ToArray());
            var dialog = new SimpleMessage(viewModel, owner);
            dialog.ShowDialog();
            if (viewModel.SelectedOption != null)
            {
                return (MessageBoxResult)viewModel.SelectedOption;
            }

            return MessageBoxResult.None;
        }

        /// <summary>
        /// The chosen button is found by comparing each Tag with SelectedOption using == on object,
        /// which tests reference identity; Single needs exactly one such button and throws
        /// otherwise.
        /// </summary>
        public static ButtonBase ShowDialog(Window owner, string caption, string message, FrameworkElement contentIcon, params ButtonBase[] buttons)
        {
            var viewModel = new SimpleMessageViewModel(caption, message, contentIcon, buttons);
            var dialog = new SimpleMessage(viewModel, owner);
            var result = dialog.ShowDialog();
            if (result == true)
            {
                return buttons.Single(b => b.Tag == viewModel.SelectedOption);
            }
            return null;
        }

        public static ButtonBase ShowDialog(Window owner, string caption, string message, FrameworkElement contentIcon, string helpKeyword, bool closesOnHelp, params ButtonBase[] buttons)
        {
            var viewModel = new SimpleMessageViewModel(caption, message, contentIcon, helpKeyword, closesOnHelp, buttons);
            var dialog = new SimpleMessage(viewModel, owner);
            var result = dialog.ShowDialog();
            if (result == true)
            {
                // SingleOrDefault gives null when no Tag matches. These overloads can be closed by
                // help with a true result, which the Single overloads cannot, since they set no
                // help keyword.
                return buttons.SingleOrDefault(b => b.Tag == viewModel.SelectedOption);
            }
            return null;
        }

        public static ButtonBase ShowDialog(Window owner, string caption, string message, FrameworkElement contentIcon, Size dimensions, params ButtonBase[] buttons)
        {
            var viewModel = new SimpleMessageViewModel(caption, message, contentIcon, buttons);
            var dialog = new SimpleMessage(viewModel, owner);
            // The sizes only cap the window, so it can still be smaller than dimensions.
            dialog.MaxHeight = dimensions.Height;
            dialog.MaxWidth = dimensions.Width;

            var result = dialog.ShowDialog();
            if (result == true)
            {
                return buttons.Single(b => b.Tag == viewModel.SelectedOption);
            }
            return null;
        }

        public static ButtonBase ShowDialog(Window owner, string caption, string message, FrameworkElement contentIcon, string helpKeyword, bool closesOnHelp, Size dimensions, params ButtonBase[] buttons)
        {
            var viewModel = new SimpleMessageViewModel(caption, message, contentIcon, helpKeyword, closesOnHelp, buttons);
            var dialog = new SimpleMessage(viewModel, owner);
            dialog.MaxHeight = dimensions.Height;
            dialog.MaxWidth = dimensions.Width;

            var result = dialog.ShowDialog();
            if (result == true)
            {
                return buttons.SingleOrDefault(b => b.Tag == viewModel.SelectedOption);
            }
            return null;
        }
        #endregion

        public SimpleMessage(SimpleMessageViewModel viewModel, Window owner) : base(viewModel, owner)
        {
            InitializeComponent();
            _viewModel = viewModel;
            // Links the model's help command back to this window, so a help request can close it.
            viewModel.HelpDelegate += HelpLaunched;
        }

        public SimpleMessage(SimpleMessageViewModel viewModel) : base (viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
            viewModel.HelpDelegate += HelpLaunched;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // The handler reads _viewModel only when a key is pressed, and it needs Control as the
            // only modifier, so Ctrl+Shift+C does not copy.
            KeyDown += (s, e2) =>
            {
                if (Keyboard.Modifiers == ModifierKeys.Control && e2.Key == Key.C)
                {
                    // Button labels are joined by three spaces with every underscore removed, so
                    // access-key markers don't appear; for example, _Yes and _No give "Yes   No".
                    string separator = string.Join("   ", _viewModel.Buttons.Select(b => b.Content.ToString())).Replace("_", "");
                    // Each part is framed by a dashed line between CRLFs, and Trim drops the outer
                    // line breaks. Caption Save, message Saved? and buttons Yes and No give, one
                    // per line: dashes, Save, dashes, Saved?, dashes, Yes   No, dashes.
                    Clipboard.SetText(string.Format("{0}{1}{0}{2}{0}{3}{0}", "\r\n---------------------------\r\n", _viewModel.Caption, _viewModel.Message, separator).Trim());
                }
            };
        }

        public void HelpLaunched(bool closeDialog)
        {
            // This receives HelpCloses from the model; false leaves the dialog open after help is
            // shown.
            if (closeDialog == false)
            {
                return;
            }
            // A true result makes the string and button overloads of ShowDialog read
            // SelectedOption.
            DialogResult = true;
            Close();
        }
    }

    public class SimpleMessageViewModel : StandardDialogViewModel
    {
        /// <summary>
        /// The dialog subscribes to this callback, which is invoked with HelpCloses after help has
        /// been requested.
        /// </summary>
        public delegate void HelpLaunchedDelegate(bool closeDialog);
        public HelpLaunchedDelegate HelpDelegate;
        private string _helpKeyword;
        private string _message;

        /// <summary>
        /// ButtonBuilder turns the string buttons into ButtonBase instances, which go to the main
        /// constructor with no help keyword.
        /// </summary>
        public SimpleMessageViewModel(string caption, string message, FrameworkElement contentIcon, params string[] buttons)
            : this(caption, message, contentIcon, null, false, ButtonBuilder.Build(buttons).ToArray())
        {
        }

        public SimpleMessageViewModel(string caption, string message, FrameworkElement contentIcon, string helpKeyword, bool closeOnHelp, params string[] buttons)
            : this(caption, message, contentIcon, helpKeyword, closeOnHelp, ButtonBuilder.Build(buttons).ToArray())
        {
        }

        public SimpleMessageViewModel(string caption, string message, FrameworkElement contentIcon, params ButtonBase[] buttons)
            : this(caption, message, contentIcon, null, false, buttons)
        {
        }

        public SimpleMessageViewModel(string caption, string message, FrameworkElement contentIcon, string helpKeyword, bool closeOnHelp, params ButtonBase[] buttons)
        {
            HelpKeyword = helpKeyword;
            HelpCloses = closeOnHelp;
            Caption = caption;
            Message = message;
            ContentIcon = contentIcon;
            // The buttons are copied into a new list, so later changes to the array that was
            // passed in don't reach Buttons.
            Buttons = new System.Collections.Generic.List<ButtonBase>(buttons);
        }

        public string HelpKeyword
        {
            // Null and empty both come back as an empty string, so bindings never see null.
            get { return !string.IsNullOrEmpty(_helpKeyword) ? _helpKeyword : ""; }
            protected set { _helpKeyword = value; }
        }

        public bool HelpCloses { get; protected set; }

        public Visibility HelpVisibility
        {
            get
            {
                // The help button is shown only when a keyword is set.
                if (!(string.IsNullOrEmpty(HelpKeyword)))
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Each read builds a new command that can always execute.
        /// </summary>
        public Prism.Commands.DelegateCommand<object> HelpCommand => new Prism.Commands.DelegateCommand<object>(ExecuteHelpCommand, _ => true);
        public void ExecuteHelpCommand(object obj)
        {
            // Without a keyword nothing runs, so HelpDelegate is never called and the dialog stays
            // open.
            if (string.IsNullOrEmpty(HelpKeyword)) return;
            // Help is raised with the keyword as its parameter and no explicit target.
            ApplicationCommands.Help.Execute(HelpKeyword, null);
            if (HelpDelegate != null) HelpDelegate(HelpCloses);
        }
        public string Caption { get; protected set; }

        public string Message
        {
            get { return _message; }
            // Each literal backslash-n pair becomes a real line break, so text such as
            // Line1\nLine2, written with the two characters, shows on two lines.
            protected set { _message = value.Replace("\\n", "\n"); }
        }

        public FrameworkElement ContentIcon { get; protected set; }

        public System.Collections.Generic.List<ButtonBase> Buttons { get; protected set; }
    }

    public static class SollavoDialogIcons
    {
        /// <summary>
        /// MessageBoxImage aliases share values, so Hand also matches Stop and Error, Exclamation
        /// matches Warning, and Asterisk matches Information. Hand is shown with the Warning image,
        /// and None or any unlisted value gives no icon.
        /// </summary>
        public static Image ToSollavoIcon(this MessageBoxImage image)
        {
            switch (image)
            {
                case MessageBoxImage.None:
                    return null;
                case MessageBoxImage.Hand:
                    return SollavoDialogIcons.Warning;
                case MessageBoxImage.Question:
                    return SollavoDialogIcons.Question;
                case MessageBoxImage.Exclamation:
                    return SollavoDialogIcons.Exclamation;
                case MessageBoxImage.Asterisk:
                    return SollavoDialogIcons.Information;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Each icon is one shared Image, built once from a relative pack resource URI; a WPF
        /// element can have only one visual parent at a time.
        /// </summary>
        public static readonly Image Question =
            new Image { Height = 32, Width = 32, Source = new BitmapImage(new Uri(@"/Sollavo.UI.Wpf;component/Images/MsgQuestion.png", UriKind.Relative)) };

        public static readonly Image Information =
            new Image { Height = 32, Width = 32, Source = new BitmapImage(new Uri(@"/Sollavo.UI.Wpf;component/Images/MsgInformation.png", UriKind.Relative)) };

        public static readonly Image Exclamation =
            new Image { Height = 32, Width = 32, Source = new BitmapImage(new Uri(@"/Sollavo.UI.Wpf;component/Images/MsgExclamation.png", UriKind.Relative)) };

        public static readonly Image Lightning =
            new Image { Height = 32, Width = 32, Source = new BitmapImage(new Uri(@"/Sollavo.UI.Wpf;component/Images/MsgLightning.png", UriKind.Relative)) };

        public static readonly Image Warning =
            new Image { Height = 32, Width = 32, Source = new BitmapImage(new Uri(@"/Sollavo.UI.Wpf;component/Images/MsgWarning.png", UriKind.Relative)) };
    }
}
