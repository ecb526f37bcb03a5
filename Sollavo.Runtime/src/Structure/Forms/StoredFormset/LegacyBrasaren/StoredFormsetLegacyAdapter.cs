/*
 * Exposes formsets from a folder-based legacy store through the stored-formset interfaces. The
 * repository builds descriptors by running a LegacyFormsetMetadataReader over the db context each
 * time FormsetDescriptors or StoredFormsets is read, copying its rollover and master-name settings
 * into the reader. StoredFormsets wraps those descriptors in an item provider keyed by formset id
 * and hands it to StoredFormsetItemProviderLegacyAdapter. A single formset loads by reading the
 * delta folder named after its id's legacy GUID under the context root, then copying the
 * descriptor's metadata onto the data. Saving and descriptor updates throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.Data.LegacyBrasarenSerialization;
using Sollavo.Runtime.Structure.Forms.StoredFormset.Storage;
using System.IO;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.LegacyBrasaren
{
    // Stored formset and repository which can read from legacy BRASAREN
    public class StoredFormsetLegacyAdapter : IStoredFormset
    {
        readonly Func<string, IFormsetData> _factory;
        readonly IFormsetDescriptor _descriptor;
        readonly LegacyDbContext _dbContext;
        readonly IMetdataKeysToLegacyColumnNames _tableDescription;

        /// <summary>
        /// Keeps the descriptor object itself rather than a copy, so later reads of Id and Metadata
        /// see any change made to it.
        /// </summary>
        public StoredFormsetLegacyAdapter(IFormsetDescriptor descriptor, LegacyDbContext dbContext, IMetdataKeysToLegacyColumnNames tableDescription,  Func<string, IFormsetData> factory)
        {
            _descriptor = descriptor;
            if (descriptor.Type.StartsWith("1099"))
            {
                // the 1099 master has something appended to it, so fix it here.
                descriptor.Type = "1099";
            }
            _dbContext = dbContext;
            _tableDescription = tableDescription;
            _factory = factory;
        }

        public FormsetId Id => _descriptor.Id;

        public IFormsetDescriptor GetDescriptor()
        {
            return _descriptor;
        }

        public IFormsetData Load(string password = null)
        {
           var reader= new LegacyBrasarenDeltaReader();
           // The folder path is the context root combined with LegacyGuidHelper.ToLegacyGuid(Id),
           // so the formset's files must sit in a subfolder named that way.
           var data =  reader.ReadFormsetFromFolder(
                            new DirectoryInfo(Path.Combine(_dbContext.Root.FullName, LegacyGuidHelper.ToLegacyGuid(Id))));
           // Descriptor metadata is copied after the read, so callers see it through
           // data.AsMetadata() alongside what the folder held.
           _descriptor.Metadata.CopyTo(data.AsMetadata(), false);
           return data;
        }

        public IFormsetData Load(string salt, string hash)
        {
            return Load();
        }

        public void Save(IFormsetData data)
        {
            throw new NotSupportedException();
        }

        public IAttachmentProvider Attachments => throw new NotSupportedException();
    }

    public class StoredStoredFormsetRepositoryLegacy : IStoredFormsetRepository
    {
        readonly LegacyDbContext _dbContext;
        readonly IMetdataKeysToLegacyColumnNames _tableDescription;
        readonly Func<string, IFormsetData> _factory;

        /// <summary>
        /// Both settings are copied into every metadata reader the properties below create, so they
        /// must be set before FormsetDescriptors or StoredFormsets is read.
        /// </summary>
        public bool ConfigureForRollover = false;
        public MetadataKey MasterNameKey;

        public StoredStoredFormsetRepositoryLegacy(LegacyDbContext dbContext, IMetdataKeysToLegacyColumnNames tableDescription, Func<string, IFormsetData> factory)
        {
            _dbContext = dbContext;
            _tableDescription = tableDescription;
            _factory = factory;
            Connected = new System.Reactive.Subjects.Subject<bool>();
        }

        public IQueryable<IFormsetDescriptor> FormsetDescriptors
        {
            get
            {
                // Each read runs a new reader over the store, so results reflect the store at that
                // moment and repeated reads repeat the full scan.
                var reader = new LegacyFormsetMetadataReader(_dbContext, _tableDescription)
                {
                    ConfigureForRollover = ConfigureForRollover,
                    MasterNameKey = MasterNameKey
                };
                var desciptors = reader.ReadAll();
                return desciptors.AsQueryable();
            }
        }

        public IItemProvider<FormsetId, IStoredFormset> StoredFormsets
        {
            get
            {
                // Each read also builds a new adapter over a fresh descriptor snapshot.
                var reader = new LegacyFormsetMetadataReader(_dbContext, _tableDescription)
                {
                    ConfigureForRollover = ConfigureForRollover,
                    MasterNameKey = MasterNameKey
                };
                var descriptors = reader.ReadAll();
                // The provider's factory finds the descriptor for a key with First, which throws
                // InvalidOperationException when no descriptor has that id.
                var formsetIds = ItemProvider.Create<FormsetId, IFormsetDescriptor>(k => descriptors.First(d => d.Id == k));
                // Fills the provider up front with an item for each descriptor that was read.
                foreach (var d in descriptors)
                {
                    bool created;
                    formsetIds.GetOrCreateItem(d.Id, out created);
                }

                return new StoredFormsetItemProviderLegacyAdapter(_dbContext, _tableDescription, _factory, formsetIds,
                    ArrayCreator.Default);
            }
        }

        public System.IObservable<bool> Connected { get; private set; }

        public void UpdateFormsetDescriptor(IFormsetDescriptor descriptor)
        {
            throw new NotSupportedException();
        }

        public IFormsetDescriptor GetDescriptorById(FormsetId id)
        {
            // Each call re-reads all descriptors through FormsetDescriptors and returns null when
            // none has the id.
            return FormsetDescriptors.FirstOrDefault(d => d.Id.Equals(id));
        }

        public IEnumerable<IFormsetDescriptor> GetDescriptorsById(IEnumerable<FormsetId> ids)
        {
            // Lists are used as they are; any other sequence is copied once so the ids are
            // enumerated a single time.
            var idList = ids as List<FormsetId> ?? ids.ToList();
            // The result is lazy: each lookup, with its full descriptor read, runs only when the
            // returned sequence is enumerated, and unknown ids give null entries.
            return idList.Select(id => GetDescriptorById(id));
        }

        public void Save(IPersistableFormsetData peristableData)
        {
            throw new NotSupportedException();
        }

        public void Dispose()
        {
        }

        public System.IObservable<FormsetId> ItemsAdded { get { return _itemAdded; } }

        public System.IObservable<FormsetId> ItemsDeleted { get { return _itemRemoved; } }

        public System.IObservable<FormsetId> ItemsModified {
            get
            {
                throw new System.NotImplementedException();
            }
        }

        private readonly System.Reactive.Subjects.Subject<FormsetId> _itemAdded = new System.Reactive.Subjects.Subject<FormsetId>();
        private readonly System.Reactive.Subjects.Subject<FormsetId> _itemRemoved = new System.Reactive.Subjects.Subject<FormsetId>();

        public void OnNextItemAdded(string id)
        {
            throw new NotSupportedException();
        }

        public void OnNextItemRemoved(string id)
        {
            throw new NotSupportedException();
        }
    }
}
