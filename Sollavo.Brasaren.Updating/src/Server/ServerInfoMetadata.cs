/*
 * Defines the three string-valued metadata keys that server-info records carry: year, server and
 * server type. Each key is marked to persist its value.
 */
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;

namespace Sollavo.Brasaren.Updating.Server
{
    public sealed class ServerInfoMetadata
    {
        /// <summary>
        /// Each name starts with "ServerInfo.", the same prefix CsvServerInfoRepository passes when
        /// it reads metadata from CSV.
        /// </summary>
        public const string YearName = "ServerInfo.Year";
        public static readonly MetadataKey Year = new MetadataKey { Name = YearName, IntrinsicType = typeof(string), PersistValue = true };
        public const string ServerName = "ServerInfo.Server";
        public static readonly MetadataKey Server = new MetadataKey { Name = ServerName, IntrinsicType = typeof(string), PersistValue = true };
        public const string ServerTypeName = "ServerInfo.ServerType";
        public static readonly MetadataKey ServerType = new MetadataKey { Name = ServerTypeName, IntrinsicType = typeof(string), PersistValue = true };
    }
}
