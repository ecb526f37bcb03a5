/*
 * Reads and writes preference metadata as JSON through streams from two factories, calling a
 * factory afresh on every Save or Load. A null stream or a serializer error never leaves this
 * class: Save then writes nothing, Load returns an empty sequence, and errors are logged as
 * warnings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sollavo.Core.Diagnostics;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Storage;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.Preferences
{
    public class JsonStreamBasedPreferencesStorage : IPreferencesStorage
    {
        private static readonly ILog Logger = LogFactory.GetCurrentClassLogger();
        private readonly JsonMetadataSerializer _serializer;
        private readonly Func<Stream> _readStreamFactory;
        private readonly Func<Stream> _writeStreamFactory;

        public JsonStreamBasedPreferencesStorage(Func<Stream> readStreamFactory, Func<Stream> writeStreamFactory)
        {
            _readStreamFactory = readStreamFactory;
            _writeStreamFactory = writeStreamFactory;
            _serializer = new JsonMetadataSerializer();
        }

        /// <summary>
        /// The using disposes the stream on every path, including the early return; for a null
        /// stream the language skips the dispose.
        /// </summary>
        public void Save(IMetadataReadonly metadata)
        {
            using Stream stream = _writeStreamFactory();
            if (stream is null)
                return;
            
            try
            {
                _serializer.Serialize(stream, metadata);
            }
            catch (Exception e)
            {
                Logger.WarnException("Could not serialize metadata", e);
            }
        }

        public IEnumerable<KeyValuePair<MetadataKey, object>> Load()
        {
            using Stream stream = _readStreamFactory();
            if (stream is null)
                return Enumerable.Empty<KeyValuePair<MetadataKey, object>>();

            try
            {
                return _serializer.Deserialize(stream);
            }
            catch (Exception e)
            {
                // An empty result lets the repository keep its current values, because it replaces
                // them only when the stored data is non-empty.
                Logger.WarnException("Could not deserialize metadata", e);
                return Enumerable.Empty<KeyValuePair<MetadataKey, object>>();
            }
        }
    }
}
