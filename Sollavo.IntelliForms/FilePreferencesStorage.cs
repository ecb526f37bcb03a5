using System.Collections.Generic;
using System.IO;
using Sollavo.Core.Metadata;
using Sollavo.Core.Preferences;

namespace Sollavo.IntelliForms
{
    /// <summary>
    /// The application's preferences (007's PreferenceRepository, where activation keeps the
    /// installed programs) in one file, in the stream format of StreamBasedPreferencesStorage.
    /// </summary>
    public class FilePreferencesStorage : StreamBasedPreferencesStorage
    {
        private readonly string _fileName;

        public FilePreferencesStorage(string fileName)
        {
            _fileName = fileName;
        }

        public override void Save(IEnumerable<IMetadataValue> metadata)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_fileName));
            using (var stream = File.Create(_fileName))
                SaveExtracted(metadata, stream);
        }

        /// <summary>
        /// False when nothing is stored yet.
        /// </summary>
        public override bool Load(IMetadata metadata)
        {
            if (!File.Exists(_fileName))
                return false;
            using (var stream = File.OpenRead(_fileName))
                LoadExtracted(metadata, stream);
            return true;
        }
    }
}
