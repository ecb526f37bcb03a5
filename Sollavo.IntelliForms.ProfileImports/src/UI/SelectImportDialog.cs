using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.ProfileImports.UI
{
    public class SelectImportDialog : StandardDialog, IComponentConnector
    {
        internal RadioButton SuperFormRadioButton;
        internal RadioButton IntelliformsRadioButton;
        internal RadioButton DorlaliaRadioButton;
        private bool _contentLoaded;

        public SelectImportDialog(SelectImportDialogViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
            SuperFormRadioButton.IsChecked = true;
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
                new Uri("/Sollavo.IntelliForms.ProfileImports;component/ui/selectimportdialog.xaml", UriKind.Relative);

            Application.LoadComponent(this, resourceLocater);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    SuperFormRadioButton = ((RadioButton) (target));
                    return;
                case 2:
                    IntelliformsRadioButton = ((RadioButton) (target));
                    return;
                case 3:
                    DorlaliaRadioButton = ((RadioButton) (target));
                    return;
                default:
                    _contentLoaded = true;
                    return;
            }
        }
    }
}
