/*
 * Observable auto-save settings: an enabled flag (default false) and a delay in minutes (default
 * 5). Each setter raises a change notification only when the value really changes. Equality
 * compares both fields, and Clone copies both.
 */
using Sollavo.IntelliForms.BaseModels;
using System;

namespace Sollavo.IntelliForms.Infrastructure.Settings
{
    public class FormsAutoSaveSettings : BaseModel, ICloneable
    {
        private bool _isEnabled;
        private int _delayInMinutes;

        /// <summary>
        /// Callers must pass a non-null other; the public Equals checks this before calling.
        /// </summary>
        protected bool Equals(FormsAutoSaveSettings other)
        {
            return _isEnabled.Equals(other._isEnabled) && _delayInMinutes == other._delayInMinutes;
        }

        public FormsAutoSaveSettings Clone()
        {
            return new FormsAutoSaveSettings(IsEnabled, DelayInMinutes);
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // Requires an exact runtime type match, so a subclass instance never equals a base
            // instance even when the fields match.
            if (obj.GetType() != GetType())
                return false;
            return Equals((FormsAutoSaveSettings) obj);
        }

        public FormsAutoSaveSettings()
        {
            _isEnabled = false;
            _delayInMinutes = 5;
        }

        public FormsAutoSaveSettings(bool isEnabled, int delayInMinutes)
        {
            _isEnabled = isEnabled;
            // No range check: a zero or negative delay is stored as given.
            _delayInMinutes = delayInMinutes;
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                // Setting the same value returns early, so no PropertyChanged event is raised.
                if (_isEnabled == value) return;
                
                _isEnabled = value;
                OnPropertyChanged();
            }
        }

        public int DelayInMinutes
        {
            get => _delayInMinutes;
            set
            {
                if (_delayInMinutes == value) return;

                _delayInMinutes = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The explicit interface member returns the typed clone as object.
        /// </summary>
        object ICloneable.Clone() => Clone();
    }
}
