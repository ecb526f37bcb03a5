/*
 * Supplies a fixed, minimal print context with no formset, the default printable item organizer
 * and manifest-based print options switched on. Page category lookups report Unknown, item type
 * resolution returns the recommended item unchanged, and cancel and dispose requests do nothing.
 */
using System;
using Sollavo.Runtime.Controls;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.SecurityManager;

namespace Sollavo.Runtime.Printing.Models
{
    public class DefaultPrintContext : IPrintContext
    {
        public DefaultPrintContext()
        {
            this.Formset = null;
            // The setter is private, so every instance keeps the DefaultPrintableItemOrganizer
            // created here.
            this.PrintableItemOrganizer = new Services.DefaultPrintableItemOrganizer();
            this.UseManifestForPrintOption = true;            
        }

        public bool UseManifestForPrintOption { get; set; }

        /// <summary>
        /// Logger and CurrentCopy are not set by the constructor and stay null until a caller
        /// assigns them.
        /// </summary>
        public Services.ICycleLogger Logger { get; set; }
        public IFormset Formset { get; set; }
        public string CurrentCopy { get; set; }
        public Services.IPrintableItemOrganizer PrintableItemOrganizer { get; private set; }

        public string GetCyclePrefix(ISheetPrintArea printArea)
        {
            throw new NotImplementedException();
        }

        public PageCategory GetPageCategory(ISheetPrintArea printArea)
        {
            return PageCategory.Unknown; 
        }

        public void ActivateCycle(CycleRange cycleRange, int index)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The form, descriptor, name and print area are ignored, so the caller gets back exactly
        /// the item it proposed.
        /// </summary>
        public IPrintableItemBase ResolvePrintItemType(IForm form, IFormMasterDescriptor descriptor, IPrintableItemBase recommended, string name, ISheetPrintArea printArea)
        {
            return recommended;
        }

        public void RequestCancel()
        {
            // nothing to do here.
        }        

        public void Dispose()
        {
        }
    }
}
