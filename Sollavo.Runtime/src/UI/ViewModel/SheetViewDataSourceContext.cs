/*
 * Bundles a sheet's presentation, its calculation model adaptor and its value formatting services
 * into one ISheetViewDataSourceContext. The constructor sets all three, and the private setters
 * allow changes only from inside the class.
 */
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.UI.ViewModel
{
    public class SheetViewDataSourceContext : ISheetViewDataSourceContext
    {
        public SheetViewDataSourceContext(ISheetPresentation sheetPresentation, ICalcModelAdaptor calcModelAdaptor, IValueFormattingServices valueFormattingServices)
        {
            SheetPresentation = sheetPresentation;
            CalcModelAdaptor = calcModelAdaptor;
            ValueFormattingServices = valueFormattingServices;
        }

        public ISheetPresentation SheetPresentation { get; private set; }

        public ICalcModelAdaptor CalcModelAdaptor { get; private set; }

        public IValueFormattingServices ValueFormattingServices { get; private set; }
    }
}
