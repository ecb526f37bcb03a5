/*
 * Keeps one process-wide, case-insensitive map from metadata key names to MetadataKey objects. On
 * first use it scans every loaded assembly for MetadataProviderClassAttribute, reads the public
 * static MetadataKey fields of each provider type it names and registers them. It then repeats
 * this for each assembly loaded later. The LookupOrAdd methods return the registered key or, for
 * an unknown name, create and store a dynamic one.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Sollavo.Core.Metadata
{
    public static class MetadataKeyRegistry
    {
        #region Constructors
        
        static MetadataKeyRegistry()
        {
            // OrdinalIgnoreCase makes "Title" and "TITLE" resolve to the same key.
            MetadataKeyByName = new ConcurrentDictionary<string, MetadataKey>(StringComparer.OrdinalIgnoreCase);

            RegisterKeys(AppDomain.CurrentDomain.
                GetAssemblies().
                    SelectMany(asm => GetMetadataKeyProviders(asm), (asm, type) => GetMetadataKeysFromType(type)).
                        SelectMany(d => d));

            // Subscribing after the first scan covers assemblies loaded from now on; those already
            // loaded were handled above.
            AppDomain.CurrentDomain.
                AssemblyLoad += CurrentDomainAssemblyLoad;
        }

        #endregion
        #region Fields

        private static readonly ConcurrentDictionary<string, MetadataKey> MetadataKeyByName;

        #endregion
        #region Methods

        public static IEnumerable<MetadataKey> RegisterKeys(IEnumerable<MetadataKey> keys)
        {
            // Materializing once stops the input sequence from being enumerated twice. The
            // returned array holds the keys as they were passed in, not the instances already
            // stored under those names.
            var metadataKeys = keys as MetadataKey[] ?? keys.ToArray();
            
            metadataKeys.
                ForEach(k => RegisterKey(k));

            return metadataKeys;
        }

        public static MetadataKey RegisterKey(MetadataKey key)
        {
            // The first key registered under a name wins; a later key with the same name is
            // ignored and the stored one is returned.
            return MetadataKeyByName.GetOrAdd(key.Name, key);
        }

        public static MetadataKey Parse(string keyName)
        {
            MetadataKey tagKey;
            MetadataKeyByName.TryGetValue(keyName, out tagKey);

            // Returns null when the name is unknown.
            return tagKey;
        }

        public static MetadataKey LookupOrAddMetadataKey<T>(string keyName)
        {
            Func<string, MetadataKey> func = GenerateDynamicKey<T>;

            return MetadataKeyByName.GetOrAdd(keyName, func);
        }

        public static MetadataKey LookupOrAddMetadataKey(string keyName, Type type)
        {
            Func<string, MetadataKey> func = s =>
            {
                if (type == typeof(string))
                    return GenerateDynamicKey<string>(s);
                if (type == typeof(int))
                    return GenerateDynamicKey<int>(s);
                if (type == typeof(bool))
                    return GenerateDynamicKey<bool>(s);

                // Any type other than int or bool, string included, produces a string-typed key.
                return GenerateDynamicKey<string>(s);
            };

            // The factory runs only when the name is missing, so an existing key keeps its own
            // type whatever type is passed here.
            return MetadataKeyByName.GetOrAdd(keyName, func);
        }

        private static void CurrentDomainAssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            RegisterKeys(
                GetMetadataKeyProviders(args.LoadedAssembly).
                    Select(GetMetadataKeysFromType).
                        SelectMany(d => d));
        }

        public static MetadataKey GenerateDynamicKey<T>(string name)
        {
            return new MetadataKey { Name = name, IntrinsicType = typeof(T), DynamiclyCreated = true };
        }

        private static IEnumerable<Type> GetMetadataKeyProviders(ICustomAttributeProvider provider)
        {
            return provider.GetCustomAttributes(typeof(MetadataProviderClassAttribute), true).
                Cast<MetadataProviderClassAttribute>().
                    Select(attr => attr.ProviderType).
                        ToList();
        }

        public static IEnumerable<MetadataKey> GetMetadataKeysFromType(Type type)
        {
            var keys = new List<MetadataKey>();

            var fieldInfos = type.GetFields();

            if (fieldInfos.Length == 0)
                return keys;

            var mtdType = typeof(MetadataKey);

            // Only static fields whose declared type is exactly MetadataKey count, and GetFields
            // returns public fields only.
            keys.AddRange(fieldInfos.Where(fi => fi.IsStatic && fi.FieldType == mtdType).
                Select(fi => (MetadataKey)fi.GetValue(null)));

            return keys;
        }
        #endregion
    }
}
