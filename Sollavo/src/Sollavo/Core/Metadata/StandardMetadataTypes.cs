/*
 * Declares three well-known keys, each paired with a constant holding its name, and all marked for
 * persistence. Because keys compare by name alone, a key registered elsewhere under the same name
 * is equal to these.
 */
using System;
using Sollavo.Core.Values;

namespace Sollavo.Core.Metadata
{
    public sealed class StandardMetadataTypes
    {
        /// <summary>
        /// Constants let code use the names where a compile-time value is required;
        /// GetSupportedKeys skips them because they are strings.
        /// </summary>
        public const string MimeTypeName = "MimeType";
        public static readonly MetadataKey MimeType = new MetadataKey {Name = MimeTypeName,
            IntrinsicType = typeof(String), PersistValue = true};

        public const string NameName = "Name";
        public static readonly MetadataKey Name = new MetadataKey
        {Name = NameName, IntrinsicType = typeof(string), PersistValue = true};

        public const string VersionName = "Version";
        public static readonly MetadataKey Version = new MetadataKey {Name = VersionName,
            IntrinsicType = typeof(int), PersistValue = true};
    }
}
