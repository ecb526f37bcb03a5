using System.Collections;
using System.Linq;
using System.Windows.Controls;
using Sollavo.UI.Wpf.UI.FilterStack;

namespace Sollavo.IntelliForms.Forms.Components.UI.FilterStack
{
    /// <summary>
    /// A filter on one property of the forms (the year of a form, say) whose value is chosen
    /// from a drop-down; no choice leaves the filter off.
    /// </summary>
    public class DropDownPropertyFilter : ContentFilter
    {
        private readonly ComboBox _values = new ComboBox();
        private readonly Contains _rule = new Contains();

        public DropDownPropertyFilter()
        {
            Rule = _rule;
            Content = _values;
            _values.SelectionChanged += (s, e) =>
            {
                _rule.Value = _values.SelectedItem == null ? null : _values.SelectedItem.ToString();
                IsActive = _values.SelectedItem != null;
            };
        }
    }
}
