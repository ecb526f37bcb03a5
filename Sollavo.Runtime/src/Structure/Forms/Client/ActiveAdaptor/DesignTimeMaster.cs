/*
 * Builds a form presentation from a live form the first time one is asked for, then keeps its
 * sheet list in step with the form. LoadFormPresentation calls InitFormPresentation. That method
 * creates the presentation through a standard factory, keyed by the form id's name, and copies
 * every sheet the form already has through SheetCreated. It then subscribes to the form's
 * sheet-created and sheet-deleted streams so that later changes reach the same presentation.
 * SheetCreated finds or makes the presentation sheet with the same name and binds each positioned
 * spreadsheet cell to a static-model reference. The presentation is kept in a field, and every
 * later load returns that same object.
 */
namespace Sollavo.Runtime.Structure.Forms.Client.ActiveAdaptor
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Reactive.Disposables;
    using Sollavo.Core;
    using Sollavo.Core.Matrix;
    using Sollavo.Core.Metadata;
    using Sollavo.Core.Values;
    using Sollavo.Runtime.Presentation;
    using Sollavo.Runtime.Presentation.Standard;
    using Sollavo.Runtime.Structure.Forms.Active;
    using Sollavo.Runtime.Structure.Forms.Common;
    using Sollavo.Runtime.Structure.Forms.Masters;
    using Sollavo.Runtime.Structure.Forms.Static;
    using Sollavo.Runtime.Structure.Forms.Static.Standard;
    using Sollavo.Runtime.UniformIds;
    using System.Collections.Generic;

    public class DesignTimeMaster : IStoredFormMaster
    {
        private readonly IForm _form;

        /// <summary>
        /// Null until the first LoadFormPresentation call. Its null check in InitFormPresentation
        /// is what makes the set-up run only once, and the sheet handlers read it without checking,
        /// so they rely on it being set first.
        /// </summary>
        private IFormPresentation _formPresentation;

        /// <summary>
        /// Each master owns its own factory instance, created with the object, so nothing has to be
        /// supplied before the presentation is built.
        /// </summary>
        private readonly IFormPresentationFactory _presentationFactory = new StandardFormPresentationFactory();

        public DesignTimeMaster(IForm form)
        {
            _form = form;
        }

        private void InitFormPresentation()
        {
            // Without this guard, a repeat call would replace the presentation and subscribe the
            // handlers again. Each later sheet event would then run twice.
            if (_formPresentation != null)
            {
                // already inited
                return;
            }

            // The presentation is named after the form id's name and is created before any sheet
            // is copied, because SheetCreated writes into _formPresentation.
            _formPresentation = _presentationFactory.Create(_form.Id.Name);

            // Existing sheets are copied first and the subscriptions are made afterwards. Sheets
            // present now come from enumeration; only sheets added after this point arrive through
            // the events.
            SetupSheets(_form);

            _form.SheetCreated.Subscribe(SheetCreated);
            _form.SheetDeleted.Subscribe(SheetDeleted);
        }

        private void SetupSheets(IForm form)
        {
            // Reuses the event handler for the initial copy, so sheets found here and sheets
            // created later are mapped in exactly the same way.
            foreach (var formSheet in form.Sheets)
            {
                SheetCreated(formSheet);
            }
        }

        private void SheetCreated(ISheet newSheet)
        {
            bool unused;
            // Looks the presentation sheet up by name, and the flag that says whether it was newly
            // made is ignored. A name already in the presentation gets its cells written into the
            // existing sheet.
            var presSheet = _formPresentation.Sheets.GetOrCreateItem(newSheet.Name, out unused);

            foreach (var formCell in newSheet.SpreadsheetCells.ItemsWithPosition())
            {
                // createIfNotFound makes sure a presentation cell exists at every position the
                // form sheet has a cell. For example, a form cell at row 2, column 3 yields a
                // presentation cell at that same position.
                var presSheetCell = presSheet.SpreadsheetCells.GetItem(formCell.Position, createIfNotFound: true);
                // The binding is built from the cell's uniform id together with the id two levels
                // above it. This expects each cell id to have at least two ancestors.
                presSheetCell.BoundCellId = StaticModelReferenceCreator.MapToStaticModel(formCell.Item.UniformId, formCell.Item.UniformId.Parent.Parent);
            }
        }

        private void SheetDeleted(string name)
        {
            // Removal is by sheet name only, matching the name-based lookup used when sheets are
            // added.
            _formPresentation.Sheets.Delete(name);
        }

        #region IStoredFormMaster members

        public IMetadata Metadata => throw new System.NotImplementedException();

        public FormMasterId Id => throw new System.NotImplementedException();

        public IFormMasterDescriptor Descriptor => throw new System.NotImplementedException();

        public void UpdateDescriptor([SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Unused interface method")]IFormMasterDescriptor descriptor)
        {
            throw new System.NotImplementedException();
        }

        public IStaticCalcForm LoadStaticCalcs()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Saves the data to the underlying store, and updates the master to reflect the changes.
        /// </summary>
        /// <param name="data">
        /// The data to save.
        /// </param>
        /// <param name="updateFormMasterDescriptor">
        /// A delegate to update the <see cref="IFormMasterDescriptor"/>.
        /// </param>
        public void SaveStaticCalcs([SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Unused interface method")]IStaticCalcForm data, [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Unused interface method")]System.Action<IStaticCalcForm, IFormMasterDescriptor> updateFormMasterDescriptor)
        {
            throw new System.NotImplementedException();
        }

        public IFormPresentation LoadFormPresentation()
        {
            // Set-up happens lazily here, so the subscriptions exist only once a caller has loaded
            // the presentation.
            InitFormPresentation();
            return _formPresentation;
        }

        /// <summary>
        /// Saves the data to the underlying store, and updates the master to reflect the changes.
        /// </summary>
        /// <param name="data">
        /// The data to save.
        /// </param>
        /// <param name="updateFormMasterDescriptor">
        /// A delegate to update the <see cref="IFormMasterDescriptor"/>.
        /// </param>
        public void SaveFormPresentation([SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Unused interface method")]IFormPresentation data, [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Unused interface method")]System.Action<IFormPresentation, IFormMasterDescriptor> updateFormMasterDescriptor)
        {
            throw new System.NotImplementedException();
        }

        public void SaveFormulaContent(MemoryStream contentStream, MemoryStream supportStream)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Provides access to the raw formula content file and its supporting file
        /// for this form and save it to the given streams.
        /// </summary>
        public void ReadFormulaContent(out MemoryStream contentStream, out MemoryStream supportStream)
        {
            throw new System.NotImplementedException();
        }

        public void GenerateHashes() 
        {
            throw new System.NotImplementedException();
        }

        public IEnumerable<string> ValidateHashes()
        {
            throw new System.NotImplementedException();
        }

        #endregion
    }
}
