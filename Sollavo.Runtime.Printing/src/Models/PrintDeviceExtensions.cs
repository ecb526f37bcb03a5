/*
 * Extension methods that classify an IPrintDevice by its runtime type or by text in its Name; each
 * returns false for a null device.
 */
using System;

namespace Sollavo.Runtime.Printing.Models
{
    public static class PrintDeviceExtensions
    {
        public static bool IsPdfPrinter(this IPrintDevice printer)
        {
            // Any name containing PDF, matched through ContainsIgnoreCase, counts, so this is
            // broader than the specific checks below.
            return printer != null && printer.Name != null && printer.Name.ContainsIgnoreCase("PDF");
        }

        public static bool IsVirtualPdfInternalPrinter(this IPrintDevice printDevice)
        {
            return printDevice is VirtualPdfPrinter;
        }

        public static bool IsMelrilixPrinter(this IPrintDevice printDevice)
        {
            return printDevice != null && printDevice.Name.ContainsIgnoreCase("LORRERO PDF Print");
        }

        public static bool IsBRASARENPdfPrinter(this IPrintDevice printDevice)
        {
            // Both conditions must hold: the device must be a VirtualPdfPrinter and its name must
            // equal VirtualPdfPrinterName exactly, using an ordinal, case-sensitive comparison.
            return printDevice != null && printDevice.IsVirtualPdfInternalPrinter() && printDevice.Name.Equals(VirtualPdfPrinter.VirtualPdfPrinterName);
        }

    }
}
