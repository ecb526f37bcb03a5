using Sollavo.UI.Wpf.UI;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Markup;

namespace Sollavo.Taxes.UI
{
    /// <summary>
    /// Interaction logic for AboutDialog.xaml
    /// </summary>
    public class AboutDialog : StandardDialog, IComponentConnector
    {
        private AboutViewModel _viewModel;
        private bool _contentLoaded;

        public AboutDialog(AboutViewModel viewModel)
        {
            _viewModel = viewModel;
            this.DataContext = viewModel;
            
            InitializeComponent();
        }

        #region Generated Code
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (this._contentLoaded)
            {
                return;
            }

            this._contentLoaded = true;
            Uri resourceLocater = new Uri("/Sollavo.Taxes;component/ui/aboutdialog.xaml", UriKind.Relative);
            Application.LoadComponent(this, resourceLocater);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            this._contentLoaded = true;
        }
        #endregion
    }
}
