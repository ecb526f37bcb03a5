using System;
using System.Threading.Tasks;
using System.Windows;

namespace Sollavo.IntelliForms.Profiles.UI
{
    /// <summary>
    /// The profile editor: the profile's forms, with Save and Cancel. Save stores the profile
    /// through the given save when its data is valid, and closes the window once it is saved; a
    /// profile without its required names is not saved and the window stays open.
    /// </summary>
    public partial class ProfileView : Window
    {
        private readonly ProfileViewViewModel _viewModel;
        private readonly Func<Task<bool>> _save;

        public ProfileView(ProfileViewViewModel viewModel, Func<Task<bool>> save)
        {
            _viewModel = viewModel;
            _save = save;
            DataContext = viewModel;
            Owner = Application.Current?.MainWindow;
            InitializeComponent();
        }

        private async void OnSaveClick(object sender, RoutedEventArgs e)
        {
            if (!_viewModel.ValidProfileData())
            {
                MessageBox.Show(this, "Please enter the profile's name before saving.", _viewModel.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (await _save())
            {
                DialogResult = true;
                Close();
            }
        }
    }
}
