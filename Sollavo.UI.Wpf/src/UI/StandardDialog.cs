/*
 * A styled dialog window driven by a view model that is also its DataContext. Clicks bubbling from
 * plain Buttons without a Command store the button's Tag as the selected option, set DialogResult
 * when shown modally, and close the window. When the dialog closes without a selection, the Tag of
 * the first cancel button in PrimaryButtons is used instead. After a successful close, the
 * disable-dialog checkbox state is saved to preferences. Owner assignments ignore windows that the
 * application no longer lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using Sollavo.Core.Metadata;
using Sollavo.Core.Preferences;

namespace Sollavo.UI.Wpf.UI
{
    /// <summary>
    /// A template-able, programmatically invokable Dialog
    /// </summary>
    public class StandardDialog : Window
    {
        public static readonly DependencyProperty ContentIconProperty;

        public static readonly DependencyProperty PrimaryButtonsProperty;

        public static readonly DependencyProperty SecondaryButtonsProperty;

        /// <summary>
        /// Registers the dependency properties and replaces the inherited defaults. Templates are
        /// looked up by the StandardDialog style key, and dialogs start non-resizable with system
        /// window and border brushes.
        /// </summary>
        static StandardDialog()
        {
            ContentIconProperty =
                DependencyProperty.Register("ContentIcon", typeof (FrameworkElement), typeof (StandardDialog),
                                            new UIPropertyMetadata(null));

            PrimaryButtonsProperty =
                DependencyProperty.Register("PrimaryButtons", typeof(List<ButtonBase>), typeof(StandardDialog),
                                            new UIPropertyMetadata(null));

            SecondaryButtonsProperty =
                DependencyProperty.Register("SecondaryButtons", typeof(List<ButtonBase>), typeof(StandardDialog),
                                            new UIPropertyMetadata(null));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(StandardDialog), new FrameworkPropertyMetadata(typeof(StandardDialog)));
            BackgroundProperty.OverrideMetadata(typeof(StandardDialog), new FrameworkPropertyMetadata(SystemColors.WindowBrush));
            BorderBrushProperty.OverrideMetadata(typeof(StandardDialog), new FrameworkPropertyMetadata(SystemColors.ControlLightBrush));
            ResizeModeProperty.OverrideMetadata(typeof(StandardDialog), new FrameworkPropertyMetadata(ResizeMode.NoResize));
            ShowInTaskbarProperty.OverrideMetadata(typeof(StandardDialog), new FrameworkPropertyMetadata(false));
        }

        /// <summary>
        /// Goes through the single-argument constructor, so a new dialog can still pick up the
        /// active main window as its owner.
        /// </summary>
        public StandardDialog()
            : this(new StandardDialogViewModel())
        { }

        /// <summary>
        /// Constructs a new standard dialog from the view model and optional owner
        /// </summary>
        public StandardDialog(IStandardDialogViewModel viewModel, Window owner)
        {
            // Any exception raised while checking or assigning the owner leaves the dialog unowned
            // instead of failing construction.
            try
            {
                if (owner != null && owner.IsLoaded)
                {
                    Owner = owner;
                }
            }
            catch (Exception)
            {
                Owner = null;
            }

            ViewModel = viewModel;
            DataContext = viewModel;

            // A new list is created for each dialog because the registered default is null;
            // HandleClosed enumerates PrimaryButtons and assumes it is not null.
            PrimaryButtons = new List<ButtonBase>();
            SecondaryButtons = new List<ButtonBase>();
            // Catches Click events bubbling from any button in the dialog, including buttons
            // created by templates. Clicks already marked handled are not seen.
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(button_Click));

            // handle remember button display: just for IsChecked, and we don't yet know that metadata value
            Closed += HandleClosed;

            WindowStyle = WindowStyle.ToolWindow;
            // This is a static setting, so it applies to every HwndSource the process creates
            // afterwards, not just to this dialog.
            HwndSource.DefaultAcquireHwndFocusInMenuMode = false;
            // Overrides the false default registered in the static constructor, so each instance
            // appears in the taskbar.
            ShowInTaskbar = true;

            // Once loaded, an owned dialog with no icon of its own takes the owner's icon.
            Loaded += (s, e) =>
            {
                if (Owner == null) return;
                if (Icon == null) Icon = Owner.Icon;
            };
        }

        public StandardDialog(IStandardDialogViewModel viewModel)
            : this(viewModel, null)
        {
            // The main window becomes the owner only when this code runs on the UI thread, an
            // application exists, the dialog is not itself the main window, and the main window is
            // active; otherwise the dialog stays unowned.
            if (!CheckAccess() || Application.Current == null || !Application.Current.CheckAccess() ||
                Application.Current.MainWindow == this || !Application.Current.MainWindow.IsActive)
            {
                Owner = null;
                return;
            }

            Owner = Application.Current.MainWindow;
        }

        /// <summary>
        /// View model associated with this dialog
        /// </summary>
        public IStandardDialogViewModel ViewModel { get; private set; }

        /// <summary>
        /// Only Button instances without a Command are handled here; command-bound buttons and
        /// other ButtonBase types leave SelectedOption and the window untouched.
        /// </summary>
        protected virtual void button_Click(object sender, RoutedEventArgs e)
        {
            var button = e.OriginalSource as Button;

            if (button == null || button.Command != null)
                return;

            ViewModel.SelectedOption = button.Tag;

            // if we are thread modal (so done via ShowDialog()) then set DialogResult to indicate success
            try
            {
                if (ComponentDispatcher.IsThreadModal)
                {
                    // DialogResult is true for every button except cancel buttons. Setting it
                    // throws InvalidOperationException when the dialog was opened with Show, which
                    // is why the exception is caught.
                    DialogResult = !button.IsCancel;
                }
            }
            catch (InvalidOperationException)
            {
                //swallow, means we are showModeless
            }

            Close();
        }

        /// <summary>
        /// Runs after every close, including closing from the title bar, which sets no
        /// SelectedOption.
        /// </summary>
        private void HandleClosed(object sender, EventArgs e)
        {
            if (ViewModel.SelectedOption == null)
            {
                //hack for the fact we are having trouble getting a dialog result that indicates the close
                var cancelButton = PrimaryButtons.Where(b => b is Button && (b as Button).IsCancel).FirstOrDefault() as Button;
                if (cancelButton != null)
                {
                    ViewModel.SelectedOption = cancelButton.Tag;
                }
            }
            // DialogResult is true only after a non-cancel button click in a modal dialog, so
            // dismissing the dialog never stores the checkbox state.
            if(ViewModel.DialogDisableKey != null && DialogResult == true){
                // The checkbox is found by the name DisableDialogCheckBox, which the template must
                // use; its value is stored under the view model's DialogDisableKey.
                var disableCheckbox = UIHelper.FindChild<CheckBox>(this, "DisableDialogCheckBox");
                if (disableCheckbox != null && disableCheckbox.IsChecked.HasValue)
                {
                    PreferenceRepository.Current.Metadata.SetValue(ViewModel.DialogDisableKey,
                        disableCheckbox.IsChecked.Value);
                }
            }
        }

        /// <summary>
        /// Gets/sets the owning window of this window.
        /// A window that is not among the application's windows is ignored.
        /// </summary>
        public new Window Owner
        {
            get
            {
                return base.Owner;
            }

            // A null value is always accepted. A non-null window is ignored when
            // Application.Current.Windows does not list it, leaving the previous owner in place.
            set
            {
                // if the owner window has been closed don't set it
                if (value != null && !IsWindowLoaded(Application.Current, value))
                {
                    return;
                }

                base.Owner = value;
            }
        }

        private static bool IsWindowLoaded(Application currentApp, Window window)
        {
            return window != null && currentApp.Windows.OfType<Window>().Contains(window);
        }

        /// <summary>
        /// Defines an icon that appears to the left of the dialog body (all content right of ?)
        /// </summary>
        public FrameworkElement ContentIcon
        {
            get
            {
                return (FrameworkElement) GetValue(ContentIconProperty);
            }

            set
            {
                SetValue(ContentIconProperty, value);
            }
        }

        /// <summary>
        /// Computed from the view model on each read and raises no change notification, so bindings
        /// see the key as it was when they evaluated.
        /// </summary>
        public bool DisplayDialogDisableOption { get { return ViewModel.DialogDisableKey != null; } }
        
        /// <summary>
        /// HandleClosed searches only this list for the fallback cancel button; SecondaryButtons is
        /// never searched.
        /// </summary>
        public List<ButtonBase> PrimaryButtons
        {
            get
            {
                return (List<ButtonBase>) GetValue(PrimaryButtonsProperty);
            }

            set
            {
                SetValue(PrimaryButtonsProperty, value);
            }
        }

        public List<ButtonBase> SecondaryButtons
        {
            get
            {
                return (List<ButtonBase>) GetValue(SecondaryButtonsProperty);
            }

            set
            {
                SetValue(SecondaryButtonsProperty, value);
            }
        }
    }
}
