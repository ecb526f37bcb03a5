/*
 * Custom WPF editor for the AuthenticationSettings preference. ValueChanged hands it the settings
 * object, which becomes the DataContext, so bound fields edit that object directly. The password
 * box is copied in by its change handler. The copy button fills host and port from
 * IProxyInfoProvider, which reports the system proxy, and clears them when there is none. The
 * reset button always clears both. IsValid checks the host against the hostname and IPv4 patterns
 * and the port against 1..65535. On failure it shows a dialog and focuses the offending field.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using Microsoft.Xaml.Behaviors.Core;
using Sollavo.Core;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.Runtime.Windows;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.InternetProxy.UI
{
    public partial class AuthenticationPreferencesEditor : ICustomPreferenceEditor
    {
        /// <summary>
        /// Null until ValueChanged runs; the commands and the password handler dereference it.
        /// </summary>
        private AuthenticationSettings _value;

        public AuthenticationPreferencesEditor(IProxyInfoProvider proxyInfoProvider)
        {
            InitializeComponent();

            CopyButton.Command = new ActionCommand(() =>
                                                       {
                                                           var proxyServer = proxyInfoProvider.ProxyServer;
                                                           if(proxyServer != null)
                                                           {
                                                               _value.ProxyNameOrIp = proxyServer.Host;
                                                               // Invariant culture keeps the port as plain digits,
                                                               // e.g. 8080 becomes "8080".
                                                               _value.Port = proxyServer.Port.ToString(CultureInfo.InvariantCulture);
                                                               return;
                                                           }
                                                           // No system proxy: falls back to the reset command,
                                                           // clearing both host and port.
                                                           ResetButton.Command.Execute(null);
                                                       });
            ResetButton.Command = new ActionCommand(() =>
                                                        {
                                                            _value.ProxyNameOrIp = string.Empty;
                                                            _value.Port = string.Empty;
                                                        });
        }

        /// <summary>
        /// The password box isn't bound, so every change is copied into the settings by hand.
        /// </summary>
        private void pwb_PasswordChanged(object sender, RoutedEventArgs e)
        {
            _value.Password = Password.Password;
        }

        private const string ValidIpAddressRegex = @"^((\d|[1-9]\d|1\d{2}|2[0-4]\d|25[0-5])\.){3}(\d|[1-9]\d|1\d{2}|2[0-4]\d|25[0-5])$";
        /// <summary>
        /// Dot-separated labels of letters, digits and hyphens, where no label starts or ends with
        /// a hyphen: "proxy-1.corp" matches, "-proxy" doesn't.
        /// </summary>
        private const string ValidHostnameRegex = @"^(([a-zA-Z0-9]|[a-zA-Z0-9][a-zA-Z0-9\-]*[a-zA-Z0-9])\.)*([A-Za-z0-9]|[A-Za-z0-9][A-Za-z0-9\-]*[A-Za-z0-9])$";

        #region Implementation of ICustomPreferenceEditor

        /// <summary>
        /// A blank host and a blank port both pass, since they mean no proxy. The host is checked
        /// first, and only the first error is reported.
        /// </summary>
        public bool IsValid()
        {
            if(!string.IsNullOrWhiteSpace(_value.ProxyNameOrIp) && 
               !Regex.IsMatch(_value.ProxyNameOrIp, ValidHostnameRegex, RegexOptions.None, Constants.RegexTimeout) && 
               !Regex.IsMatch(_value.ProxyNameOrIp, ValidIpAddressRegex, RegexOptions.None, Constants.RegexTimeout))
            {
                SimpleMessage.ShowDialog(Application.Current.GetCurrentActiveWindow(), "Invalid Value", "Invalid Proxy Name or IP Address", SollavoDialogIcons.Exclamation);
                ProxyName.Focus();
                return false;
            }
            int port;
            // A non-numeric port fails, as does one outside 1..65535, e.g. "0" or "70000".
            if (!string.IsNullOrWhiteSpace(_value.Port) && (!int.TryParse(_value.Port, out port) || port < 1 || port > 65535))
            {
                SimpleMessage.ShowDialog(Application.Current.GetCurrentActiveWindow(), "Invalid Value", "Invalid port number. Must be a number in the range 1..65535", SollavoDialogIcons.Exclamation);
                Port.Focus();
                return false;
            }
            return true;
        }

        public void GiveFocus()
        {
            ProxyName.Focus();
        }

        public void ValueChanged(object value, Action<object> updatevalue)
        {
            // A value that isn't an AuthenticationSettings throws InvalidCastException here.
            _value = (AuthenticationSettings) value;
            // The fields bind the settings' ProxyNameOrIp, Port and Username.
            DataContext = _value;
            Password.Password = _value.Password;
        }

        #endregion
    }
}
