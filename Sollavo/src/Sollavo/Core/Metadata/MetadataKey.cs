/*
 * Identifies a metadata entry by name, plus a declared type and flags for dynamic creation and
 * persistence. Equality and hashing use the name with ordinal, case-insensitive comparison, so
 * "Name" and "name" are the same key. Ordering uses string.CompareTo, which is culture-sensitive.
 * Each key also carries its own metadata dictionary.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace Sollavo.Core.Metadata
{
    [DebuggerDisplay("MetadataKey(Name:{Name}, IntrinsicType:{IntrinsicType}, DynamiclyCreated:{DynamiclyCreated}, PersistValue:{PersistValue})")]
    public sealed class MetadataKey :
        IHasMetadata ,
        IEquatable<MetadataKey>, 
        IComparable<MetadataKey>
    {
        private readonly IMetadata _metadata = new DictionaryMetadata();

        public IMetadata Metadata
        {
            get { return _metadata; }
        }

        public string Name { get; set; }

        public Type IntrinsicType { get; set; }

        public bool DynamiclyCreated { get; set; }

        public bool PersistValue { get; set; }

        public int CompareTo(MetadataKey other)
        {
            if (ReferenceEquals(this, other))
            {
                return 0;
            }
            // Throws NullReferenceException when other or this key's Name is null.
            return Name.CompareTo(other.Name);
        }

        public bool Equals(MetadataKey other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Compares names only; IntrinsicType and the flags play no part, so two keys with
            // different types but the same name are equal.
            return other.Name.Equals(Name, StringComparison.OrdinalIgnoreCase);

        }

        public static IEnumerable<MetadataKey> GetSupportedKeys<T>()
        {
            return GetSupportedKeys(typeof(T));
        }

        public static IEnumerable<MetadataKey> GetSupportedKeys(Type type)
        {
            // Reflects public static fields of type MetadataKey. For StandardMetadataTypes, this
            // yields MimeType, Name and Version; the string constants are skipped by the type
            // filter.
            return from f in type.GetFields(BindingFlags.Public | BindingFlags.Static)
                       where f.FieldType == typeof(MetadataKey)
                       select (MetadataKey)f.GetValue(null);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(obj, null))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj.GetType() != typeof(MetadataKey))
            {
                return false;
            }
            return Equals((MetadataKey)obj);
        }

        public override int GetHashCode()
        {
            // The hash is built with the same case-insensitive comparer as Equals, so equal keys
            // hash alike. A null Name hashes to 0.
            return (Name != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(Name) : 0) * 397;
        }

        public override string ToString()
        {
            // The doubled braces are escapes. The MimeType key gives "MimeType {String}", and a
            // key with no IntrinsicType gives "{undefined}" in place of the type.
            return "{0} {{{1}}}".FormatWith(Name, IntrinsicType == null ? "undefined" : IntrinsicType.Name);
        }

        public static bool operator ==(MetadataKey left, MetadataKey right)
        {
            // The static object.Equals handles nulls on either side before calling the
            // Equals(object) override, so comparing with null never throws.
            return Equals(left, right);
        }

        public static bool operator !=(MetadataKey left, MetadataKey right)
        {
            return !Equals(left, right);
        }
    }
}
