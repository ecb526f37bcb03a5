/*
 * Returns the bound cell's name, or null when the element has no bound cell.
 */
namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements
{
    using Structure.Forms;

    public static partial class CellElementExtensions
    {
        public static string GetCellName( this CellElementBase cell )
        {
            ICell boundCell = cell.BoundCell;
            if ( boundCell == null )
                return null;

            return boundCell.GetCellName();
        }
    }
}
