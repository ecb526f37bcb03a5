/*
 * Freezable holding one bindable Data value, so elements outside the visual tree can bind through
 * it when it sits in resources. CreateInstanceCore supplies the new instance that Freezable
 * requires.
 */
using System.Windows;

namespace Sollavo.Taxes.UI
{
    public class BindingProxy : Freezable
    {
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));
    }
}
