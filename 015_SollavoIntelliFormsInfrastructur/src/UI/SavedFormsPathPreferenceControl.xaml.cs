using System.Windows;
using System.Windows.Controls;
using Sollavo.IntelliForms.Infrastructure.Settings;

namespace Sollavo.IntelliForms.Infrastructure.UI
{
    /// <summary>
    /// Editor of the saved-data path: picks one of the paths used before, or browses for a new
    /// folder, which goes to the front of the history and becomes the default.
    /// </summary>
    public partial class SavedFormsPathPreferenceControl : UserControl
    {
        public SavedFormsPathPreferenceControl()
        {
            InitializeComponent();
        }

        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            var settings = DataContext as FormsSavedFormsPathSettings;
            if (settings == null)
            {
                return;
            }

            var path = new FolderBrowseDialogPresenter().ShowDialog(settings.DefaultPath);
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            settings.UpdateDataPathsHistory(path);
            settings.DefaultPath = path;
        }
    }
}
