using System;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Printing.Services;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Runtime.Printing.Models
{
    /// <summary>
    /// Disposable; it is owned by whoever creates it and holds the formset and per-cycle state for
    /// a single print run.
    /// </summary>
    public interface IPrintContext : IDisposable
    {
        ICycleLogger Logger { get; }

        /// <summary>
        /// A read-write switch that chooses whether print options come from the manifest.
        /// </summary>
        bool UseManifestForPrintOption { get; set; }

        /// <summary>
        /// Gets a reference to the formset instance currently being printed
        /// </summary>
        IFormset Formset { get; }

        /// <summary>
        /// Gets or sets an external identifier of the print context that can be made available to print preview
        /// </summary>
        string CurrentCopy { get; set; }

        /// <summary>
        /// Gets the object responsible for filtering printable items
        /// </summary>
        IPrintableItemOrganizer PrintableItemOrganizer { get; }

        /// <summary>
        /// Returns the cycle-level watermark name for the print context and sheet
        /// </summary>
        /// <param name="printArea">The print area being rendered</param>
        /// <returns>The cycle-level watermark name</returns>
        string GetCyclePrefix(ISheetPrintArea printArea);

        /// <summary>
        /// Notifies the print context (and any embedded formset) that the specified cycle is being rendered
        /// </summary>
        /// <param name="cycleRange">the range of cycles being rendered</param>
        /// <param name="index">The index of the cycle range being rendered</param>
        void ActivateCycle(CycleRange cycleRange, int index);

        /// <summary>
        /// Returns the printable item to use when rendering the specified field
        /// </summary>
        /// <param name="form">The form being rendered</param>
        /// <param name="descriptor">The field being rendered</param>
        /// <param name="recommended">The evaluated printable item</param>
        /// <param name="name">The name of the field being rendered</param>
        /// <param name="printArea">The sheet print area being rendered</param>
        /// <returns>The printable item to use for rendering</returns>
        IPrintableItemBase ResolvePrintItemType(IForm form, IFormMasterDescriptor descriptor, IPrintableItemBase recommended, string name, ISheetPrintArea printArea);

        /// <summary>
        /// Requests that any active printing stop ASAP
        /// </summary>
        void RequestCancel();
    }

    /// <summary>
    /// Settings for one named copy in a print packet, covering output targets, finishing, watermark
    /// and the items selected to print.
    /// </summary>
    public interface IPrintCopyItem
    {
        string Name { get; }

        bool IsDuplex { get; set; }

        bool IsStaple { get; set; }

        /// <summary>
        /// The number of copies to print; whether a device can print several copies itself is
        /// reported by IPrintDevice.SupportsMultipleCopies.
        /// </summary>
        int Copies { get; set; }

        string QueueName { get; set; }

        string PrintingDeviceName { get; set; }

        bool PrintToDevice { get; set; }

        string TextWatermark { get; set; }

        bool IsWatermark { get; set; }

        bool PrintToPdf { get; set; }

        bool UploadToClientPortal { get; set; }

        /// <summary>
        /// Says whether this copy's settings were loaded from a saved packet instead of the
        /// defaults.
        /// </summary>
        bool HasSavedSettings { get; set; }

        System.Collections.Generic.IEnumerable<PrintableItemModel> PrintableTreeItems { get; }

        bool HasItemsToPrint();

        /// <summary>
        /// Adds to the items already held; call ClearPrintableItems first to replace them.
        /// </summary>
        void AddPrintableItems(System.Collections.Generic.IEnumerable<PrintableItemModel> items);

        void ClearPrintableItems();
    }
}
