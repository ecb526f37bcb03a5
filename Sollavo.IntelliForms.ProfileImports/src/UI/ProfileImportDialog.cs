using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using Sollavo.IntelliForms.ProfileImports.UI;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.ProfileImports.UI
{
    public class ProfileImportDialog : StandardDialog, IComponentConnector
    {
        internal TabControl ProfileItemsTabControl;
        internal TabItem Individual;
        internal DataGrid IndividualProfilesDataGrid;
        internal TabItem Business;
        internal DataGrid BusinessProfilesDataGrid;
        internal TabItem Preparer;
        internal DataGrid PreparerProfilesDataGrid;
        internal TabItem IndividualOrBusiness;
        internal DataGrid ProfilesDataGrid;
        private bool _contentLoaded;

        public ProfileImportDialog(ProfileImportDialogViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();

            if (viewModel.IndividualColumns.Any() && viewModel.IndividualProfileItems.Any())
            {
                foreach (var columnKey in viewModel.IndividualColumns)
                {
                    IndividualProfilesDataGrid.Columns.Add(new DataGridTextColumn
                                                               {
                                                                   Header = MetadataImportHelper.GetProfileImportInfo(columnKey).Header,
                                                                   Binding = new Binding("ProfileData." + columnKey.Name),
                                                                   IsReadOnly = true
                                                               });
                }
            }
            else
            {
                ProfileItemsTabControl.Items.Remove(Individual);
            }

            if (viewModel.BusinessColumns.Any() && viewModel.BusinessProfileItems.Any())
            {
                foreach (var columnKey in viewModel.BusinessColumns)
                {
                    BusinessProfilesDataGrid.Columns.Add(new DataGridTextColumn
                                                             {
                                                                 Header = MetadataImportHelper.GetProfileImportInfo(columnKey).Header,
                                                                 Binding = new Binding("ProfileData." + columnKey.Name),
                                                                 IsReadOnly = true
                                                             });
                }
            }
            else
            {
                ProfileItemsTabControl.Items.Remove(Business);
            }

            if (viewModel.PreparerColumns.Any() && viewModel.PreparerProfileItems.Any())
            {
                foreach (var columnKey in viewModel.PreparerColumns)
                {
                    PreparerProfilesDataGrid.Columns.Add(new DataGridTextColumn
                                                             {
                                                                 Header = MetadataImportHelper.GetProfileImportInfo(columnKey).Header,
                                                                 Binding = new Binding("ProfileData." + columnKey.Name),
                                                                 IsReadOnly = true
                                                             });
                }
            }
            else
            {
                ProfileItemsTabControl.Items.Remove(Preparer);
            }

            if (viewModel.IndividualOrBusinessColumns.Any() && viewModel.ProfileItems.Any())
            {
                foreach (var columnKey in viewModel.IndividualOrBusinessColumns)
                {
                    ProfilesDataGrid.Columns.Add(new DataGridTextColumn
                                                     {
                                                         Header = MetadataImportHelper.GetProfileImportInfo(columnKey).Header,
                                                         Binding = new Binding("ProfileData." + columnKey.Name),
                                                         IsReadOnly = true
                                                     });
                }
            }
            else
            {
                ProfileItemsTabControl.Items.Remove(IndividualOrBusiness);
            }

            viewModel.CloseRequest += HandleCloseRequest;
        }

        private void HandleCloseRequest(object sender, EventArgs e)
        {
            DialogResult = true;
            Close();
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            var resourceLocater =
                new Uri("/Sollavo.IntelliForms.ProfileImports;component/ui/profileimportdialog.xaml", UriKind.Relative);

            Application.LoadComponent(this, resourceLocater);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        internal Delegate _CreateDelegate(Type delegateType, String handler)
        {
            return Delegate.CreateDelegate(delegateType, this, handler);
        }

        /// <summary>
        /// Connect
        /// </summary>
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    ProfileItemsTabControl = ((TabControl) (target));
                    return;
                case 2:
                    Individual = ((TabItem) (target));
                    return;
                case 3:
                    IndividualProfilesDataGrid = ((DataGrid) (target));
                    return;
                case 4:
                    Business = ((TabItem) (target));
                    return;
                case 5:
                    BusinessProfilesDataGrid = ((DataGrid) (target));
                    return;
                case 6:
                    Preparer = ((TabItem) (target));
                    return;
                case 7:
                    PreparerProfilesDataGrid = ((DataGrid) (target));
                    return;
                case 8:
                    IndividualOrBusiness = ((TabItem) (target));
                    return;
                case 9:
                    ProfilesDataGrid = ((DataGrid) (target));
                    return;
                default:
                    _contentLoaded = true;
                    return;
            }
        }
    }
}
