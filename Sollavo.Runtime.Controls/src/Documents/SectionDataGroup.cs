/*
 * Declares a flow-document Section with one string dependency property, registered as
 * DataGroupName and defaulting to an empty string, so XAML and bindings use DataGroupName.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;

namespace Sollavo.Runtime.Controls.Documents
{
    public class SectionDataGroup : Section
    {
        // Metadata for DataGroup.
        public static readonly DependencyProperty DataGroupProperty =
            DependencyProperty.Register("DataGroupName", typeof(string), typeof(SectionDataGroup), new UIPropertyMetadata(""));
        public string DataGroupName
        {
            get { return (string) GetValue(DataGroupProperty); }
            set { SetValue(DataGroupProperty, value); }
        }
    }
}
