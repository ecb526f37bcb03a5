/*
 * Supplies a default implementation of each sheet service. The text metric calculator and the key
 * processor are created once per instance and reused. Every other getter builds a new service on
 * each call, and derived classes override getters to swap individual services.
 */
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Calculation.Validation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Presentation.Layout.Text;
using Sollavo.Runtime.Structure.Forms;
using System;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    /// <summary>
    /// Registry of default <see cref="ISheetViewModelServices" /> instances.
    /// Override virtual getters to provide inheritors with "smarter" value sets.
    /// </summary>
    public class DefaultSheetViewModelServices : ISheetViewModelServices, IDisposable
    {
        /// <summary>
        /// Created with the instance, so every call to GetTextMetricCalculator returns this same
        /// calculator.
        /// </summary>
        private readonly ITextMetricCalculator _textMetrics = new WpfTextMetricCalculator();
        private readonly IKeyProcessingServices _keyProcessing = new DefaultKeyProcessingServices();
        
        protected bool Disposed { get; set; }

        #region Public

        public virtual ITextMetricCalculator GetTextMetricCalculator()
        {
            return _textMetrics;
        }

        public virtual INavigationServices GetNavigationServices()
        {
            // A new, empty navigation service per call; callers must call Initialize before asking
            // it for navigators.
            return new DefaultElementNavigationServices();
        }

        public virtual IContextMenuServices GetContextMenuServices()
        {
            return new DefaultContextMenuServices();
        }

        public virtual IKeyProcessingServices GetKeyProcessingServices()
        {
            return _keyProcessing;
        }

        public virtual ICellValueListServices GetCellValueListServices()
        {
            return new DefaultCellValueListServices();
        }

        public virtual IInputValidationServices GetInputValidationServices()
        {
            // The factory builds one DefaultInputValidator for each cell it is given.
            return new InputValidationServicesViaFuncFactory(
                cell => new DefaultInputValidator(cell));
        }

        public virtual IValueFormattingServices GetValueFormattingServices()
        {
            return new DefaultValueFormattingServices();
        }

        public virtual IViewModelElementFactory GetViewModelElementFactory()
        {
            return new DefaultViewModelElementFactory();
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {      
            // Only marks the instance disposed; services returned earlier, including disposable
            // ones, are not disposed here.
            Disposed = true;
        }

        #endregion
    }
}
