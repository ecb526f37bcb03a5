/*
 * Extension methods over IMetadata for name-based access, bulk copying, adapting to and from item
 * providers, and observing changes. The name-based setter registers an unknown name through
 * MetadataKeyRegistry. The name-based getter and deleter use Parse and throw MetadataException
 * when the name has never been registered. Copies go through SetValue, so the destination raises
 * its own change events for each entry.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Sollavo.Core.Collections;
using Sollavo.Core.Values;

namespace Sollavo.Core.Metadata
{
    public static class IMetadataExtensions
    {
        public static IMetadata AsMetadata(this IMetadataItemProvider metadataItemProvider)
        {
            // Wraps the provider's MetadataValues collection directly, so reads and writes through
            // the result act on that collection.
            return new ItemProviderMetadata(metadataItemProvider.MetadataValues);
        }

        public static Variant GetValueOrDefault(this IMetadata md, MetadataKey key, Variant defaultValue)
        {
            // When HasValue is false, GetValue is never called, so defaultValue takes the place of
            // any fallback the metadata's own GetValue would give.
            if (md.HasValue(key))
            {
                return md.GetValue(key);
            }
            return defaultValue;
        }

        public static void SetValue(this IMetadata md, String name, Variant value)
        {
            var md1 = MetadataKeyRegistry.LookupOrAddMetadataKey<Variant>(name);
            md.SetValue(md1, value);
        }

        public static Variant GetValue(this IMetadata md, string name)
        {
            // Parse does not register names. An unknown name reaches the exception below instead
            // of creating a key.
            var md1 = MetadataKeyRegistry.Parse(name);
            if (md1 == null)
            {
                throw new MetadataException(
                    "Attempt to retrieve a dynamic Metadata item '{0}' by name before it exists.".FormatWith(name)
                    );
            }
            return md.GetValue(md1);
        }

        public static Variant GetValueOrDefault(this IMetadata md, string name, Variant defaultValue)
        {
            // An unregistered name cannot have a stored value, so the caller's default is returned
            // without touching the metadata.
            var md1 = MetadataKeyRegistry.Parse(name);
            if (md1 == null)
            {
                
                return defaultValue;
            }
            return GetValueOrDefault(md, md1, defaultValue);
        }

        public static void DeleteValue(this IMetadata md, string name)
        {
            var md1 = MetadataKeyRegistry.Parse(name);
            if (md1 == null)
            {
                throw new MetadataException(
                    "Attempt to retrieve a dynamic Metadata item '{0}' by name before it exists.".FormatWith(name)
                    );
            }
            md.DeleteValue(md1);
        }

        /// <summary>
        /// Entries in the destination whose keys are absent from the source are kept unless
        /// clearDestination is true. A source key already in the destination is overwritten.
        /// </summary>
        public static void CopyTo(this IMetadata source, IMetadata destination, bool clearDestination = false)
        {
            if (clearDestination)
            {
                destination.Clear();
            }
            foreach (var value in source)
            {
                destination.SetValue(value.Id, value.Value);
            }
        }

        /// <summary>
        /// The same as CopyTo above, except converter is applied to each value before it is stored.
        /// The keys pass through unchanged.
        /// </summary>
        public static void CopyTo(this IMetadata source, IMetadata destination, Func<Variant, Variant> converter,
            bool clearDestination = false)
        {
            if (clearDestination)
            {
                destination.Clear();
            }
            foreach (var value in source)
            {
                destination.SetValue(value.Id, converter(value.Value));
            }
        }

        /// <summary>
        /// Never clears the destination; it only adds or overwrites entries with the source's
        /// values.
        /// </summary>
        public static void CopyFrom(this IMetadata destination, IMetadata source)
        {
            foreach (var value in source)
            {
                destination.SetValue(value.Id, value.Value);
            }
        }

        /// <summary>
        /// Reads entries from source.Items, which lets an item provider's contents be copied into
        /// metadata without an IMetadata wrapper.
        /// </summary>
        public static void CopyFrom(this IMetadata destination, IItemProvider<MetadataKey, IMetadataValue> source)
        {
            foreach (var value in source.Items)
            {
                destination.SetValue(value.Id, value.Value);
            }
        }

        public static IItemProvider<MetadataKey, IMetadataValue> AsItemProvider(this IMetadata metadata)
        {
            return new MetadataAsItemProviderAdaptor(metadata);
        }

        public static void CopyFrom(this IMetadata destination, IMetadata source,
            Func<Variant, Variant> converter)
        {
            foreach (var value in source)
            {
                destination.SetValue(value.Id, converter(value.Value));
            }
        }

        /// <summary>
        /// Observable on the MetadataChanged event
        /// </summary>
        public static IObservable<MetadataChangedEventArgs> MetadataChangedObservable(
            this IMetadata that
            )
        {
            // Each subscription attaches its own handler, and disposing the subscription detaches
            // it. Subscribers receive only the event arguments, not the sender.
            return Observable.FromEventPattern<MetadataChangedEventArgs>(
                eh => { that.MetadataChanged += eh; }, eh => { that.MetadataChanged -= eh; }
                )
                .Select(ep => ep.EventArgs);
        }

    }
}
