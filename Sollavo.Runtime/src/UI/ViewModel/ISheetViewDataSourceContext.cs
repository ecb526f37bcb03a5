using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Presentation;
using Sollavo.Core.Values;
using Sollavo.Runtime.UniformIds;
namespace Sollavo.Runtime.UI.ViewModel
{
	/// <summary>
	/// Service interface to provide a context in which sheet view navigation can occur for an specific sheet
	/// This ability is utilized in the creation of a layout.
	/// </summary>
	public interface ISheetViewDataSourceContext
    {
        /// <summary>
        /// Gives the presentation, calculation model and formatting that a layout needs for one
        /// sheet.
        /// </summary>
        ISheetPresentation SheetPresentation { get; }
        ICalcModelAdaptor CalcModelAdaptor { get; }
        IValueFormattingServices ValueFormattingServices { get; }
    }
}
