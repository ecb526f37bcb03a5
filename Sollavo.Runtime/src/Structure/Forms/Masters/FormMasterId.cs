/*
 * Identifies a form master by year, optional period, upper-cased name and optional version, and is
 * serialized as a data contract in that member order. Equality compares all four values exactly,
 * so a null period differs from 0, while IsNullId treats null and 0 alike. Ordering compares year,
 * then period only when both sides have one, then name, then version only when both sides have
 * one. ToString and the one-argument Parse go through FormMasterIdTranslator.Default.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Sollavo.Core;

namespace Sollavo.Runtime.Structure.Forms.Masters
{
    [DataContract]
    public class FormMasterId : IEquatable<FormMasterId>, IComparable<FormMasterId>
    {
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public static readonly FormMasterId Default = Create(0, string.Empty, 0, 0);

        private string _name;

        [DataMember(Order = 1)]
        public int Year { get; set; }

        [DataMember(Order = 2)]
        public int? Period { get; set; }

        [DataMember(Order = 3)]
        public string Name
        {
            // Reads back as empty when no name is set, so Name itself is never null.
            get { return _name ?? string.Empty; }
            // Upper-cases with the invariant culture, so "abc" and "ABC" produce equal ids.
            set { _name = value == null ? null : value.ToUpperInvariant(); }
        }

        [DataMember(Order = 4)]
        public int? Version { get; set; }

        public bool IsNullId
        {
            get
            {
                return (string.IsNullOrEmpty(_name) 
                    && (Version ?? 0) == 0 
                    && (Period ?? 0) == 0 
                    && Year == 0);
            }
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Exact type match, so an instance of a derived type never equals a FormMasterId.
            if (obj.GetType() != typeof(FormMasterId)) return false;
            return Equals((FormMasterId)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = Year.GetHashCode();
                // A null period hashes like 0. That stays consistent, because Equals only ever
                // adds distinctions on top of the hash.
                hashCode = (hashCode*397) ^ (Period.HasValue ? Period.Value : 0);
                hashCode = (hashCode*397) ^ (Name != null ? Name.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (Version.HasValue ? Version.Value : 0);
                return hashCode;
            }
        }

        public override string ToString()
        {
            return ToString(FormMasterIdTranslator.Default);
        }

        public string ToString(IFormMasterIdFormatter formatter)
        {
            return formatter.Format(this);
        }

        public static FormMasterId Create(FormMasterId id)
        {
            return Create(id.Year, id.Name, id.Period, id.Version);
        }

        public static FormMasterId Create(int year, string name, int? period = null, int? version = null)
        {
            return new FormMasterId
                       {
                           Year = year,
                           Name = name,
                           Period = period,
                           Version = version
                       };
        }

        public static FormMasterId CreateDefault()
        {
            return Create(Default);
        }

        public static FormMasterId Parse(string s, IFormMasterIdParser parser)
        {
            return parser.Parse(s);
        }

        public static FormMasterId Parse(string s)
        {
            return Parse(s, FormMasterIdTranslator.Default);
        }
        
        public bool Equals(FormMasterId other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            return other.Year == Year
                && other.Period.Equals(Period)
                && Equals(other.Name, Name)
                && other.Version.Equals(Version);
        }

        /// <summary>
        /// CompareTo can return 0 for ids that Equals treats as different. For example, (2020,
        /// null, "A") against (2020, 3, "A") skips the period check and ties on name.
        /// </summary>
        public int CompareTo(FormMasterId other)
        {
            int comp = Comparer<int>.Default.Compare(Year, other.Year);
            if (comp != 0) return comp;

            if (Period.HasValue && other.Period.HasValue)
            {
                comp = Comparer<int>.Default.Compare(Period.Value, other.Period.Value);
            }
            if (comp != 0) return comp;

            // Comparer<string>.Default compares with the current culture's rules.
            comp = Comparer<string>.Default.Compare(Name, other.Name);
            if (comp != 0) return comp;

            if (Version.HasValue && other.Version.HasValue)
            {
                comp = Comparer<int>.Default.Compare(Version.Value, other.Version.Value);
            }
            // When either version is missing, comp is still the 0 left by the name comparison.
            return comp;
        }
    }
}
