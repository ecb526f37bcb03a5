/*
 * Declares persisted, dev-mode-tagged preference keys for the runtime and exposes typed read-only
 * properties over them. Most properties read PreferenceRepository.Current on every call and return
 * a fixed fallback unless dev mode is on. Three values (exception trapping, the metrics mask and
 * the metrics file) are instead cached in static fields. The static constructor subscribes to
 * PreferencesUpdated, so those cached fields change only when the repository raises an update
 * after the class is first touched. SetRegressionRuntimeEventMask can override the cached mask
 * until the next update.
 */
using System;
using System.Reactive.Linq;
using Sollavo.Core;
using Sollavo.Core.Metadata;
using Sollavo.Core.Preferences;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation;

 
 namespace Sollavo.Runtime
{
	public static class RuntimeDevModePreferences
	{
		/// <summary>
		/// Each key pairs a persisted metadata name and intrinsic type with a Preference attribute
		/// giving its group, caption, default and rank; the IsDevModeSetting entry tags it as a dev
		/// mode setting.
		/// </summary>
		[Preference(Group = "DevMode - Open Return", Caption = "Show Jump To indicator"       , DefaultValue = true, Rank = 6.0)]
		public static readonly MetadataKey  DevModeShowJumpToIndicator             = new  MetadataKey   { Name = "DevMode.Runtime.ShowJumpToIndicator"      , IntrinsicType = typeof( bool ), PersistValue = true, Metadata = { { DevModeMetadata.IsDevModeSetting, Variant.True } } };
		[Preference(Group = "DevMode - Runtime" , Caption = "Allow forms not in manifest"     , DefaultValue = false, Rank = 6.1)]
		public static readonly MetadataKey  DevModeAllowFormsNotInManifest         = new  MetadataKey   { Name = "DevMode.Runtime.AllowFormsNotInManifest"  , IntrinsicType = typeof( bool ), PersistValue = true, Metadata = { { DevModeMetadata.IsDevModeSetting, Variant.True } } };
		[Preference(Group = "DevMode - Runtime Debugging", Caption = "Keep DataInspector on top of other windows"     , DefaultValue = true, Rank = 6.2)]
		public static readonly MetadataKey  DevModeDataInspectorAlwaysOnTop        = new  MetadataKey   { Name = "DevMode.Runtime.DataInspectorAlwaysOnTop" , IntrinsicType = typeof( bool ), PersistValue = true, Metadata = { { DevModeMetadata.IsDevModeSetting, Variant.True } } };
		[Preference(Group = "DevMode - Runtime Debugging", Caption = "Trap function exceptions and display in DataInspector Events", DefaultValue = false, Rank = 6.3)]
		public static readonly MetadataKey  DevModeTrapFunctionExceptions          = new  MetadataKey   { Name = "DevMode.Runtime.TrapFunctionExceptions"   , IntrinsicType = typeof( bool ), PersistValue = true, Metadata = { { DevModeMetadata.IsDevModeSetting, Variant.True } } };
		/// <summary>
		/// Cached copy of DevModeTrapFunctionExceptions, written by
		/// RefreshTimeCriticalRuntimePreferences, so TrapFunctionExceptions reads it without a
		/// repository lookup.
		/// </summary>
		private static            bool      _trapFunctionExceptions;
		/// <summary>
		/// The default mask combines the Calculation and FormsetLoad flags with a bitwise or.
		/// </summary>
		[Preference(Group = "DevMode - Runtime Debugging", Caption = "Runtime Metrics", DefaultValue = RuntimeEventType.Calculation | RuntimeEventType.FormsetLoad, Rank = 6.4)]
		public static readonly MetadataKey  DevModeRuntimeMetricsEventMask         = new MetadataKey() { Name = "DevMode.Runtime.DevModeRuntimeMetrics", IntrinsicType = typeof( RuntimeEventType ), PersistValue = true, Metadata = { { DevModeMetadata.IsDevModeSetting, Variant.True } } };
		/// <summary>
		/// Cached mask; besides refreshes, SetRegressionRuntimeEventMask also writes it.
		/// </summary>
		private static            RuntimeEventType _runtimeMetricsEventMask;
		[Preference(Group = "DevMode - Runtime Debugging", Caption = "Record runtime metrics to: (enter a filename)", DefaultValue = "", Rank = 6.5)]
		public static readonly MetadataKey  DevModeRuntimeMetricsRecordLocation    = new  MetadataKey   { Name = "DevMode.Runtime.DevModeRecordMetricsLocation", IntrinsicType = typeof( string ), PersistValue = true, Metadata = { { DevModeMetadata.IsDevModeSetting, Variant.True } } };
		/// <summary>
		/// Holds null until the first refresh runs, and an empty string afterward whenever dev mode
		/// is off.
		/// </summary>
		private static            string   _runtimeMetricsRecordLocation;
		
		[Preference(Group = "DevMode - Open Return", Caption = "Allow multiple option checkBox checks for approval", Rank = 5.3, DefaultValue = false)]
		public static readonly MetadataKey AllowMultipleOptionCheckBoxChecks                      = new MetadataKey
		{
			Name = "DevMode.Runtime.AllowMultipleOptionChecks", PersistValue = true, IntrinsicType = typeof( bool ), Metadata = { { DevModeMetadata.IsDevModeSetting, Variant.True } }
		};
		
		[Preference(Group = "DevMode - Open Return", Caption = "Display override color for XLock cells", Rank = 5.4, DefaultValue = false)]
		public static readonly MetadataKey DevModeOnlyAllowXlockedOverridePinkColor                     = new MetadataKey
		{
			Name = "DevMode.Runtime.DevModeOnlyAllowXlockedOverridePinkColor", PersistValue = true, IntrinsicType = typeof( bool ), Metadata = { { DevModeMetadata.IsDevModeSetting, Variant.True } }
		};

		/// <summary>
		/// Unlike the other keys, this one has no Preference attribute or dev mode tag and is not
		/// persisted; DoPerformMasterFormYearCheck reads it without a dev mode gate.
		/// </summary>
		public static readonly MetadataKey PerformMasterFormYearCheck                 = new MetadataKey()
		{
			Name = "DevMode.Runtime.PerformMasterFormYearCheck"
			, IntrinsicType = typeof( bool )
			, PersistValue = false
		};
		
		/// <summary>
		/// DoFindBestVersionForMasterId treats an unset value as true, matching this default.
		/// </summary>
		[Preference(Group = "DevMode - Runtime", Caption = "Find best MasterId for underbar alpha forms during import", Rank = 36, DefaultValue = true)]
		public static readonly MetadataKey FindBestVersionForMasterId                 = new MetadataKey
		{ 
			Name = "RuntimeDevModePreferences.FindBestVersionForMasterId"
			, PersistValue = true
			, IntrinsicType = typeof( bool )
			, Metadata = { { DevModeMetadata.IsDevModeSetting, Variant.True } }
		};
		
		[Preference(Group = "DevMode - Runtime", Caption = "Lock form versions for existing and new returns", DefaultValue = false, Rank = 6.15)]
		public static readonly MetadataKey DevModeBlockFormUpdates                  = new MetadataKey()  
		{ 
			Name = "DevMode.Runtime.DevModeBlockFormUpdates" 
			, IntrinsicType = typeof( bool ) 
			, PersistValue = true 
			, Metadata = { { DevModeMetadata.IsDevModeSetting, Variant.True } } 
		};

		[Preference(Group = "DevMode - Runtime", Caption = "Allow import of compressed formsets", Rank = 5.5, DefaultValue = false)]
		public static readonly MetadataKey AllowImportOfCompressedZippedFormsetsKey = new MetadataKey()
		{
			Name = "RuntimeDevModePreferences.AllowImportOfCompressedZippedFormsets"
			, PersistValue = true
			, IntrinsicType = typeof( bool )
			, Metadata = { { DevModeMetadata.IsDevModeSetting, Variant.True } }
		};

		/// <summary>
		/// Runs once, on first access to any static member; updates raised before then are not
		/// seen, and the cached fields keep their type defaults until the next update.
		/// </summary>
		static RuntimeDevModePreferences()
		{
			PreferenceRepository.PreferencesUpdated.Subscribe(PreferencesChanged);
		}
		
		private static void PreferencesChanged(PreferenceRepository repository)
		{
			RefreshTimeCriticalRuntimePreferences(repository);
		}

		private static void RefreshTimeCriticalRuntimePreferences(PreferenceRepository repository)
		{
			// Reset to the off values first so that, when dev mode is disabled, the early return
			// leaves all three cached settings cleared instead of holding stale values.
			_trapFunctionExceptions           = false;
			_runtimeMetricsEventMask          = RuntimeEventType.None;
			_runtimeMetricsRecordLocation     = "";

			if (!DevModeMetadata.IsDevModeEnabled(repository))
				return;
			var metadata = repository.Metadata;

			// The flag is read through the indexer, while the mask and location fall back
			// explicitly to 0 and the empty string before ActualValue converts them.
			_trapFunctionExceptions           = metadata[DevModeTrapFunctionExceptions].AsBool;
			_runtimeMetricsEventMask          = metadata.GetValueOrDefault( DevModeRuntimeMetricsEventMask, 0 ).ActualValue<RuntimeEventType>();
			_runtimeMetricsRecordLocation     = metadata.GetValueOrDefault( DevModeRuntimeMetricsRecordLocation, Variant.EmptyString ).ActualValue<string>();

		}

		/// <summary>
		/// Overrides the cached mask without touching the repository; the next PreferencesUpdated
		/// notification replaces it with the stored value, or with None if dev mode is off.
		/// </summary>
		public static void SetRegressionRuntimeEventMask( RuntimeEventType type )
		{
			_runtimeMetricsEventMask = type;
		}

		public static bool IsDevModeEnabled => DevModeMetadata.IsDevModeEnabled(PreferenceRepository.Current);

		/// <summary>
		/// The only dev mode getter whose fallback is true: with dev mode off or no repository, the
		/// indicator shows.
		/// </summary>
		public static bool ShowJumpToIndicator
		{
			get
			{
				var preferences = PreferenceRepository.Current;
				if (!DevModeMetadata.IsDevModeEnabled(preferences) || preferences is null)
					return true;
				return preferences.Metadata[DevModeShowJumpToIndicator].AsBool;
			}
		}
		public static bool AllowFormsNotInManifest
		{
			get
			{
				var preferences = PreferenceRepository.Current;
				if (!DevModeMetadata.IsDevModeEnabled(preferences) || preferences is null)
					return false;
				return preferences.Metadata[DevModeAllowFormsNotInManifest].AsBool;
			}
		}
		public static bool DataInspectorAlwaysOnTop
		{
			get
			{
				var preferences = PreferenceRepository.Current;
				if (!DevModeMetadata.IsDevModeEnabled(preferences) || preferences is null)
					return false;
				return preferences.Metadata[DevModeDataInspectorAlwaysOnTop].AsBool;
			}
		}
		/// <summary>
		/// These three return the cached fields, so they reflect the repository as of the last
		/// update, not PreferenceRepository.Current at call time.
		/// </summary>
		public static bool TrapFunctionExceptions => _trapFunctionExceptions;
		public static RuntimeEventType RuntimeMetricsEventMask => _runtimeMetricsEventMask;
		public static string RuntimeMetricsRecordLocation => _runtimeMetricsRecordLocation;

		public static bool AllowMultipleOptionChecks
		{
			get
			{
				var preferences = PreferenceRepository.Current;
				if (!DevModeMetadata.IsDevModeEnabled(preferences) || preferences is null)
				{
					return false;
				}

				return preferences.Metadata[AllowMultipleOptionCheckBoxChecks].AsBool;
			}
		}
		
		public static bool AllowXlockedOverridePinkColor
		{
			get
			{
				var preferences = PreferenceRepository.Current;
				if (!DevModeMetadata.IsDevModeEnabled(preferences) || preferences is null)
				{
					return false;
				}

				return preferences.Metadata[DevModeOnlyAllowXlockedOverridePinkColor].AsBool;
			}
		}

		/// <summary>
		/// Not gated on dev mode: no repository gives false, a repository without a stored value
		/// gives true, otherwise the stored value is used.
		/// </summary>
		public static bool DoPerformMasterFormYearCheck
		{
			get
			{
				var preferences = PreferenceRepository.Current;
				if (preferences is null)
				{
					return false;
				}

				if(!preferences.Metadata.HasValue(PerformMasterFormYearCheck))
					return true;

				return preferences.Metadata[PerformMasterFormYearCheck].AsBool;
			}
		}
		
		/// <summary>
		/// Same three-way fallback as DoPerformMasterFormYearCheck, also without a dev mode gate.
		/// </summary>
		public static bool DoFindBestVersionForMasterId
		{
			get
			{
				var preferences = PreferenceRepository.Current;
				if (preferences is null)
				{
					return false;
				}

				if (!preferences.Metadata.HasValue(FindBestVersionForMasterId))
				{
					return true;
				}

				return preferences.Metadata[FindBestVersionForMasterId].AsBool;
			}
		}

		/// <summary>
		/// Returns the stored lock preference only when dev mode is on and a repository exists,
		/// otherwise false.
		/// </summary>
		public static bool BlockFormUpdates
		{
			get
			{
				var preferences = PreferenceRepository.Current;
				if (!DevModeMetadata.IsDevModeEnabled(preferences) || preferences is null)
				{
					return false;
				}

				return preferences.Metadata[DevModeBlockFormUpdates].AsBool;
			}
		}


		public static bool AllowImportOfCompressedZippedFormsets
		{
			get
			{
				var preferences = PreferenceRepository.Current;
				// Checks in order: a repository must exist, then IsDevModeEnabled, which reads
				// PreferenceRepository.Current again, then the stored value; any failing step
				// yields false.
				return preferences is not null && (IsDevModeEnabled && preferences.Metadata[AllowImportOfCompressedZippedFormsetsKey].AsBool);
			}
		}
	}
}
