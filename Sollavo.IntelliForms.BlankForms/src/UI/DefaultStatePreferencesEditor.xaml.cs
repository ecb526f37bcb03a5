using System;
using System.Windows.Controls;
using Sollavo.IntelliForms.Infrastructure.Interfaces;

namespace Sollavo.IntelliForms.BlankForms.UI
{
    /// <summary>
    /// The Default State preference: a state of ApplicationConstants.StateList, kept by its postal
    /// code (the agency state that the Blank Forms agency filter starts with).
    /// </summary>
    public partial class DefaultStatePreferencesEditor : UserControl, ICustomPreferenceEditor
    {
        private Action<object> _updateValue;
        private bool _updating;

        /// <summary>
        /// States stays null until InitializeComponent loads the XAML markup.
        /// </summary>
        public DefaultStatePreferencesEditor() => InitializeComponent();

        public void ValueChanged(object value, Action<object> updatevalue)
        {
            _updateValue = updatevalue;
            _updating = true;
            States.SelectedValue = value as string;
            _updating = false;
        }

        /// <summary>
        /// Any state, or none, is valid.
        /// </summary>
        public bool IsValid() => true;

        public void GiveFocus() => States.Focus();

        private void StatesSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_updating || States.SelectedValue == null) return;
            _updateValue?.Invoke(States.SelectedValue as string);
        }
    }
}
