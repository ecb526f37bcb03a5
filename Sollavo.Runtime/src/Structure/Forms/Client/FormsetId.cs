/*
 * Wraps a Guid as a formset identity with value equality, ordering, parsing and implicit
 * conversions to and from Guid. Equality, hashing and comparison all use only the Guid, so two
 * instances built from the same Guid are interchangeable as keys. Null and the parameterless
 * constructor both hold Guid.Empty, while New draws a fresh random Guid.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Sollavo.Core;
using Sollavo.Core.Serialization;
using Sollavo.Runtime.Structure.Forms.StoredFormset;
using Sollavo.Runtime.Structure.Forms.StoredFormset.Storage;

namespace Sollavo.Runtime.Structure.Forms.Client
{
    [DataContract]
    public class FormsetId : IEquatable<FormsetId>, IComparable<FormsetId>
    {
        public FormsetId()
        {
            Id = Guid.Empty;
        }

        public FormsetId(Guid id)
        {
            Id = id;
        }

        [DataMember(Order = 1)]
        public Guid Id { get; set; }

        /// <summary>
        /// A null argument gives false, and so does any object that is not a FormsetId.
        /// </summary>
        public override bool Equals(object? obj)
        {
            if (obj == null)
                return base.Equals(obj);

            if (!(obj is FormsetId))
                return false;

            return Equals((FormsetId)obj);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override string ToString()
        {
            // Format "B" writes the Guid in braces with hyphens.
            return Id.ToString("B");
        }

        public string ToString(IFormsetIdFormatter formatter)
        {
            return formatter.Format(this);
        }

        public static FormsetId Parse(string s, IFormsetIdParser parser)
        {
            return parser.Parse(s);
        }

        public static FormsetId Parse(string s)
        {
            // Falls back to the storage parser when no parser is given.
            return Parse(s, new StorageFormsetIdParser());
        }

        public static implicit operator FormsetId(Guid id)
        {
            return new FormsetId { Id = id };
        }

        public static implicit operator Guid(FormsetId ri)
        {
            return ri.Id;
        }

        public static bool operator ==(FormsetId? id1, FormsetId? id2)
        {
            // The reference check makes two nulls equal; a single null is unequal to any instance.
            if (ReferenceEquals(id1, id2))
                return true;

            if ((object?)id1 == null || (object?)id2 == null)
                return false;

            return id1.Id == id2.Id;
        }

        public static bool operator !=(FormsetId id1, FormsetId id2)
        {
            return !(id1 == id2);
        }

        public static readonly FormsetId Null = new FormsetId(Guid.Empty);

        public static FormsetId New()
        {
            return new FormsetId(Guid.NewGuid());
        }

        public bool Equals(FormsetId? other)
        {
            if (other == null)
                return false;

            return Id == other.Id;
        }

        public int CompareTo(FormsetId? other)
        {
            // Orders instances by their Guids, as Comparer<Guid>.Default compares them.
            return Comparer<Guid>.Default.Compare(Id, other!.Id);
        }
    }
}
