using System.Collections.Generic;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.Profiles.UI
{
    /// <summary>
    /// Picks the forms a profile is applied to. ShowDialog gives the picked forms, or null when
    /// the dialog is cancelled.
    /// </summary>
    public partial class SelectFormDialog : StandardDialog
    {
        private readonly SelectFormDialogViewModel _viewModel;

        public SelectFormDialog(SelectFormDialogViewModel viewModel) : base(viewModel)
        {
            _viewModel = viewModel;
            InitializeComponent();
        }


        public new IEnumerable<SelectableForm<IForm>> ShowDialog()
        {
            return base.ShowDialog() == true ? _viewModel.SelectedItems : null;
        }
    }
}
