/*
 * Reads and writes print values in a PreferenceRepository's metadata, giving typed access to the
 * general flags, the last chosen printer, saved per-printer ticket settings and values derived
 * from device-mode preferences. PrintPreferences keeps no state beyond the repository, so every
 * wrapper over the same repository sees the same values; the extension method just creates a new
 * wrapper.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Sollavo.Core.Metadata;
using Sollavo.Core.Preferences;
using Sollavo.Runtime.Printing.Models;
using Sollavo.Runtime.Printing.Services;
using Sollavo.Runtime.Structure.Generic.Data.Serialization;

namespace Sollavo.Runtime.Printing.Preferences
{
    public class PrintPreferences : IPrintPreferences
    {
        private readonly PreferenceRepository _preferenceRepository;

        public bool PrintCellsWithoutZeros
        {
            get
            {
                // GeneralSettings is stored as an integer and cast to the flags enum; this is true
                // whenever the PrintWithoutZeros bit is set, whatever other bits are present.
                return ((PrintGeneralSettingsTypes) _preferenceRepository.Metadata[UserPrintingPreferences.GeneralSettings].AsInt32)
                    .HasFlag(PrintGeneralSettingsTypes.PrintWithoutZeros);
            }
        }

        public bool ShouldPrintWatermark
        {
            get
            {
                return PrintDevModePreferences.ShouldPrintWatermark(_preferenceRepository);
            }
        }
        public string LastSelectedPrinterDisplayName
        {
            get
            {
                // Returns null instead of the metadata value when the key was never set;
                // LastSelectedPrinter behaves the same way.
                if (!_preferenceRepository.Metadata.HasValue(PrintManagerPreferences.LastSelectedPrinterDisplayName))
                {
                    return null;
                }
                return _preferenceRepository.Metadata
                    .GetValue(PrintManagerPreferences.LastSelectedPrinterDisplayName)
                    .AsString;
            }
            set
            {
                _preferenceRepository.Metadata.SetValue(PrintManagerPreferences.LastSelectedPrinterDisplayName, value);
            }
        }
        public string LastSelectedPrinter
        {
            get
            {
                if (!_preferenceRepository.Metadata.HasValue(PrintManagerPreferences.LastSelectedPrinter))
                {
                    return null;
                }
                return _preferenceRepository.Metadata
                    .GetValue(PrintManagerPreferences.LastSelectedPrinter)
                    .AsString;
            }
            set
            {
                _preferenceRepository.Metadata.SetValue(PrintManagerPreferences.LastSelectedPrinter, value);
            }
        }

        public IDictionary<string, ChangePrinterSettings> ChangePrinterSettings
        {
            get
            {
                // Unset or empty metadata, or a deserialized null, yields a new empty dictionary,
                // so callers never receive null. Changes to that empty dictionary are not stored
                // until it is assigned back through the setter.
                var metadata = _preferenceRepository.Metadata[PrintManagerPreferences.ChangePrinterSettings];
                if (!metadata.IsSet
                    || metadata.IsEmpty)
                {
                    return new Dictionary<string, ChangePrinterSettings>();
                }
                return new SerializableVariantAdapter<Dictionary<string, ChangePrinterSettings>>(metadata, false)
                    .Value ?? new Dictionary<string, ChangePrinterSettings>();
            }
            set
            {
                // The incoming dictionary is copied into a new Dictionary before wrapping, so any
                // IDictionary implementation can be passed in; a null value makes ToDictionary
                // throw.
                var variant = SerializableVariantAdapter<Dictionary<string, ChangePrinterSettings>>.Wrap(
                    value.ToDictionary(p => p.Key, p => p.Value));
                _preferenceRepository.Metadata[PrintManagerPreferences.ChangePrinterSettings] = variant;
            }
        }

        public Point? PrintingOffset
        {
            get { return PrintDevModePreferences.GetPrintingOffset(_preferenceRepository); }
        }

        public PrintPreferences(PreferenceRepository preferenceRepository)
        {
            _preferenceRepository = preferenceRepository;
        }
    }

    public static class PreferenceRepositoryExtensions
    {
        public static IPrintPreferences ToPrintPreferences(this PreferenceRepository preferenceRepository)
        {
            return new PrintPreferences(preferenceRepository);
        }
    }
}
