/*
 * Keeps named lists of custom user elements in one metadata value: a dictionary from name to lists
 * of byte arrays, stored in serialized form. A read deserializes the whole dictionary and converts
 * one entry through CustomUserElementFactory. A write reads the dictionary, replaces or removes
 * one entry, then serializes it back, or deletes the metadata value once no entry is left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Presentation.Layout.Paginator;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Core.Serialization;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements
{
    public static class IMetadataExtensions
    {
        public static bool HasCustomUserData(this IMetadata metadata)
        {
            return metadata != null &&
                metadata.HasValue(StandardRuntimeMetadata.CustomUserData);
        }

        private static IDictionary<string, IEnumerable<byte[]>> GetCustomerUserDataDictionary(this IMetadata metadata)
        {
            if (!HasCustomUserData(metadata)) return null;
            Variant value = metadata.GetValue(StandardRuntimeMetadata.CustomUserData);
            if (value == null || value.IsUnset) return null;
            // The as cast gives null when the stored object is not this dictionary type, so the
            // callers see no data.
            return BinaryFormatterExtensions.Deserialize(value.AsByteArray) as IDictionary<string, IEnumerable<byte[]>>;
        }

        public static IEnumerable<ICustomUserElement> GetCustomUserData(this IMetadata metadata, string name)
        {
            if (!HasCustomUserData(metadata)) return null;
            IDictionary<string, IEnumerable<byte[]>> dictionary = GetCustomerUserDataDictionary(metadata);
            if (dictionary == null) return null;
            IEnumerable<byte[]> data;
            // An unknown name leaves data null, and that null is handed to CreateFrom unchanged.
            dictionary.TryGetValue(name, out data);
            return CustomUserElementFactory.CreateFrom(data);
        }

        public static void SetCustomUserData(this IMetadata metadata, string name, IEnumerable<ICustomUserElement> data)
        {
            // An empty name or null data changes nothing; an empty sequence removes the name
            // instead.
            if (string.IsNullOrEmpty(name) || data == null) return;
            // This enumerates data once here, and CreateTo enumerates it again below.
            int count = data.Count();
            IDictionary<string, IEnumerable<byte[]>> dictionary = GetCustomerUserDataDictionary(metadata) ??
                new Dictionary<string, IEnumerable<byte[]>>();
            if (count == 0) dictionary.Remove(name);
            else dictionary[name] = CustomUserElementFactory.CreateTo(data);
            // Removing the last entry deletes the value rather than storing an empty dictionary.
            // For example, with only "A" stored, setting "A" to an empty list leaves zero entries,
            // so HasCustomUserData becomes false.
            if (dictionary.Count == 0)
            {
                metadata.DeleteValue(StandardRuntimeMetadata.CustomUserData);
                return;
            }
            metadata.SetValue(StandardRuntimeMetadata.CustomUserData, (Variant)BinaryFormatterExtensions.Serialize(dictionary));
        }

        public static IEnumerable<T> GetCustomUserDataAs<T>(this IMetadata metadata, string name) where T : ISheetItem
        {
            if (metadata == null || string.IsNullOrEmpty(name)) return null;
            IEnumerable<ICustomUserElement> data = metadata.GetCustomUserData(name);
            return data == null ? null : CustomUserElementFactory.ConvertTo<T>(data);
        }
    }
}
