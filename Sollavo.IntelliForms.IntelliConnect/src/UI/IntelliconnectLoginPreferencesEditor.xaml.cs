/*
 * Edits the login preference on the preferences screen. The host hands in the current settings
 * object, which this control edits in place, binding the user name and copying the password box by
 * hand.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.IntelliConnect.Settings;

namespace Sollavo.IntelliForms.IntelliConnect.UI
{
    public partial class IntelliconnectLoginPreferencesEditor : UserControl, ICustomPreferenceEditor
    {
        private IntelliconnectLoginSettings _value;

        public IntelliconnectLoginPreferencesEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A PasswordBox's Password cannot be bound, so each change is copied into the settings.
        /// This needs ValueChanged to have set _value first.
        /// </summary>
        private void pwb_PasswordChanged(object sender, RoutedEventArgs e)
        {
            _value.Password = Password.Password;
        }

        public bool IsValid()
        {
            return true;
        }

        public void GiveFocus()
        {
            UserName.Focus();
        }

        public void ValueChanged(object value, Action<object> updatevalue)
        {
            _value = (IntelliconnectLoginSettings)value;
            // The user name field binds the settings' UserName.
            DataContext = _value;
            Password.Password = _value.Password;
        }

    }
}
