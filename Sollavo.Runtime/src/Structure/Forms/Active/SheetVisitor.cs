/*
 * Calls a caller-supplied action on each cell in a sheet's SpreadsheetCells items, in the order
 * that collection enumerates them.
 */
using System;

namespace Sollavo.Runtime.Structure.Forms.Active
{
    public class SheetVisitor
    {
        private readonly ISheet _sheet;

        public SheetVisitor(ISheet sheet)
        {
            _sheet = sheet;
        }

        public void Accept(Action<ICell> visitor)
        {
            foreach (var cell in _sheet.SpreadsheetCells.Items)
            {
                visitor(cell);
            }
        }
    }
}
