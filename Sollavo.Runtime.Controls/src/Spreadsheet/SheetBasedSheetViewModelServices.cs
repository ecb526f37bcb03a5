/*
 * Service provider for a sheet view model. It creates new sheet-specific navigation and
 * element-factory objects on each call, and returns the validation, formatting and value-list
 * services given to its constructor. Of those three services it disposes only the value-list
 * service, and only on explicit disposal.
 */
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Calculation.Validation;
using Sollavo.Runtime.UI.ViewModel.Sheet;

namespace Sollavo.Runtime.Controls.Spreadsheet
{
    public class SheetBasedSheetViewModelServices : DefaultSheetViewModelServices
    {
        #region Private Data Members

        private readonly IInputValidationServices _inputValidationServices;
        private readonly IValueFormattingServices _valueFormattingServices;
        private readonly ICellValueListServices _cellValueListServices;

        #endregion

        /// <summary>
        /// Null arguments are stored as given, and the matching getters then return null.
        /// </summary>
        public SheetBasedSheetViewModelServices(IInputValidationServices inputValidationServices, 
            IValueFormattingServices valueFormattingServices, 
            ICellValueListServices cellValueListServices)   
        {
            _inputValidationServices = inputValidationServices;
            _valueFormattingServices = valueFormattingServices;
            _cellValueListServices = cellValueListServices;
        }

        #region Overrides of DefaultSheetViewModelServices

        public override INavigationServices GetNavigationServices() { return new SheetBasedElementNavigationServices(); }

        public override IViewModelElementFactory GetViewModelElementFactory() { return new SheetViewModelElementFactory(); }

        public override IInputValidationServices GetInputValidationServices() { return _inputValidationServices; }

        public override IValueFormattingServices GetValueFormattingServices() { return _valueFormattingServices; }

        public override ICellValueListServices GetCellValueListServices() { return _cellValueListServices; }

        #endregion

        #region Disposal

        protected override void Dispose(bool disposing)
        {
            // Returns early once Disposed reports true, which skips both the value-list disposal
            // and the base call.
            if (Disposed) { return; }
            // On the finalizer path (disposing false), the managed value-list service is left
            // alone.
            if (disposing && _cellValueListServices != null) { _cellValueListServices.Dispose(); }
            base.Dispose(disposing);
        }

        #endregion
    }
}
