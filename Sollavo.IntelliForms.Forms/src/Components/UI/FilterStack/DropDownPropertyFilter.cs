using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Sollavo.UI.Wpf.UI.FilterStack;

namespace Sollavo.IntelliForms.Forms.Components.UI.FilterStack
{
    /// <summary>
    /// A filter on one property of the forms (the year of a form, say) whose value is chosen
    /// from a drop-down of Values; the chosen value (SelectedValue) turns the filter on, no choice
    /// leaves it off.
    /// </summary>
    public class DropDownPropertyFilter : ContentFilter
    {
        public static readonly DependencyProperty ValuesProperty =
            DependencyProperty.Register("Values", typeof(IEnumerable), typeof(DropDownPropertyFilter),
                                        new PropertyMetadata(null, (d, e) => ((DropDownPropertyFilter)d).OnValuesChanged((IEnumerable)e.NewValue)));

        public static readonly DependencyProperty SelectedValueProperty =
            DependencyProperty.Register("SelectedValue", typeof(object), typeof(DropDownPropertyFilter),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      (d, e) => ((DropDownPropertyFilter)d).OnSelectedValueChanged(e.NewValue)));

        private readonly ComboBox _values = new ComboBox();
        private readonly Contains _rule = new Contains();

        public DropDownPropertyFilter()
        {
            Rule = _rule;
            // The check box, captioned with Caption, shows and turns the filter on and off; the
            // stack turns it off on a reset and keeps the chosen value.
            var isActive = new CheckBox { VerticalAlignment = VerticalAlignment.Center };
            isActive.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsActive") { Source = this, Mode = BindingMode.TwoWay });
            isActive.SetBinding(ContentProperty, new Binding("Caption") { Source = this });
            Content = new StackPanel { Orientation = Orientation.Horizontal, Children = { isActive, _values } };
            _values.SelectionChanged += (s, e) => SelectedValue = _values.SelectedItem;
        }

        public IEnumerable Values
        {
            get { return (IEnumerable)GetValue(ValuesProperty); }
            set { SetValue(ValuesProperty, value); }
        }

        public object SelectedValue
        {
            get { return GetValue(SelectedValueProperty); }
            set { SetValue(SelectedValueProperty, value); }
        }

        private void OnValuesChanged(IEnumerable values)
        {
            // A value chosen before the values came is selected once they are there.
            var selected = SelectedValue;
            _values.ItemsSource = values;
            _values.SelectedItem = selected;
        }

        private void OnSelectedValueChanged(object value)
        {
            _values.SelectedItem = value;
            _rule.Value = value == null ? null : value.ToString();
            IsActive = value != null;
        }
    }
}
