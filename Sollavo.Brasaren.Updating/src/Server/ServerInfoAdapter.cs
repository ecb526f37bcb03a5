using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sollavo.Brasaren.Updating.Server.Storage.Csv;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;
using Sollavo.Runtime.Download;

namespace Sollavo.Brasaren.Updating.Server
{
    /// <summary>
    /// Answers the downloader's server questions from the server information records (the CSV
    /// server list): each record names a year, a server and the server's type.
    /// </summary>
    public class ServerInfoAdapter : IServerInfo
    {
        private readonly List<IStoredItemDescriptor> _descriptors;

        /// <summary>
        /// The records are read whole here: callers (the Updater) close the repository's reader
        /// as soon as the adapter is built.
        /// </summary>
        public ServerInfoAdapter(IStoredItemRepository<BasicStoredItem> repository)
        {
            _descriptors = repository.Descriptors.ToList();
        }

        /// <summary>
        /// The servers listed for the year, in the order of the list.
        /// </summary>
        public IEnumerable<string> Servers(string year)
        {
            return _descriptors
                .Where(d => d.Metadata.GetValue(ServerInfoMetadata.Year).AsString == year)
                .Select(d => d.Metadata.GetValue(ServerInfoMetadata.Server).AsString)
                .ToList();
        }

        /// <summary>
        /// The first server listed for the year and type, the type compared ignoring case; null when
        /// none is listed.
        /// </summary>
        public string Server(string year, string type)
        {
            return _descriptors
                .Where(d => d.Metadata.GetValue(ServerInfoMetadata.Year).AsString == year &&
                            string.Equals(d.Metadata.GetValue(ServerInfoMetadata.ServerType).AsString, type, StringComparison.OrdinalIgnoreCase))
                .Select(d => d.Metadata.GetValue(ServerInfoMetadata.Server).AsString)
                .FirstOrDefault();
        }

        /// <summary>
        /// The adapter over the server list in the CSV file at the path, read whole while others
        /// may have it open.
        /// </summary>
        public static ServerInfoAdapter FromFile(string path)
        {
            using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return new ServerInfoAdapter(new CsvServerInfoRepository(new StringReader(reader.ReadToEnd())));
            }
        }
    }
}
