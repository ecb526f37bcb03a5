using System.Windows;
using System.Windows.Data;

namespace Sollavo.Runtime.Controls.Primitives
{
    /// <summary>
    /// One binding to set on a bindable control: the target property and the binding for it.
    /// IBindableControl.ApplyBindings clears the control's bindings and applies a batch of these.
    /// </summary>
    public class BindingApplier
    {
        public BindingApplier(DependencyProperty property, BindingBase binding)
        {
            Property = property;
            Binding = binding;
        }

        public DependencyProperty Property { get; }

        public BindingBase Binding { get; }

        public BindingExpressionBase Apply(DependencyObject target)
        {
            return BindingOperations.SetBinding(target, Property, Binding);
        }
    }
}
