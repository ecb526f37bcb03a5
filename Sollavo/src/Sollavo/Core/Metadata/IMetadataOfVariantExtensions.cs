/*
 * Typed SetValue overloads keyed by name. Each looks up or registers a Variant-typed key by that
 * name, then wraps the CLR value with Variant.Create before storing it. Callers can pass plain
 * values without building keys or variants themselves.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Values;

namespace Sollavo.Core.Metadata
{
    public static class IMetadataOfVariantExtensions
    {
        /// <summary>
        /// Registers the name on first use, so setting a value by name never fails for an unknown
        /// name. Every overload here shares the same Variant-typed key.
        /// </summary>
        private static MetadataKey GetDescriptor(string name)
        {
            return MetadataKeyRegistry.LookupOrAddMetadataKey<Variant>(name);
        }

        public static void SetValue(this IMetadata md, string name, Variant value)
        {
            md.SetValue(GetDescriptor(name), value);
        }

        public static void SetValue(this IMetadata md, string name, double value)
        {
            md.SetValue(GetDescriptor(name), Variant.Create(value));
        }

        public static void SetValue(this IMetadata md, string name, int value)
        {
            md.SetValue(GetDescriptor(name), Variant.Create(value));
        }

        public static void SetValue(this IMetadata md, string name, string value)
        {
            md.SetValue(GetDescriptor(name), Variant.Create(value));
        }

        public static void SetValue(this IMetadata md, string name, bool value)
        {
            md.SetValue(GetDescriptor(name), Variant.Create(value));
        }

        public static void SetValue(this IMetadata md, string name, Guid value)
        {
            md.SetValue(GetDescriptor(name), Variant.Create(value));
        }

        public static void SetValue(this IMetadata md, string name, DateTime value)
        {
            md.SetValue(GetDescriptor(name), Variant.Create(value));
        }

        public static void SetValue(this IMetadata md, string name, DateTime? value)
        {
            // A null DateTime? still creates or overwrites the entry, storing Variant.Unset. The
            // key is kept rather than removed, so HasValue stays true afterwards.
            var v = value.HasValue ? Variant.Create(value.Value) : Variant.Unset;
            md.SetValue(GetDescriptor(name), v);
        }

        public static void SetValue(this IMetadata md, string name, decimal value)
        {
            md.SetValue(GetDescriptor(name), Variant.Create(value));
        }

        /// <summary>
        /// The array is handed to Variant.Create as given; a later change to the caller's array may
        /// show in the stored value, depending on whether Variant.Create copies it.
        /// </summary>
        public static void SetValue(this IMetadata md, string name, byte[] value)
        {
            md.SetValue(GetDescriptor(name), Variant.Create(value));
        }

        public static void SetValue(this IMetadata md, string name, IEnumerable<Variant> value)
        {
            md.SetValue(GetDescriptor(name), Variant.Create(value));
        }
    }
}
