namespace Sollavo.Runtime.Controls.Diagnostics.InspectorTools.CalcRegressionDiff
{
    using System.Windows.Controls;

    using Microsoft.Win32;

    /// <summary>
    /// Interaction logic for CalcRegressionDiffView.xaml
    /// </summary>
    public partial class CalcRegressionDiffView : UserControl
    {
        public CalcRegressionDiffView(CalcRegressionDiffViewModel vm)
        {
            this.DataContext = vm;
            
            // The view supplies the file choice for the view model. Cancel is set only when the
            // dialog is dismissed.
            vm.LoadRegressionFormset += (sender, args) =>
            {
                var loadDialog = new OpenFileDialog
                {
                    Filter = "Regression Formset (*.crz)|*.crz",
                    Multiselect = false
                };

                string fileName;

                if (loadDialog.ShowDialog() != true)
                {
                    args.Cancel = true;
                    return;
                }

                fileName = loadDialog.FileName;
                // A file missing after selection leaves both Item and Cancel untouched, so the
                // handler reports neither a file nor a cancel.
                if (!System.IO.File.Exists(fileName))
                {
                    return;
                }

                args.Item = fileName;
            };

            this.InitializeComponent();
        }
    }
}
