using System;
using System.Windows;
using System.Windows.Controls;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Settings;

namespace Sollavo.IntelliForms.Infrastructure.UI
{
    /// <summary>
    /// Editor of the saved-data path: picks one of the paths used before, or browses for a new
    /// folder, which goes to the front of the history and becomes the default.
    /// </summary>
    public partial class SavedFormsPathPreferenceControl : UserControl, ICustomPreferenceEditor
    {
        public SavedFormsPathPreferenceControl()
        {
            InitializeComponent();
        }

        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            // Handled here, or the preferences dialog (a StandardDialog) takes the click as its answer and closes.
            e.Handled = true;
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

        /// <summary>
        /// The working FormsSavedFormsPathSettings of the preference, edited in place.
        /// </summary>
        public void ValueChanged(object value, Action<object> updatevalue)
        {
            DataContext = value;
        }

        public bool IsValid()
        {
            return true;
        }

        public void GiveFocus()
        {
            PathsComboBox.Focus();
        }
    }
}
