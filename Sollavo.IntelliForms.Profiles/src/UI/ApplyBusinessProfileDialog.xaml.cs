using System.Collections.Generic;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.Profiles.UI
{
    /// <summary>
    /// Picks the forms a profile is applied to. ShowDialog gives the picked forms, or null when
    /// the dialog is cancelled.
    /// </summary>
    public partial class ApplyBusinessProfileDialog : StandardDialog
    {
        private readonly SelectFormDialogViewModel _viewModel;

        public ApplyBusinessProfileDialog(SelectFormDialogViewModel viewModel) : base(viewModel)
        {
            _viewModel = viewModel;
            InitializeComponent();
        }

        public IEnumerable<Sollavo.IntelliForms.Infrastructure.Interfaces.ApplyProfileToOptions> ApplyProfileToOptions =>
            (Sollavo.IntelliForms.Infrastructure.Interfaces.ApplyProfileToOptions[])System.Enum.GetValues(typeof(Sollavo.IntelliForms.Infrastructure.Interfaces.ApplyProfileToOptions));

        public new IEnumerable<SelectableForm<IForm>> ShowDialog()
        {
            return base.ShowDialog() == true ? _viewModel.SelectedItems : null;
        }
    }
}
