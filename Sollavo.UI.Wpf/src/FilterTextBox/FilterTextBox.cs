using System.Windows.Controls;

namespace Sollavo.UI.Wpf.FilterTextBox
{
    /// <summary>
    /// The text box in which a list's filter text is typed (Sollavo.Runtime.Printing's print packets dialog names one);
    /// it is a plain text box.
    /// </summary>
    public class FilterTextBox : TextBox
    {
    }
}
