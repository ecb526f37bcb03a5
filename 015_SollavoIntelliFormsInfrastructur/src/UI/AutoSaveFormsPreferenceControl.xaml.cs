using System.Windows.Controls;

namespace Sollavo.IntelliForms.Infrastructure.UI;

public partial class AutoSaveFormsPreferenceControl : UserControl
{
    public AutoSaveFormsPreferenceControl()
    {
        // Loads the XAML markup that defines this panel's content.
        InitializeComponent();
    }
}
