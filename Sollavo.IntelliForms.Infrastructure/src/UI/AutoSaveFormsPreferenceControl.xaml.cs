using System;
using System.Windows.Controls;
using Sollavo.IntelliForms.Infrastructure.Interfaces;

namespace Sollavo.IntelliForms.Infrastructure.UI;

public partial class AutoSaveFormsPreferenceControl : UserControl, ICustomPreferenceEditor
{
    public AutoSaveFormsPreferenceControl()
    {
        // Loads the XAML markup that defines this panel's content.
        InitializeComponent();
    }

    /// <summary>
    /// The working FormsAutoSaveSettings of the preference, edited in place by the check box and
    /// the delay's text box.
    /// </summary>
    public void ValueChanged(object value, Action<object> updatevalue)
    {
        DataContext = value;
    }

    public bool IsValid()
    {
        return true;
    }

    public void GiveFocus()
    {
        AutoSaveCheckBox.Focus();
    }
}
