/*
 * Exports IPrintPreferences as a thin view over the injected preference repository. Each property
 * reads one PrintMetadataKeys entry and, where it has a setter, writes it. No value is held in
 * this class, so every get reflects the repository at that moment.
 */
using System.Collections.Generic;
using Sollavo.IntelliForms.BaseModels.Extensions;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using System.ComponentModel.Composition;
using Sollavo.Metadata;
using Sollavo.Runtime.Printing.Models;
using Sollavo.Runtime.Printing.Services;
using System.Windows;
using Sollavo.Runtime.UI.ViewModel;

namespace Sollavo.IntelliForms.Printing.Preferences
{
  [Export(typeof(IPrintPreferences))]
  internal class PrintPreferences : IPrintPreferences
  {
    /// <summary>
    /// Every property uses this repository, which the importing constructor sets once.
    /// </summary>
    private readonly IPreferenceRepository _preferenceRepository;

    public bool PrintCellsWithoutZeros
    {
      get { return _preferenceRepository.GetValue(PrintMetadataKeys.PrintWithoutZeros); }
    }

    public bool ShouldPrintWatermark
    {
      get
      {
        return _preferenceRepository.GetValue(PrintMetadataKeys.ShouldPrintWatermarksKey);
      }
    }

    public string LastSelectedPrinterDisplayName
    {
      get { return _preferenceRepository.GetValue(PrintMetadataKeys.LastSelectedPrinterDisplayNameKey); }
      // Writes go through the repository's indexer, while reads use GetValue with the same key.
      set { _preferenceRepository[PrintMetadataKeys.LastSelectedPrinterDisplayNameKey] = value; }
    }

    public string LastSelectedPrinter
    {
      get { return _preferenceRepository.GetValue(PrintMetadataKeys.LastSelectedPrinterKey); }
      set { _preferenceRepository[PrintMetadataKeys.LastSelectedPrinterKey] = value; }
    }

    public IDictionary<string, ChangePrinterSettings> ChangePrinterSettings
    {
      get { return _preferenceRepository.GetValue(PrintMetadataKeys.ChangePrinterSettingsKey); }
      set { _preferenceRepository[PrintMetadataKeys.ChangePrinterSettingsKey] = value; }
    }

    /// <summary>
    /// Always null, so these preferences never give callers a printing offset.
    /// </summary>
    public Point? PrintingOffset
    {
      get { return null; }
    }

    [ImportingConstructor]
    public PrintPreferences(IPreferenceRepository preferenceRepository)
    {
      _preferenceRepository = preferenceRepository;
    }
  }
}
