/*
 * Serves form master descriptors read once from a CSV stream and keyed by master name, guarding
 * the in-memory lookup with a reader/writer lock. The lookup is built lazily on first access by
 * calling the virtual GetMetadata, so a derived class can add entries, and it can later be updated
 * by name or merged with another repository. The dev-mode subclass adds placeholder descriptors,
 * marked by a "QQ" suffix, for form masters found in a master repository but absent from the CSV,
 * when a delegate allows it. It also refreshes those placeholders whenever the master repository
 * reports an update. Item access and change notifications are not supported and throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sollavo.Core.Metadata;
using Sollavo.Core.Serialization;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Structure.Forms.Masters.Storage.Csv {

	/// <summary>
	/// Read-only descriptor source: only Descriptors, GetDescriptorById and Merge do real work,
	/// while the item and observable members throw NotSupportedException.
	/// </summary>
	public class CsvFormMasterMetadataRepository : IFormMasterMetadataRepository, IStoredItemRepository<BasicStoredItem>, IContainerObservableChanges<Variant>, System.IDisposable {

        private readonly System.Func<Stream> _streamProvider;

        public CsvFormMasterMetadataRepository(System.Func<Stream> streamProvider) {
            _streamProvider = streamProvider;
            _lock = new System.Threading.ReaderWriterLockSlim();
            // Built once under ExecutionAndPublication, so concurrent first callers share a single
            // CSV read. Rows without a MasterName are skipped, and Dictionary.Add throws if two
            // rows give the same descriptor Id. Because the virtual GetMetadata runs here rather
            // than in the constructor, a derived override sees its own fields already assigned.
            _lookup = new System.Lazy<System.Collections.Generic.Dictionary<Variant, IStoredItemDescriptor>>(() => {
                System.Collections.Generic.Dictionary<Variant, IStoredItemDescriptor> lookup = new System.Collections.Generic.Dictionary<Variant, IStoredItemDescriptor>();

                foreach (var meta in GetMetadata()) {
                    var qmasterName = meta.GetValue(FormMasterMetadata.MasterName);
                    if (qmasterName != null) {
                        var descriptor = new StoredItemDescriptor(qmasterName, meta);
                        lookup.Add(descriptor.Id, descriptor);
                    }
                }

                return lookup;
            }, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
        }

		/// <summary>
		/// Opens a new stream from the provider on each call and disposes both stream and reader
		/// before returning.
		/// </summary>
		protected virtual IEnumerable<IMetadata> GetMetadata() {
            using (var stream = _streamProvider()) {
                using (var reader = new StreamReader(stream)) {
                    return CsvMetadataReader.ReadMetadata(reader, "FormMaster.");
                }
            }
        }

        private readonly System.Lazy<System.Collections.Generic.Dictionary<Variant, IStoredItemDescriptor>> _lookup;

        private readonly System.Threading.ReaderWriterLockSlim _lock;

		/// <summary>
		/// Returns a copied list of the descriptors, so callers can enumerate after the read lock
		/// is released; the descriptor objects themselves are still shared.
		/// </summary>
		public System.Linq.IQueryable<IStoredItemDescriptor> Descriptors {
            get {
                using (TakeReadLock()) {
                    var lookup = _lookup.Value;
                    return lookup.Values.ToList().AsQueryable();
                }
            }
        }

		public Sollavo.Core.Collections.IItemProvider<Variant, IStoredItem<BasicStoredItem>> Items {
			get {
				throw new System.NotSupportedException();
			}
		}

		public void UpdateDescriptor(IStoredItemDescriptor descriptor) {
			throw new System.NotSupportedException();
        }

        /// <summary>
        /// Adds or replaces the entry under the write lock; indexer assignment overwrites instead
        /// of throwing on an existing name.
        /// </summary>
        protected void UpdateDescriptor(string masterName, IMetadata metadata) {
            using (TakeWriteLock()) {
                _lookup.Value[masterName] = new StoredItemDescriptor(masterName, metadata);
            }
        }

		/// <summary>
		/// Returns null when the id is not in the lookup.
		/// </summary>
		public IStoredItemDescriptor GetDescriptorById(Variant id) {
			using (TakeReadLock()) {
                IStoredItemDescriptor descriptor;
                if (_lookup.Value.TryGetValue(id, out descriptor))
                    return descriptor;
            }
            return null;
		}

		/// <summary>
		/// The returned disposable exits the lock, so callers hold it with using. Neither helper is
		/// taken while the other is held in this class; ReaderWriterLockSlim by default throws on
		/// such recursion.
		/// </summary>
		private System.IDisposable TakeReadLock() {
            _lock.EnterReadLock();
            return System.Reactive.Disposables.Disposable.Create(() => _lock.ExitReadLock());
        }

        private System.IDisposable TakeWriteLock() {
            _lock.EnterWriteLock();
            return System.Reactive.Disposables.Disposable.Create(() => _lock.ExitWriteLock());
        }

		public virtual void Dispose() {}

		public System.IObservable<Variant> ItemsAdded {
			get {
				throw new System.NotSupportedException();
			}
		}

		public System.IObservable<Variant> ItemsDeleted {
			get {
				throw new System.NotSupportedException();
			}
		}

		/// <summary>
		/// Descriptors whose id is missing here are added as they are. For ids already present,
		/// each metadata value from the other repository is copied over only when its text is
		/// non-empty, so blanks never erase existing values: an incoming MenuName "" and FormVer
		/// "3" change only FormVer. The existence check and the insert take separate locks, and the
		/// indexer assignment overwrites rather than throws if the id appears in between.
		/// </summary>
		public void Merge(IStoredItemRepository<BasicStoredItem> otherRepo) {
            foreach (var descriptor in otherRepo.Descriptors) {
                var existing = GetDescriptorById(descriptor.Id);
                if (existing == null) {
                    using (TakeWriteLock()) {
                        _lookup.Value[descriptor.Id] = descriptor;
                    }
                    continue;
                }

                foreach (var meta in descriptor.Metadata) {
                    System.String metaValue = meta.Value.AsString;
                    if (metaValue.Length > 0) {
                        existing.Metadata.SetValue(meta.Key, metaValue);
                    }
                }
            }
        }

	}

    public class DevModeCsvFormMasterMetadataRepository : CsvFormMasterMetadataRepository {

        private readonly IFormMasterRepository _masterRepository;

        private readonly AllowFormsNotInManifest _allowFormsNotInManifest;

        private readonly System.IDisposable _subscription;

        /// <summary>
        /// The subscription exists only when a master repository with a RepositoryUpdated stream is
        /// given; it is released in Dispose.
        /// </summary>
        public DevModeCsvFormMasterMetadataRepository(System.Func<Stream> streamProvider, IFormMasterRepository masterRepository, AllowFormsNotInManifest allowFormsNotInManifest)
            : base(streamProvider) {
            _masterRepository = masterRepository;
            _allowFormsNotInManifest = allowFormsNotInManifest;

            if (_masterRepository != null
                && _masterRepository.RepositoryUpdated != null) {
                _subscription = _masterRepository.RepositoryUpdated.Subscribe(id => UpdateDescriptor(id));
            }
        }

        /// <summary>
        /// The delegate is asked on every update, so its answer can change at run time. Descriptors
        /// from the CSV, whose FormName does not end in "QQ", are left untouched; a missing or
        /// placeholder descriptor is rebuilt with the updated id's version as both the original and
        /// the latest revision.
        /// </summary>
        private void UpdateDescriptor(FormMasterId id) {
            if (_allowFormsNotInManifest == null
                || !_allowFormsNotInManifest()) {
                return;
            }

            var descriptor = GetDescriptorById(id.Name);
            if (descriptor != null
                && !descriptor.Metadata[FormMasterMetadata.FormName].AsString.EndsWith("QQ")) {
                return;
            }

            var meta = BuildQQMetadata(id, id.Version, id.Version);
            UpdateDescriptor(id.Name, meta);
        }

		/// <summary>
		/// Master ids are grouped by name, and each group yields one placeholder built from the id
		/// with the highest version, with the lowest and highest versions as the revision range.
		/// Ids X v1 and X v3 give FormVer 3, OriginalVer 1 and LatestRev 3. Except drops every
		/// placeholder whose MasterName already occurs in the CSV rows, and it also yields distinct
		/// elements only.
		/// </summary>
		protected override IEnumerable<IMetadata> GetMetadata() {
            var meta = base.GetMetadata().ToList();

            if (_allowFormsNotInManifest != null && _allowFormsNotInManifest()) {
                var devModeMeta = from idGroup in _masterRepository.MasterIds.GroupBy(id => id.Name)
                                  let min = idGroup.Min(m => m.Version)
                                  let max = idGroup.Max(m => m.Version)
                                    select BuildQQMetadata(idGroup.First(m => m.Version == max), min, max);
                meta.AddRange(devModeMeta.Except(meta, new MetadataByKeyComparer(FormMasterMetadata.MasterName)));
            }

            return meta;
        }

        /// <summary>
        /// FormName and MenuName get the "QQ" suffix that UpdateDescriptor checks to recognise
        /// placeholders. A null Period or Version is stored as 0, and a null min or max leaves
        /// OriginalVer or LatestRev null.
        /// </summary>
        private IMetadata BuildQQMetadata(FormMasterId id, int? min, int? max) {
            var meta = new ItemProviderMetadata();

            var name = id.Name;
            var year = id.Year;
            var period = id.Period ?? 0;
            var version = id.Version ?? 0;

            meta.SetValue(FormMasterMetadata.MasterName, name);
            meta.SetValue(FormMasterMetadata.Year, year);
            meta.SetValue(FormMasterMetadata.Period, period);
            meta.SetValue(FormMasterMetadata.FormVer, version);
            meta.SetValue(FormMasterMetadata.FormGroup, "f");
            meta.SetValue(FormMasterMetadata.FormDescription, "{0}QQ (Not in manifest)".FormatWith(name));
            meta.SetValue(FormMasterMetadata.MenuName, "{0}QQ".FormatWith(name));
            meta.SetValue(FormMasterMetadata.FormType, 1);
            meta.SetValue(FormMasterMetadata.TabOrder, 99999999999999d);
            meta.SetValue(FormMasterMetadata.PrintSequence, 1d);
            meta.SetValue(FormMasterMetadata.FormName, "{0}QQ".FormatWith(name));
            meta.SetValue(FormMasterMetadata.DataVer, "-1");
            meta.SetValue(FormMasterMetadata.FormType, "X");
            meta.SetValue(FormMasterMetadata.ChildOf, "XXX");
            meta.SetValue(FormMasterMetadata.OriginalVer, min.HasValue ? (Variant)min.Value : null);
            meta.SetValue(FormMasterMetadata.PdfVer, -1);
            meta.SetValue(FormMasterMetadata.HasInstruction, false);
            meta.SetValue(FormMasterMetadata.LatestRev, max.HasValue ? (Variant)max.Value : null);
            meta.SetValue(FormMasterMetadata.PrintDuplex, 0);
            meta.SetValue(FormMasterMetadata.FormVerEFMin, 0);
            meta.SetValue(FormMasterMetadata.TableName, name);
            meta.SetValue(FormMasterMetadata.Prevent2DFormDup, false);
            meta.SetValue(FormMasterMetadata.Residency, string.Empty);

            return meta;
        }

		/// <summary>
		/// The base is disposed before the update subscription, which is null when none was made.
		/// </summary>
		public override void Dispose() {
            base.Dispose();

            if (_subscription != null) {
                _subscription.Dispose();
            }
        }

        /// <summary>
        /// Asked each time before placeholder descriptors are added or refreshed; a null delegate
        /// counts as not allowed.
        /// </summary>
        public delegate bool AllowFormsNotInManifest();

        /// <summary>
        /// Treats two metadata sets as equal when their values for one key are equal, with the hash
        /// taken from that same value so that Except can match them.
        /// </summary>
        private class MetadataByKeyComparer : System.Collections.Generic.IEqualityComparer<IMetadata> {
            private readonly MetadataKey _key;

            public MetadataByKeyComparer(MetadataKey key) {
                _key = key;
            }
    
            public bool Equals(IMetadata x, IMetadata y) {
                return x.GetMetadataValue(_key).Value.Equals(y.GetMetadataValue(_key).Value);
            }

            public int GetHashCode(IMetadata obj) {
                return obj.GetMetadataValue(_key).Value.GetHashCode();
            }
        }
	}
}
