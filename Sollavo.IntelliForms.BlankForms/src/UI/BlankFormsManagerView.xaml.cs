using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Sollavo.IntelliForms.BaseModels.Interfaces;

namespace Sollavo.IntelliForms.BlankForms.UI
{
    /// <summary>
    /// The Blank Forms manager: its commands over the select forms view of the chosen state. Its
    /// input bindings are the key bindings the plugins added to the view model.
    /// </summary>
    public partial class BlankFormsManagerView : UserControl, ITopLevelManager
    {
        public BlankFormsManagerView(BlankFormsManagerViewModel viewModel)
        {
            ViewModel = viewModel;
            DataContext = viewModel;
            InitializeComponent();
        }

        public BlankFormsManagerViewModel ViewModel { get; private set; }

        #region ITopLevelManager

        public string PreferenceTitle => ViewModel.Title;

        ITopLevelManagerViewModel ITopLevelManager.ViewModel => ViewModel;

        IEnumerable<InputBinding> ITopLevelManager.InputBindings => ViewModel.CreateInputBindings();

        #endregion
    }
}
