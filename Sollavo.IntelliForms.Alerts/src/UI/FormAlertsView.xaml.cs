using System.Windows.Controls;

namespace Sollavo.IntelliForms.BaseModels.Infrastructure
{
    /// <summary>
    /// The Form Alert button of the Tax Manager's menu bar. TaxManagerAlertsPlugin gives the
    /// button its command and shows the view only while the active form has an alert.
    /// </summary>
    public partial class FormAlertsView : UserControl
    {
        public FormAlertsView()
        {
            InitializeComponent();
        }
    }
}
