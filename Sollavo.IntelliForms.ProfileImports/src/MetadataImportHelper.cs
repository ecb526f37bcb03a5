/*
 * Resolves profile import metadata by reflecting over the public fields of types that hold
 * MetadataKey values and carry ProfileImportInfoAttribute. GetProfileImportInfo finds a key's
 * attribute by searching the types named through MetadataImportClassAttribute on this assembly,
 * and it keeps each result in a static map. GetHeaderAndCellsFields chains GetAllKeys with that
 * lookup to yield header and form field pairs for a type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Sollavo.IntelliForms.ProfileImports.Attributes;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.ProfileImports
{
    public static class MetadataImportHelper
    {
        /// <summary>
        /// Loaded on the first GetProfileImportInfo call and reused afterwards.
        /// </summary>
        private static List<Type> _importTypes;

        /// <summary>
        /// Keeps a result for each key, including null when no field matched, so a repeated key is
        /// answered from the map without another search.
        /// </summary>
        private static IDictionary<MetadataKey, IProfileImportInfo> _importInfoMap =
            new Dictionary<MetadataKey, IProfileImportInfo>();

        /// <summary>
        /// Returns the key held by the first field whose ProfileImportInfoAttribute header equals
        /// this header exactly, or null when no field matches.
        /// </summary>
        public static MetadataKey GetKeyWithHeader(string header, Type type)
        {
            return type.GetFields()
                .Select(fieldInfo => new
                {
                    fieldInfo,
                    profileImportInfoAttribute = fieldInfo.GetCustomAttributes(typeof (ProfileImportInfoAttribute), true)
                        .Cast<ProfileImportInfoAttribute>().FirstOrDefault(f => f.Header.Equals(header))
                })
                .Where(a => a.profileImportInfoAttribute != null)
                .Select(a => (MetadataKey) a.fieldInfo.GetValue(a.profileImportInfoAttribute))
                .FirstOrDefault();
        }

        public static IEnumerable<MetadataKey> GetAllKeys(Type type)
        {
            // Fields whose value is not a MetadataKey, such as other constants, are dropped.
            return type.GetFields().Select(fieldInfo => new { fieldInfo, key = fieldInfo.GetValue(null) })
                .Select(a => new { a, metadataKey = a.key as MetadataKey }).Where(a => a.metadataKey != null)
                .Select(a => a.metadataKey);
        }

        public static IProfileImportInfo GetProfileImportInfo(this MetadataKey key)
        {
            if (key == null)
                return null;

            if (_importTypes == null)
                _importTypes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof (MetadataImportClassAttribute), true)
                    .Cast<MetadataImportClassAttribute>().Select(attr => attr.ProviderType).ToList();

            IProfileImportInfo info;
            if (_importInfoMap.TryGetValue(key, out info))
                return info;

            info = _importTypes
                .SelectMany(type => type.GetFields(), (type, fieldInfo) => new { type, fieldInfo })
                .Select(a => new {a, metadataKey = (MetadataKey)a.fieldInfo.GetValue(key)})
                .Where(a => a.metadataKey.Name.Equals(key.Name))
                .Select(a => a.a.fieldInfo.GetCustomAttributes(typeof(ProfileImportInfoAttribute), true).Cast<ProfileImportInfoAttribute>().FirstOrDefault())
                .FirstOrDefault();
            _importInfoMap.Add(key, info);
            return info;
        }

        public static IEnumerable<Tuple<string, string>> GetHeaderAndCellsFields(Type type)
        {
            return GetAllKeys(type).Select(metadataKey => metadataKey.GetProfileImportInfo())
                .Select(info => new Tuple<string, string>(info.Header, info.FormField));
        }
    }
}
