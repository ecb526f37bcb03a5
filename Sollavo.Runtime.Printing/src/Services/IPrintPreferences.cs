/*
 * Exposes print preferences: printing of zeros and watermarks, the last chosen printer by name and
 * display name, per-printer change settings keyed by string, and an optional printing offset.
 */
namespace Sollavo.Runtime.Printing.Services
{
    using System.Collections.Generic;
    using System.Windows;
    using Sollavo.Runtime.Printing.Models;

    public interface IPrintPreferences
    {
        bool PrintCellsWithoutZeros { get; }
        bool ShouldPrintWatermark { get; }
        string LastSelectedPrinterDisplayName { get; set; }        
        string LastSelectedPrinter { get; set; }
        IDictionary<string, ChangePrinterSettings> ChangePrinterSettings { get; set; }
        Point? PrintingOffset { get; }
    }
}
