using System.Linq;
using System.Windows;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Printing.ViewModels.PrintPackets;

namespace Sollavo.Runtime.Printing.Models
{
    /// <summary>
    /// Provides extension methods to common scenarios that use <see cref="Models.IPrintCopyItem"/>
    /// </summary>
    public static class IPrintCopyItemExtensions
    {
        /// <summary>
        /// Synchronizes the print copy item to its assigned view model.
        /// </summary>
        /// <param name="copy">The copy.</param>
        /// <param name="itemVm">The item vm.</param>
        public static void SynchronizeCopyItems(this IPrintCopyItem copy,
            PrintPacketsTreeItemViewModel itemVm)
        {
            // The temporary root only carries the copy's tree so the view model can load it. Its
            // children, as they stand after loading, are then added back to the copy.
            var newItem = new PrintableItemModel("Root", true);
            newItem.SetChildren(copy.PrintableTreeItems);
            itemVm.LoadPrintableItemModel(newItem);
            copy.AddPrintableItems(newItem.Children);
        }

        /// <summary>
        /// Gets a layed out watermark for the given print copy.
        /// </summary>
        public static LayedOutTextWatermark GetCustomWatermark(this IPrintCopyItem copyItem, IPrintDevice printDevice)
        {
            // Text is used only when the watermark flag is set. Text set on a copy with the flag
            // off is ignored.
            var watermarkText = copyItem.IsWatermark ? copyItem.TextWatermark : null;

            // A null device falls back to the default layout viewport, so a watermark can still be
            // laid out before a printer is chosen.
            var printRect = printDevice?.GetDeviceViewport() ?? PrintLayout.DefaultPrintLayout.GetDeviceViewport();

            // Null, empty or blank text gives no watermark object at all, not an empty one.
            if (string.IsNullOrWhiteSpace(watermarkText)) return null;

            // Shown on print only and rotated 45 degrees. The viewport coordinates are truncated
            // to ints, so 612.9 becomes 612.
            return new LayedOutTextWatermark
            {
                AutoGrow = true,
                Text = watermarkText,
                ShowOnDisplay = false,
                ShowOnPrint = true,
                Format = TextFormat.WatermarkPrintDefaultFormat,
                Orientation = 45.0,
                Opacity = 1,
                ScreenRect = new RectInt((int)printRect.X, (int)printRect.Y, (int)printRect.Width,
                    (int)printRect.Height)
            };
        }

        /// <summary>
        /// Updates the print to flags based on a printer name and if the copy should be printed.
        /// Flexible for physical and virtual printers.
        /// </summary>
        public static void UpdatePrintToFlags(this IPrintCopyItem copyItem, string printerName, bool shouldPrint)
        {
            // A null or empty printer name leaves both flags as they were.
            if (string.IsNullOrEmpty(printerName))
                return;

            //Reset to false
            copyItem.PrintToDevice = false;
            // Both flags are cleared first, so at most one of them is set when the method returns.
            copyItem.PrintToPdf = false;

            //Set to false
            if (!shouldPrint)
                return;

            // Substring match: any printer name that contains the virtual PDF name counts as PDF.
            // Every other name counts as a physical device.
            if (printerName.Contains(VirtualPdfPrinter.VirtualPdfPrinterName)) //It's a pdf print job
                copyItem.PrintToPdf = true;
            else //Physical printer
                copyItem.PrintToDevice = true;
        }
    }
}
