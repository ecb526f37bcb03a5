/*
 * Serves app and forms manifests that are stored through an IDataAccessor under
 * Assets/{year}/Manifests. AppRecord reloads the app manifest CSV on every call and picks the row
 * matching this server's year and a given type. The forms row names a versioned full manifest
 * file. That file is loaded, checked by FormsManifestValidator and wrapped in a
 * DevModeCsvFormMasterMetadataRepository. The wrapper is cached until HandleManifestChanged raises
 * a flag, and the next request then rebuilds it under a lock. ManifestServer drives
 * HandleManifestChanged from an IManifestChangeMonitor subscription and releases that subscription
 * on dispose.
 */
using System;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Reactive.Subjects;
using Sollavo.Core.Data.Accessor;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Runtime.Download;
using Sollavo.Runtime.Structure.Manifests.App;
using Sollavo.Runtime.Structure.Manifests.App.Storage.Csv;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Sollavo.Runtime.Structure.Forms.Masters.Storage.Csv;
using Sollavo.Runtime.Structure.Generic.StoredItem;
using Gibraltar.Agent;
using Sollavo.Runtime.Structure.Forms.StoredFormset;
using Sollavo.Core;
using Sollavo.Core.Preferences;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Structure.Manifests
{
	public abstract class BaseManifestServer : IManifestServerForDevMode, IManifestServer, IDisposable
	{
		public const string AssetsFolder = "Assets";

		private readonly string _year;
		private readonly IDataAccessor _accessor;
		private readonly DevModeCsvFormMasterMetadataRepository.AllowFormsNotInManifest _allowFormsNotInManifest;
		private readonly string _permanentRoot;
		protected string _manifestPath;

		private readonly Subject<IManifestServer> _changed;
		private readonly object _formMasterMetadataRepositoryLock = new object();
		private bool _hasChanged;
		private IFormMasterMetadataRepository _latestFormsManifest;
		private bool _isDisposed;

		/// <summary>
		/// With no callback passed, the allow-forms-not-in-manifest flag is read from the current
		/// preferences each time the callback runs. Any exception during that read counts as false.
		/// </summary>
		protected BaseManifestServer(string year, string manifestName, IDataAccessor accessor, DevModeCsvFormMasterMetadataRepository.AllowFormsNotInManifest allowFormsNotInManifest = null)
		{
			_year = year;
			_accessor = accessor;
			_allowFormsNotInManifest = allowFormsNotInManifest ?? (() =>
			{
				try
				{
					return PreferenceRepository.Current.Metadata[RuntimeDevModePreferences.DevModeAllowFormsNotInManifest].AsBool;
				}
				catch (Exception)
				{
					return false;
				}
			});
			// For a year y and manifest name m, the root is Assets/y/Manifests and the app
			// manifest path is Assets/y/Manifests/m.
			_permanentRoot = $"{AssetsFolder}/{year}/Manifests";
			_manifestPath = $"{_permanentRoot}/{manifestName}";
			FormsManifestValidator = new FormsManifestValidator();
			_changed = new Subject<IManifestServer>();
		}

		/// <summary>
		/// Must be set before FormMasterMetadataRepository builds a repository; otherwise that call
		/// throws InvalidOperationException.
		/// </summary>
		public IFormMasterRepository MasterRepository { get; set; }

		public IObservable<IManifestServer> ManifestChanged => _changed;

		public IFormsManifestValidator FormsManifestValidator { get; set; }

		/// <summary>
		/// Loads and parses the app manifest file on each call, with no caching. Returns null when
		/// the file is missing or when no row matches both this server's year and the type.
		/// </summary>
		public IStoredItemDescriptor AppRecord(string type, bool bCurrent)
		{
			IStoredItemDescriptor ret = null;

			var fileData = _accessor.Load<UnversionedBinaryData>(_manifestPath);
			if (fileData != null)
			{
				using (var memStream = new MemoryStream(fileData.Bytes))
				{
					using (var reader = new StreamReader(memStream))
					{
						using (var repo = new CsvAppManifestRepository(reader))
						{
							ret = repo.Descriptors.FirstOrDefault(f => f.Metadata.HasValue(AppManifestMetadata.Year) &&
							                                           f.Metadata[AppManifestMetadata.Year].AsString == _year &&
							                                           f.Metadata.HasValue(AppManifestMetadata.Type) &&
							                                           f.Metadata[AppManifestMetadata.Type].AsString == type);
						}
					}
				}
			}

			return ret;
		}

		public IFormMasterMetadataRepository FormMasterMetadataRepository()
		{
			// Uses double-checked locking: the unlocked read returns a current cached repository
			// quickly. Inside the lock both conditions are tested again, so only one caller
			// rebuilds after a change.
			var ret = _latestFormsManifest;

			if (ret == null || _hasChanged)
			{
				lock (_formMasterMetadataRepositoryLock)
				{
					ret = _latestFormsManifest;
					if (ret != null && !_hasChanged)
					{
						return ret;
					}

					// The old repository is disposed and cleared before the rebuild. If the
					// rebuild yields null, nothing stale is kept, and the next call enters the
					// lock and tries again.
					_latestFormsManifest?.Dispose();
					_latestFormsManifest = null;

					// The flag is cleared before loading, so a change signalled during the rebuild
					// marks the new result stale again.
					_hasChanged = false;
					var manifestInfo= AppRecord(AppManifestRecords.Forms, true);
					if (manifestInfo == null)
					{
						return null;
					}

					if (MasterRepository == null)
					{
						throw new InvalidOperationException("Property MasterRepository must be set before accessing GetFormMasterMetadataRepository()");
					}

					var formMasterMetadataRepository = GetFullManifestBytes(manifestInfo, out int version);
					if (formMasterMetadataRepository == null)
					{
						return null;
					}
					
					// The closure keeps the byte array, and every stream request gets a fresh
					// MemoryStream over it.
					ret = new DevModeCsvFormMasterMetadataRepository(() => new MemoryStream(formMasterMetadataRepository), MasterRepository, _allowFormsNotInManifest);
					
					_latestFormsManifest = ret;
				}
			}

			return ret;
		}

		/// <summary>
		/// Returns -1 when there is no forms row, or when the full manifest file is missing or
		/// fails validation. Otherwise it returns the row's Version.
		/// </summary>
		public int FormMasterMetadataLocalVersion()
		{
			var manifestInfo = AppRecord(AppManifestRecords.Forms, true);
			if (manifestInfo == null)
			{
				return -1;
			}

			var formMasterMetadataRepository = GetFullManifestBytes(manifestInfo, out int version);
			if (formMasterMetadataRepository == null)
			{
				return -1;
			}

			return version;
		}

		private byte[] GetFullManifestBytes(IStoredItemDescriptor manifestInfo, out int version)
		{
			var evaluatedManifestMetadata = manifestInfo.Metadata;

			version = evaluatedManifestMetadata[AppManifestMetadata.Version].AsInt32;

			// Example: a ServerFileName of "forms" with Version 42 gives "forms.full.00042",
			// resolved under the permanent root.
			var fullSpringFormsManifestFilename = $"{evaluatedManifestMetadata[AppManifestMetadata.ServerFileName].AsString}.full.{version:00000}";

			var datafile = Path.Combine(_permanentRoot, fullSpringFormsManifestFilename);

			var packedManifestThingamajiggy = _accessor.Load<UnversionedBinaryData>(datafile);

			if (packedManifestThingamajiggy == null)
			{
				return null;
			}

			// A checksum mismatch is handled like a missing file, so callers see null, or -1 from
			// FormMasterMetadataLocalVersion.
			if (!FormsManifestValidator.IsValid(manifestInfo, packedManifestThingamajiggy))
			{
				return null;
			}

			return packedManifestThingamajiggy.Bytes;
		}

		protected void HandleManifestChanged()
		{
			// Only marks the cache stale; the rebuild happens on the next
			// FormMasterMetadataRepository call.
			_hasChanged = true;

			// Logs an error when a forms repository had already been built but the updated app
			// manifest has no forms row. Subscribers are notified either way.
			if (_latestFormsManifest != null && AppRecord(AppManifestRecords.Forms, true) == null)
			{
				Log.Error("MastersUpdate", "Product Manifest Update Error", "The product manifest was updated but is now missing for an unknown reason.");
			}

			_changed.OnNext(this);
		}

		public void Dispose()
		{
			// Repeat calls return early, so Dispose(bool) and the completion of ManifestChanged
			// run only once.
			if (_isDisposed)
			{
				return;
			}

			_isDisposed = true;
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
			_changed.OnCompleted();
		}
	}

	public class ManifestServer : BaseManifestServer
	{
		private readonly IDisposable _subscription;

		public ManifestServer(string year, string manifestName, IDataAccessor accessor, IManifestChangeMonitor manifestMonitor, DevModeCsvFormMasterMetadataRepository.AllowFormsNotInManifest allowFormsNotInManifest = null)
		: base(year, manifestName, accessor, allowFormsNotInManifest)
		{
			// Each notification from the monitor runs HandleManifestChanged. Dispose(bool)
			// releases this subscription before the base class completes ManifestChanged.
			_subscription = manifestMonitor.ManifestChanged.Subscribe(_ => HandleManifestChanged());
		}

		protected override void Dispose(bool disposing)
		{
			_subscription.Dispose();

			base.Dispose(disposing);
		}
	}
}
