/*
 * Carries the cell and presentation of an override event. Deriving from HandledEventArgs lets a
 * handler set Handled to mark it processed.
 */
using System.ComponentModel;

using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.UI.ViewModel
{
    public class CellOverrideEventArgs : HandledEventArgs
    {
        public ICell Cell { get; private set; }
        public ICellPresentation CellPresentation { get; private set; }

        public CellOverrideEventArgs(ICell cell, ICellPresentation cellPresentation)
        {
            Cell = cell;
            CellPresentation = cellPresentation;
        }

    }

}
