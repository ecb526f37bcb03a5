/*
 * Defines the persisted preference keys for the print watermark, the printing offset and the
 * cycling report, and reads them from a PreferenceRepository's metadata with fallbacks. A missing
 * or empty flag reads as false, a missing or empty offset coordinate reads as 0, and a missing or
 * empty report path gives a file in the temp folder.
 */
using System.IO;
using System.Windows;
using Sollavo.Core.Metadata;
using Sollavo.Core.Preferences;

namespace Sollavo.Runtime.Printing.Preferences
{
    /// <summary>
    /// The printing settings of developer mode: a watermark on printed pages, a printing offset,
    /// and the cycling report of the print jobs. Each is off (or unset) until set.
    /// </summary>
    public static class PrintDevModePreferences
    {
        /// <summary>
        /// All five keys are marked PersistValue. The IntrinsicType of each matches the accessor
        /// used below: AsBool for the flags, AsDouble for the offsets and AsString for the path.
        /// </summary>
        public static readonly MetadataKey PrintWatermark = new MetadataKey
        {
            Name = "PrintDevMode.PrintWatermark",
            IntrinsicType = typeof(bool),
            PersistValue = true
        };

        public static readonly MetadataKey PrintingOffsetX = new MetadataKey
        {
            Name = "PrintDevMode.PrintingOffsetX",
            IntrinsicType = typeof(double),
            PersistValue = true
        };

        public static readonly MetadataKey PrintingOffsetY = new MetadataKey
        {
            Name = "PrintDevMode.PrintingOffsetY",
            IntrinsicType = typeof(double),
            PersistValue = true
        };

        public static readonly MetadataKey CreateCyclingReport = new MetadataKey
        {
            Name = "PrintDevMode.CreateCyclingReport",
            IntrinsicType = typeof(bool),
            PersistValue = true
        };

        public static readonly MetadataKey CyclingReportFilePath = new MetadataKey
        {
            Name = "PrintDevMode.CyclingReportFilePath",
            IntrinsicType = typeof(string),
            PersistValue = true
        };

        /// <summary>The report file used when no path has been set.</summary>
        public const string DefaultCyclingReportFileName = "CyclingReport.log";

        /// <summary>
        /// Both flag checks share GetFlag, so an unset watermark or report switch means off.
        /// </summary>
        public static bool ShouldPrintWatermark(PreferenceRepository preferences)
        {
            return GetFlag(preferences, PrintWatermark);
        }

        public static bool ShouldCreateCyclingReport(PreferenceRepository preferences)
        {
            return GetFlag(preferences, CreateCyclingReport);
        }

        public static string GetCyclingReportFilePath(PreferenceRepository preferences)
        {
            // A path that is stored but null or empty counts as unset and falls through to the
            // default.
            if (preferences.Metadata.HasValue(CyclingReportFilePath))
            {
                var path = preferences.Metadata.GetValue(CyclingReportFilePath).AsString;
                if (!string.IsNullOrEmpty(path))
                {
                    return path;
                }
            }
            // For example, with no path stored, the result is DefaultCyclingReportFileName joined
            // to Path.GetTempPath().
            return Path.Combine(Path.GetTempPath(), DefaultCyclingReportFileName);
        }

        /// <summary>The offset of printed pages, or null when none has been set.</summary>
        public static Point? GetPrintingOffset(PreferenceRepository preferences)
        {
            // Returns null only when neither coordinate is stored. If only X is stored, say 12,
            // the missing Y reads as 0 and the result is (12, 0).
            if (!preferences.Metadata.HasValue(PrintingOffsetX) && !preferences.Metadata.HasValue(PrintingOffsetY))
            {
                return null;
            }
            return new Point(GetDouble(preferences, PrintingOffsetX), GetDouble(preferences, PrintingOffsetY));
        }

        private static bool GetFlag(PreferenceRepository preferences, MetadataKey key)
        {
            if (!preferences.Metadata.HasValue(key))
            {
                return false;
            }
            var value = preferences.Metadata.GetValue(key);
            // A stored but empty value gives false instead of being read with AsBool.
            return !value.IsEmpty && value.AsBool;
        }

        private static double GetDouble(PreferenceRepository preferences, MetadataKey key)
        {
            if (!preferences.Metadata.HasValue(key))
            {
                return 0;
            }
            var value = preferences.Metadata.GetValue(key);
            // Likewise, an empty stored value reads as 0.
            return value.IsEmpty ? 0 : value.AsDouble;
        }
    }
}
