using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.Forms.Storage;

namespace Sollavo.IntelliForms.Profiles.UI
{
    /// <summary>
    /// The Profiles manager: the filter over one tab per profile type, each listing its profiles
    /// with their marks; a double click on a profile goes to its tab. Its input bindings are the
    /// key bindings the plugins added to the view model.
    /// </summary>
    public partial class ProfilesManagerView : UserControl, ITopLevelManager
    {
        public ProfilesManagerView(ProfilesManagerViewModel viewModel)
        {
            ViewModel = viewModel;
            DataContext = viewModel;
            InitializeComponent();
        }

        public ProfilesManagerViewModel ViewModel { get; private set; }

        #region ITopLevelManager

        public string PreferenceTitle => ViewModel.Title;

        ITopLevelManagerViewModel ITopLevelManager.ViewModel => ViewModel;

        IEnumerable<InputBinding> ITopLevelManager.InputBindings => ViewModel.CreateInputBindings();

        #endregion

        private void OnProfilesMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var grid = (DataGrid)sender;
            var tab = grid.DataContext as TabItemViewModel;
            var profile = grid.SelectedItem as IFormDescriptor;
            if (tab != null && profile != null)
                tab.ItemDoubleClicked(profile);
        }
    }
}
