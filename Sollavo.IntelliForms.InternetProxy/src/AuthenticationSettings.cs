/*
 * Holds the proxy host, port, user name and password as strings, and raises PropertyChanged only
 * for a field whose text actually changes. Clone and Equals work together: a working copy can be
 * edited and then compared field by field with the one it came from.
 */
using System;
using Sollavo.IntelliForms.BaseModels;

namespace Sollavo.IntelliForms.InternetProxy
{
    /// <summary>
    /// The firewall proxy preference: host or IP address and port of the proxy, with the user name
    /// and password sent to it. ProxySettingsApplier installs it as the default web proxy.
    /// </summary>
    public class AuthenticationSettings : BaseModel, ICloneable
    {
        private string _proxyNameOrIp;
        private string _port;
        private string _username;
        private string _password;

        public string ProxyNameOrIp
        {
            get => _proxyNameOrIp;

            set
            {
                // The comparison is ordinal, so assigning the same text again raises no
                // notification.
                if (_proxyNameOrIp == value) return;
                _proxyNameOrIp = value; OnPropertyChanged("ProxyNameOrIp");
            }
        }
        public string Port
        {
            get => _port;

            set
            {
                if (_port == value) return;
                _port = value; OnPropertyChanged("Port");
            }
        }
        public string Username
        {
            get => _username;

            set
            {
                if (_username == value) return;
                _username = value; OnPropertyChanged("Username");
            }
        }
        public string Password
        {
            get => _password;

            set
            {
                if (_password == value) return;
                _password = value; OnPropertyChanged("Password");
            }
        }

        /// <summary>
        /// No proxy: every field is an empty string.
        /// </summary>
        public AuthenticationSettings()
        {
            // The fields start null, so each of these assignments differs and raises
            // PropertyChanged, though no handler can be subscribed yet.
            ProxyNameOrIp = String.Empty;
            Port = String.Empty;
            Username = String.Empty;
            Password = String.Empty;
        }

        public AuthenticationSettings(string proxyNameOrIp, string port, string username, string password)
        {
            ProxyNameOrIp = proxyNameOrIp;
            Port = port;
            Username = username;
            Password = password;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public AuthenticationSettings Clone()
        {
            // Strings are immutable, so passing the same four references yields a copy that is
            // fully independent of this instance.
            return new AuthenticationSettings(ProxyNameOrIp, Port, Username, Password);
        }

        protected bool Equals(AuthenticationSettings settings)
        {
            // string.Equals is ordinal and null-safe: two null ports are equal, but null and empty
            // differ, so a default instance does not equal one built with nulls.
            return string.Equals(_proxyNameOrIp, settings._proxyNameOrIp) && string.Equals(_port, settings._port) &&
                   string.Equals(_username, settings._username) && string.Equals(_password, settings._password);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires an exact type match, so a derived instance never equals a base one,
            // whichever side the call starts from.
            if (obj.GetType() != GetType()) return false;
            return Equals((AuthenticationSettings)obj);
        }
    }
}
