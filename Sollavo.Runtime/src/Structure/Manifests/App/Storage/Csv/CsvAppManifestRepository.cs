/*
 * Exposes the rows of a CSV app manifest as read-only stored item descriptors. The first access to
 * Descriptors parses the supplied TextReader and keeps only the rows that have a ServerPath,
 * giving each one a Guid id derived from that path. The resulting list is cached and reused by
 * every later lookup. Item access and descriptor updates throw NotSupportedException. The added
 * and deleted streams emit nothing; they only complete on Dispose. The GetRecord extension returns
 * the first descriptor whose Year and Type equal the given strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Subjects;
using Sollavo.Core.Collections;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.StoredFormset.LegacyBrasaren;

namespace Sollavo.Runtime.Structure.Manifests.App.Storage.Csv
{
    using Sollavo.Core.Metadata;
    using Sollavo.Core.Serialization;

    public class CsvAppManifestRepository : IStoredItemRepository<BasicStoredItem>
    {
        /// <summary>
        /// Private and never fed values; they exist to satisfy the repository interface and are
        /// completed in Dispose.
        /// </summary>
        private readonly Subject<Variant> _itemsAdded = new Subject<Variant>();
        private readonly Subject<Variant> _itemsDeleted = new Subject<Variant>();
        private readonly TextReader _textReader;
        private List<IStoredItemDescriptor> _descriptors;

        /// <summary>
        /// The StreamReader owns the MemoryStream, so disposing the repository closes both.
        /// </summary>
        public static CsvAppManifestRepository FromBytes(byte[] manifestBytes)
        {
            return new CsvAppManifestRepository(new StreamReader(new MemoryStream(manifestBytes)));
        }

        public CsvAppManifestRepository(TextReader textReader)
		{
			_textReader = textReader;
		}

        public IQueryable<IStoredItemDescriptor> Descriptors
        {
            get
            {
                // Parsing runs only while the list is null, so the reader is read at most once per
                // instance.
                if (_descriptors == null)
                {
                    var metadata = CsvMetadataReader.ReadMetadata(_textReader, "AppManifest.");
                    _descriptors = new List<IStoredItemDescriptor>();
                    foreach (var item in metadata)
                    {
                        var serverPath = item.GetValue(AppManifestMetadata.ServerPath);
                        // Rows without a ServerPath are dropped. They cannot be found by id or by
                        // GetRecord.
                        if (serverPath != null)
                        {
                            var id = LegacyGuidHelper.ToGuid(serverPath.AsString);

                            _descriptors.Add(new StoredItemDescriptor(id, item));
                        }
                    }
                }

                return _descriptors.AsQueryable();
            }
        }

        public IItemProvider<Variant, IStoredItem<BasicStoredItem>> Items
        {
            get { throw new NotSupportedException(); }
        }

        public void UpdateDescriptor(IStoredItemDescriptor descriptor)
        {
            throw new NotSupportedException();
        }

        public IStoredItemDescriptor GetDescriptorById(Variant id)
        {
            // Performs a linear scan over the cached descriptors and returns null when no id
            // matches.
            return Descriptors.FirstOrDefault(d => d.Id.Equals(id));
        }

        public void Dispose()
        {
            _textReader.Dispose();
            _itemsAdded.OnCompleted();
            _itemsDeleted.OnCompleted();
        }

        public IObservable<Variant> ItemsAdded => _itemsAdded;

        public IObservable<Variant> ItemsDeleted => _itemsDeleted;
    }

    public static class CsvAppManifestRepositoryExtensions
    {
        public static IStoredItemDescriptor GetRecord(this CsvAppManifestRepository repository, string recordType, string year)
        {
            // Returns the first match in manifest order, or null when no row matches.
            return repository.Descriptors.FirstOrDefault(d => MatchMetadata(d, recordType, year));
        }

        private static bool MatchMetadata(IStoredItemDescriptor f, string type, string year)
        {
            var metadata = f.Metadata;
            // Both keys must be present for a match; a row missing either key never matches,
            // whatever year and type are passed.
            var result = metadata.HasValue(AppManifestMetadata.Year) &&
                         metadata[AppManifestMetadata.Year].AsString == year &&
                         metadata.HasValue(AppManifestMetadata.Type) &&
                         metadata[AppManifestMetadata.Type].AsString == type;
            return result;
        }
    }
}
