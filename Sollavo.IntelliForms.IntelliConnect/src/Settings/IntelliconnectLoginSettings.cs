/*
 * Holds the Tax Research user name, password and IP-authentication flag as a bindable model. Each
 * setter raises a change notification only when its value changes, and Clone copies all three
 * values into a new instance. Equality compares the same three values rather than references.
 */
using System;
using Sollavo.IntelliForms.BaseModels;

namespace Sollavo.IntelliForms.IntelliConnect.Settings
{
    public class IntelliconnectLoginSettings : BaseModel, ICloneable
    {
        private string _userName;
        private string _password;
        private bool _ipAuthentication;

        public string UserName
        {
            get => _userName;

            set
            {
                // Comparing first keeps an assignment of the same value from raising
                // PropertyChanged.
                if (_userName == value) return;
                _userName = value; OnPropertyChanged("UserName");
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
        public bool IpAuthentication
        {
            get => _ipAuthentication;

            set
            {
                if (_ipAuthentication == value) return;
                _ipAuthentication = value; OnPropertyChanged("IpAuthentication");
            }
        }

        /// <summary>
        /// The defaults are empty strings rather than null, because Equals calls Equals on this
        /// instance's own strings.
        /// </summary>
        public IntelliconnectLoginSettings()
        {
            UserName = String.Empty;
            Password = String.Empty;
            IpAuthentication = false;
        }

        public IntelliconnectLoginSettings(string userName, string password, bool ipAuthentication)
        {
            this.UserName = userName;
            this.Password = password;
            this.IpAuthentication = ipAuthentication;
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        public IntelliconnectLoginSettings Clone()
        {
            return new IntelliconnectLoginSettings(this.UserName, this.Password, this.IpAuthentication);
        }

        protected bool Equals(IntelliconnectLoginSettings settings)
        {
            // Strings are compared ordinally, so two distinct objects with the same user, password
            // and flag are equal.
            return _userName.Equals(settings._userName) && _password.Equals(settings._password) && _ipAuthentication.Equals(settings._ipAuthentication);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The runtime types must match exactly, so an instance of a subclass never equals an
            // instance of this class.
            if (obj.GetType() != GetType()) return false;
            return Equals((IntelliconnectLoginSettings)obj);
        }
    }
}
