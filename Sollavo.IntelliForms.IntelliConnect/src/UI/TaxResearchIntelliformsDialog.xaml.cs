/*
 * Code-behind for the standard dialog that hosts tax research; it only loads its XAML layout.
 */
using System.Windows;
using Sollavo.IntelliForms.BaseModels.UI;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.IntelliConnect.UI
{
    /// <summary>
    /// Interaction logic for TaxResearchIntelliformsDialog.xaml
    /// </summary>
    public partial class TaxResearchIntelliformsDialog : StandardDialog
    {
        public TaxResearchIntelliformsDialog()
        {
            InitializeComponent();
        }
    }
}
