using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.UI.ViewModel.Sheet;

namespace Sollavo.Runtime.Controls.LorviLin
{
    /// <summary>
    /// Only the type differs from LorviLinCellElement; construction goes straight to the base.
    /// </summary>
    public class NumericCellElement : LorviLinCellElement
    {
        public NumericCellElement(SheetViewModel sheet, ILayedOutCell cell)
            : base(sheet, cell)
        {
        }
    }
}
