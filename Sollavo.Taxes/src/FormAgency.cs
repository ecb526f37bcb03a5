/*
 * Identifies a tax form's issuing agency by its level and state. Equality and hashing agree: both
 * ignore the state when the level is Misc, so Misc agencies match across states and can be used as
 * dictionary or set keys. The properties can only be set by the constructors.
 */
namespace Sollavo.Taxes
{
    using System;
    using System.Collections.Generic;
    using Sollavo.Runtime.Presentation;

    public class FormAgency : IEquatable<FormAgency>
    {
        /// <summary>
        /// Uses an empty state, so this agency equals another only if that one's state is also
        /// empty, unless the level is Misc.
        /// </summary>
        public FormAgency(FormAgencyLevel agencyLevel)
            : this(agencyLevel, string.Empty)
        {
        }

        public FormAgency(FormAgencyLevel agencyLevel, string state)
        {
            this.AgencyLevel = agencyLevel;
            this.State = state;
        }

        public FormAgencyLevel AgencyLevel { get; private set; }

        public string State { get; private set; }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // An exact type check means an instance of a subclass never equals a FormAgency.
            if (obj.GetType() != typeof(FormAgency))
            {
                return false;
            }

            return this.Equals((FormAgency)obj);
        }

        public bool Equals(FormAgency obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Miscellaneous forms are the same in any state so ignore the state when comparing.
            var stateEquals = this.AgencyLevel == FormAgencyLevel.Misc ||
                              this.AgencyLevel == FormAgencyLevel.Misc ||
                              Equals(obj.State, this.State);

            // The levels must still match, so a Misc agency with state "CA" equals a Misc agency
            // with state "", but not a non-Misc agency with state "CA".
            return Equals(obj.AgencyLevel, this.AgencyLevel) && stateEquals;
        }

        public override int GetHashCode()
        {
            var hashCode = 0;
            hashCode ^= EqualityComparer<FormAgencyLevel>.Default.GetHashCode(this.AgencyLevel);
            // Leaving State out of the hash for Misc keeps equal agencies hashing alike. The
            // default string comparer hashes a null state to 0.
            if (this.AgencyLevel != FormAgencyLevel.Misc)
            {
                hashCode ^= EqualityComparer<string>.Default.GetHashCode(this.State);
            }

            return hashCode;
        }
        
        public override string ToString()
        {
            return "FormAgency {0}: {1}".FormatWith(this.AgencyLevel, this.State);
        }
    }
}
