using System.Windows;

namespace Sollavo.Runtime.Controls.Datagrid.UserLists
{
    /// <summary>
    /// Lists the saved user list templates; deleted ones are saved away on OK, and Cancel loads
    /// them back as they were.
    /// </summary>
    public partial class ManageTemplatesDialog : Window
    {
        private readonly IManageTemplatesViewModel _model;

        public ManageTemplatesDialog(IManageTemplatesViewModel model)
        {
            _model = model;
            DataContext = model;
            InitializeComponent();
            Closed += (s, e) =>
            {
                if (DialogResult != true)
                    _model.LoadTemplates();
            };
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            if (lstTemplates.SelectedItem is CustomUserListData template)
                _model.Templates.Remove(template);
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            _model.SaveTemplates();
            DialogResult = true;
        }
    }
}
