/*
 * Base for form descriptors that gives derived types value equality over their descriptive
 * properties. The self-referencing type parameter lets Equals take the concrete descriptor type
 * and reject objects of any other runtime type.
 */
using System;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Runtime.Structure.Forms.Common
{
    public class FormDescriptorBase<TDescriptor> : IEquatable<TDescriptor>
        where TDescriptor : FormDescriptorBase<TDescriptor>
    {
        public FormMasterId MasterId { get; set; }

        public string Mastername { get; set; }

        public string TableName { get; set; }

        //name of the index definition if applicable
        public string Name { get; set; }

        public string Description { get; set; }

        public bool CanDuplicate { get; set; }

        public FormAvailability Availability { get; set; }

        /// <summary>
        /// True while the form is not installed, whether it is unavailable or available to add.
        /// </summary>
        public bool IsCheckWebOrOnWeb => Availability == FormAvailability.Unavailable ||
                                         Availability == FormAvailability.AvailableNow;

        public int Version { get; set; }

        public override bool Equals(object? obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Both operands are typed as object here, so this is a reference comparison.
            if (this == obj)
            {
                return true;
            }

            // Exact type check: an object of a type derived from TDescriptor never compares equal
            // here.
            if (obj.GetType() != typeof(TDescriptor)) return false;

            return Equals((TDescriptor)obj);
        }

        public bool Equals(TDescriptor other)
        {
            if (other is null)
            {
                return false;
            }

            // Potential optimization, for reference comparison
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // MasterId and TableName are not compared, so descriptors that differ only in those
            // are equal; GetHashCode leaves them out too, which keeps the two consistent.
            return Equals(other.Mastername, Mastername) && Equals(other.Name, Name) &&
                   Equals(other.Description, Description) &&
                   other.CanDuplicate.Equals(CanDuplicate) &&
                   Equals(other.Availability, Availability) &&
                   other.Version == Version;
        }

        public override int GetHashCode()
        {
            // Combines the fields by multiplying by 397 and xoring; unchecked lets overflow wrap
            // rather than throw, and null strings contribute 0.
            unchecked
            {
                var result = Mastername != null ? Mastername.GetHashCode() : 0;
                result = (result * 397) ^ (Name != null ? Name.GetHashCode() : 0);
                result = (result * 397) ^ (Description != null ? Description.GetHashCode() : 0);
                result = (result * 397) ^ CanDuplicate.GetHashCode();
                result = (result * 397) ^ Availability.GetHashCode();
                result = (result * 397) ^ Version;
                return result;
            }
        }
    }
}
