using System.Windows;

namespace Sollavo.IntelliForms.BlankForms.UI
{
    /// <summary>
    /// Asks whether the selected blank forms open for a new client or are added to an existing
    /// one; OK (enabled by CanAddForms) gives true from ShowDialog.
    /// </summary>
    public partial class OpenClientDialog : Window
    {
        public OpenClientDialog(OpenClientViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            if (Application.Current != null && !ReferenceEquals(Application.Current.MainWindow, this))
                Owner = Application.Current.MainWindow;
        }

        private void OkClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
