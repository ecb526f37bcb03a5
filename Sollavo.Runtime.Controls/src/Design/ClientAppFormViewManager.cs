/*
 * Connects a form and its presentation to the view layer for client apps. The constructor binds
 * each watermark to a cell, giving it a calc model adaptor, and registers each drop table. When
 * asked, it lazily builds the sheet view-model services: a formatter, a validator and cell value
 * lists, with overridable hooks for the formatting engine, the validation engine and the
 * confirmation. It also caches one calc model adaptor per uniform id. The active and prior-active
 * forms are written into formset variables, and sheets are flagged internal when the resolver
 * matches them against the form's "HiddenSheets" cell. Disposal releases the cached adaptors and
 * the services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Events;
using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Calculation.Validation;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Controls.Spreadsheet;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Controls.Design
{
    /// <summary>
    /// Develops view management template for use in certain implementations.  Client apps options allow for
    /// custom rendering of certain features.
    /// </summary>
    /// <typeparam name="TOwner">Type parameter of owner template.</typeparam>
    public abstract class ClientAppFormViewManager<TOwner> : FormViewManager<TOwner>
    {
        /// <summary>
        /// Static and without state of its own here, so one instance serves every manager.
        /// </summary>
        private static readonly ISheetIsInternalResolver _isInternalResolver = new SheetIsInternalResolver();
        /// <summary>
        /// Keyed by the context's uniform id, so each sheet or form context gets one adaptor,
        /// reused until disposal.
        /// </summary>
        private readonly Dictionary<IUniformId, ICalcModelAdaptor> _calcModelAdaptors = 
            new Dictionary<IUniformId, ICalcModelAdaptor>();
        /// <summary>
        /// Built once on first use; it reads the HiddenSheets cell again each time it is invoked.
        /// </summary>
        private Func<string> _hiddenSheetsListFactory;
        private ISheetViewModelServices _viewModelServices;
        private bool _disposed;

        protected IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// EventAggregator is assigned before the bindings are set up because the adaptors created
        /// during setup take it. The adaptor dictionary is a field initializer, so it already
        /// exists while the constructor runs.
        /// </summary>
        protected ClientAppFormViewManager(IForm form, FormKey formKey, IFormPresentation formPresentation, IEventAggregator eventAggregator)
            :base(form, formKey, formPresentation)
        {
            EventAggregator = eventAggregator;
            SetupFormLevelBindings(form, formPresentation);
        }

        private void SetupFormLevelBindings(IForm form, IFormPresentation formPresentation)
        {
            SetupWatermarkBindings(form, formPresentation);
            SetupDropTableBindings(formPresentation);
        }

        /// <summary>
        /// For each watermark, the sheet name is read from the segment of the bound item's parent.
        /// That sheet's adaptor then feeds a CellBinding, which is wrapped as a watermark provider.
        /// </summary>
        private void SetupWatermarkBindings(IForm form, IFormPresentation formPresentation)
        {
            foreach (WatermarkPresentation watermark in formPresentation.Watermarks)
            {
                string sheetName = watermark.BoundItem.Parent.Segment.GetValue<string>();
                var sheet = form.GetSheet(sheetName);
                var bindings = new CellBinding(watermark.BoundItem, GetCalcModelAdaptor(sheet));
                var watermarkProvider = new WatermarkBoundElement(bindings, watermark, new SheetWatermarkExtractor(form, formPresentation));
                AddWatermarkProvider(watermarkProvider);
            }
        }

        private void SetupDropTableBindings(IFormPresentation formPresentation)
        {
            foreach (var dropTable in formPresentation.DropTables)
            {
                AddDropTable(dropTable);
            }
        }

        public override void SetActiveFormInformation(FormKey activeForm)
        {
            // The using block disposes the non-modification scope even if SetVariable throws.
            using (Form.Formset.CreateNonModificationScope("setting active form information in formset vars"))
            {
                Form.Formset.VarSet.SetVariable("ActiveForm", activeForm.TableName);
            }
        }

        /// <summary>
        /// Unlike SetActiveFormInformation, this returns without doing anything when no form is
        /// set.
        /// </summary>
        public override void SetPriorActiveInformation(FormKey priorActiveForm)
        {
            if (Form == null)
            {
                return;
            }

            using (Form.Formset.CreateNonModificationScope("setting prior active form view information in formset vars"))
            {
                Form.Formset.VarSet.SetVariable("PriorActiveForm", priorActiveForm.TableName);
            }
        }

        /// <summary>
        /// Called at most once per manager through GetSheetViewModelServices. Derived classes
        /// change behavior through the three factory hooks below rather than by replacing this
        /// method.
        /// </summary>
        protected virtual ISheetViewModelServices CreateViewModelServices(TOwner owner)
        {
            var formatter = new ValueFormattingServices(CreateFormattingEngine());
            var validator = new InputValidationServices(CreateValidationEngine(owner), GetValidationConfirmation);
            var cellValues = new CellValueListServices(Form, DropTableProvider, EventAggregator);
            return new SheetBasedSheetViewModelServices(validator, formatter, cellValues);
        }

        protected virtual IValidationConfirmation GetValidationConfirmation()
        {
            return new DefaultValidationConfirmation();
        }

        protected virtual IFormattingEngine CreateFormattingEngine()
        {
            return FormattingEngine.Default;
        }

        protected virtual IValidationEngine CreateValidationEngine(TOwner owner)
        {
            return ValidationEngine.CreateDefault();
        }

        /// <summary>
        /// The services are built for the first owner passed in and then cached, so later calls
        /// with other owners or contexts get the same instance.
        /// </summary>
        protected override ISheetViewModelServices GetSheetViewModelServices(TOwner owner, INavigableByUniformId viewContext)
        {
            return _viewModelServices ?? (_viewModelServices = CreateViewModelServices(owner));
        }

        /// <summary>
        /// Returns null when the context's uniform id has no sheet name, which is the case
        /// GetCalcModelAdaptor treats as form level.
        /// </summary>
        protected ISheet GetSheet(INavigableByUniformId viewContext)
        {
            string sheetName = viewContext.UniformId.GetSheetName();
            return (!string.IsNullOrEmpty(sheetName)) ? Form.GetSheet(sheetName) : null;
        }

        /// <summary>
        /// An unknown sheet name falls back to the form's own uniform id instead of returning null.
        /// </summary>
        protected override IUniformId FindContextBySheetName(string displayName)
        {
            var sheet = Form.GetSheet(displayName);
            return sheet == null ? Form.UniformId : sheet.UniformId;
        }

        /// <summary>
        /// Every sheet is marked IsGlobal. Internal is added only when the resolver judges the
        /// sheet internal, given the presentation and the hidden-sheets list factory.
        /// </summary>
        protected override SheetViewInfoFlags GetSheetViewInfoFlags(ISheetPresentation sheetPresentation)
        {
            if (_hiddenSheetsListFactory == null)
            {
                IForm form = Form;
                // Captures the form in a local, so the lambda reads the form known when it was
                // created. It returns null when the HiddenSheets cell does not exist.
                _hiddenSheetsListFactory = () =>
                    {
                        ICell cell = form.GetCellByName("HiddenSheets");
                        return cell == null ? null : cell.Value.AsString;
                    };
            }
            return _isInternalResolver.GetIsInternal(sheetPresentation, _hiddenSheetsListFactory) ?
                SheetViewInfoFlags.IsGlobal | SheetViewInfoFlags.Internal :
                SheetViewInfoFlags.IsGlobal;
        }

        /// <summary>
        /// Returns null for a null context. Otherwise it creates the adaptor on the first request
        /// for a uniform id: a sheet adaptor when the id names a sheet, otherwise a form-level
        /// adaptor. Later calls return the stored one.
        /// </summary>
        protected override ICalcModelAdaptor GetCalcModelAdaptor(INavigableByUniformId viewContext)
        {
            if (viewContext == null)
            {
                return null;
            }

            ICalcModelAdaptor cma;
            if (!_calcModelAdaptors.TryGetValue(viewContext.UniformId, out cma))
            {
                ISheet sheet = GetSheet(viewContext);
                cma = sheet != null
                          ? (ICalcModelAdaptor)new CalcModelAdaptor(sheet, EventAggregator)
                          : new FormLevelCalcModelAdaptor(Form);
                _calcModelAdaptors.Add(viewContext.UniformId, cma);
            }
            return cma;
        }

        /// <summary>
        /// Guarded by _disposed, so a second call does nothing, including the base call. Managed
        /// adaptors and services are released only when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                _calcModelAdaptors.Values.ForEach(cma => cma.Dispose());
                _calcModelAdaptors.Clear();
                if (_viewModelServices != null)
                {
                    _viewModelServices.Dispose();
                    _viewModelServices = null;
                }
            }

            _disposed = true;
            base.Dispose(disposing);
        }
    }
}
