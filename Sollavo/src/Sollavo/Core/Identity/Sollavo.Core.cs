/*
 * Wraps a string value in a type that compares case-insensitively, converts implicitly to and from
 * string, and reports whether the value is six digits. A separate extension raises property-change
 * notifications only when a handler is attached.
 */
using System.Linq;

namespace Sollavo.Core.Identity
{
    [System.Serializable]
    [SollavoImmutable]
    public sealed class Efin
    {
        public Efin() { }
        /// <summary>
        /// Null and empty input both give an empty value, so Value is never null.
        /// </summary>
        public Efin(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                _value = string.Empty;
            }
            else
            {
                _value = value;
            }
        }

        private readonly string _value = string.Empty;
        public string Value => _value;
        /// <summary>
        /// True only for exactly six digit characters: "004217" passes, while "00421" and "00421A"
        /// fail.
        /// </summary>
        public bool IsValid => _value.Length == 6 && _value.All(char.IsDigit);

        public static implicit operator Efin(string value) => new Efin(value);
        public static implicit operator string(Efin value) => value.Value;
        /// <summary>
        /// Two null references are equal and a single null is unequal; otherwise the values are
        /// compared ignoring case.
        /// </summary>
        public static bool operator ==(Efin x, Efin y)
        {
            if ((object) x == null && (object) y == null)
            {
                return true;
            }
            else if ((object) x == null && (object) y != null)
            {
                return false;
            }
            else if ((object) x != null && (object) y == null)
            {
                return false;
            }
            else
            {
                return string.Compare(x.Value, y.Value, true) == 0;
            }
        }
        public static bool operator !=(Efin x, Efin y) => !(x == y);

        public bool Equals(Efin obj) => this == obj;
        /// <summary>
        /// A plain string is wrapped before comparison, so an Efin equals a string with the same
        /// text in any case.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is Efin efin))
            {
                if (!(obj is string str))
                    return false;
                efin = new Efin(str);
            }

            return string.Compare(_value, efin.Value, true) == 0;
        }

        public override int GetHashCode() => _value.GetHashCode();

        public override string ToString()
        {
            return _value;
        }

        public static Efin Empty = new Efin();
    }
}

namespace Sollavo.Core.Model
{
    public static class ViewModelHelpers
    {
        public static void Notify(this System.ComponentModel.PropertyChangedEventHandler eventHandler, object sender, string propertyName)
        {
            // With no subscribers nothing is raised.
            if (eventHandler == null) return;

            eventHandler(sender, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
