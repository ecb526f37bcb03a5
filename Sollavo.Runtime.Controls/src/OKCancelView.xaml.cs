using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Sollavo.Runtime.Controls
{
    /// <summary>
    /// Interaction logic for OkCancelView.xaml
    /// </summary>
    public partial class OKCancelView : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets a value identifying the parent window. 
        /// </summary>
        public Window ParentWindow
        {
            get { return (Window)GetValue(ParentWindowProperty); }
            set { SetValue(ParentWindowProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ParentWindow.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ParentWindowProperty =
            DependencyProperty.Register("ParentWindow", typeof(Window), typeof(OKCancelView), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Gets or SEts a value identifying whether to close the parent window when the OK button is clicked
        /// </summary>
        public bool IsCloseParentWindowOnOK
        {
            get { return (bool)GetValue(IsCloseParentWindowOnOKProperty); }
            set { SetValue(IsCloseParentWindowOnOKProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsCloseParentWindowOnOK.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsCloseParentWindowOnOKProperty =
            DependencyProperty.Register("IsCloseParentWindowOnOK", typeof(bool), typeof(OKCancelView), new FrameworkPropertyMetadata(false));

        public OKCancelView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The dialog result is set before OKClick is raised, so handlers run after the window's
        /// DialogResult has changed. Cancel needs no handler, because IsCancel in XAML lets WPF
        /// close a modal window with a false result.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            SetParentDialogResult(true);
            OnOKClick();
        }

        /// <summary>
        /// Does nothing unless IsCloseParentWindowOnOK is true. An explicit ParentWindow takes
        /// priority over the tree search. The visibility check skips windows that are not shown;
        /// WPF only accepts DialogResult on a window opened with ShowDialog.
        /// </summary>
        private void SetParentDialogResult(bool result)
        {
            if (!IsCloseParentWindowOnOK)
            {
                return;
            }
            Window parentWindow = ParentWindow ?? FindParent();
            if (parentWindow != null)
            {
                if (parentWindow.IsVisible)
                {
                    try
                    {
                        parentWindow.DialogResult = true;
                    }
                    catch (InvalidOperationException)
                    {
                        parentWindow.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Walks the logical Parent chain, not the visual tree, and stops at the first Window. It
        /// returns null when the chain ends before reaching a window.
        /// </summary>
        private Window FindParent()
        {
            FrameworkElement currentParent = Parent as FrameworkElement;
            Window parent = currentParent as Window;
            while (parent == null && currentParent != null)
            {
                currentParent = currentParent.Parent as FrameworkElement;
                parent = currentParent as Window;
            }
            return parent;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event EventHandler OKClick;

        private void OnOKClick()
        {
            if (OKClick != null)
            {
                OKClick(this, new EventArgs());
            }
        }
    }
}
