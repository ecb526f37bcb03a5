using System.Windows.Controls;

namespace Sollavo.IntelliForms.BlankForms.UI
{
    public partial class DefaultStatePreferencesEditor : UserControl
    {
        /// <summary>
        /// States stays null until InitializeComponent loads the XAML markup.
        /// </summary>
        public DefaultStatePreferencesEditor() => InitializeComponent();
    }
}
