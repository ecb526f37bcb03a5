using System;
using Sollavo.Runtime.Calculation.Validation;
using Sollavo.Runtime.Presentation.Layout.Text;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.Calculation.Formatting;

namespace Sollavo.Runtime.Controls.LorviLin
{
    /// <summary>
    /// Contains information and configuration specific to a type of presentation model.
    /// </summary>
    public class LorviLinSheetViewModelServices : ISheetViewModelServices, IDisposable
    {
        /// <summary>
        /// Configures the formatting engine.
        /// </summary>
        /// <param name="formattingEngine"></param>
        public static void ConfigureFormattingEngine(IFormattingEngine formattingEngine)
        {
            // Rule names here are referenced by cells; renaming one leaves cells without their
            // format.
            formattingEngine.DefineRule("Number", "[N?'0.']");

            formattingEngine.DefineRule("Text", "_");
            formattingEngine.DefineRule("Date", "_");

            // Accepts nine digits with optional dashes and shows them as three groups joined by
            // dashes.
            formattingEngine.DefineRule("Ssn", @"[{(\d{3})-?(\d{2})-?(\d{4})}[C]?'{1}-{2}-{3}']"); 
            // The fallback rule, built on the Number rule defined above, so Number must be defined
            // first.
            formattingEngine.DefineRule("Default", "[Number?_,_?_]");
        }

        /// <summary>
        /// Configures the validation engine for the necessary support.
        /// </summary>
        /// <param name="engine"></param>
        public static void ConfigureValidationEngine(IValidationEngine engine)
        {
            
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public LorviLinSheetViewModelServices(IValidationEngine validationEngine, IFormattingEngine formattingEngine)
        {
            // Engines are configured before the services that wrap them are created.
            ConfigureValidationEngine(validationEngine);
            ConfigureFormattingEngine(formattingEngine);

            _inputValidationServices = new LorviLinInputValidationServices(validationEngine);
            _valueFormattingServices = new ValueFormattingServices(formattingEngine);
        }

        /// <summary>
        /// Gets the text rendering service/.
        /// </summary>
        /// <returns>Just our text metrics object.</returns>
        public virtual ITextMetricCalculator GetTextMetricCalculator()
        {
            // One WPF text metrics instance is shared by every caller.
            return _textMetrics;
        }

        /// <summary>
        /// In order to support keyboard navigation, we implement an element navigator and plug it into Sfsform.
        /// </summary>
        /// <returns></returns>
        public virtual INavigationServices GetNavigationServices()
        {
            // A new instance each call, since Initialize fills it with the elements of one sheet.
            return new LorviLinElementNavigationServices();
        }

        /// <summary>
        /// Gets the context menu services.
        /// </summary>
        /// <returns></returns>
        public virtual IContextMenuServices GetContextMenuServices()
        {
            return new DefaultContextMenuServices();
        }

        /// <summary>
        /// Gets the key processing services engine for SollavoPro.
        /// </summary>
        /// <returns></returns>
        public virtual IKeyProcessingServices GetKeyProcessingServices()
        {
            return _keyProcessing;
        }


        /// <summary>
        /// A new default value-list service is returned on each call.
        /// </summary>
        public virtual ICellValueListServices GetCellValueListServices()
        {
            return new DefaultCellValueListServices();
        }

        /// <summary>
        /// Gets the input validation services.
        /// </summary>
        /// <returns></returns>
        public IInputValidationServices GetInputValidationServices()
        {
            return _inputValidationServices;
        }

        /// <summary>
        /// Gets the Value Formatting services.
        /// </summary>
        /// <returns></returns>
        public IValueFormattingServices GetValueFormattingServices()
        {
            return _valueFormattingServices;
        }

        /// <summary>
        /// A new factory is returned on each call.
        /// </summary>
        public virtual IViewModelElementFactory GetViewModelElementFactory()
        {
            return new LorviLinViewModelElementFactory();
        }

        /// <summary>
        /// Cleans up the object.
        /// </summary>
        public void Dispose()
        {
            
        }

        readonly IInputValidationServices _inputValidationServices;
        readonly IValueFormattingServices _valueFormattingServices;
        readonly ITextMetricCalculator _textMetrics = new WpfTextMetricCalculator();
        readonly IKeyProcessingServices _keyProcessing = new DefaultKeyProcessingServices();
    }
}
