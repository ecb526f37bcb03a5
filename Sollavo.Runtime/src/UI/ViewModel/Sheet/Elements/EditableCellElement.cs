using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements
{
    /// <summary>
    /// The element an in-place editor (text box, combo box, check box) binds to: the cell element
    /// being edited, and the sheet's edit flag that commit and cancel go by.
    /// </summary>
    public class EditableCellElement : SheetViewModelElement
    {
        private CellElement _cellElement;

        public EditableCellElement(SheetViewModel sheet, CellElement cellElement)
            : base(sheet)
        {
            _cellElement = cellElement;
        }

        public CellElement CellElement
        {
            get { return _cellElement; }
            set
            {
                if (_cellElement == value)
                    return;
                _cellElement = value;
                OnPropertyChanged("CellElement");
            }
        }

        public bool EditsOccurred
        {
            get { return Sheet.EditsOccurred; }
            set { Sheet.EditsOccurred = value; }
        }

        /// <summary>
        /// The values the cell's value list offers; none when the cell has no bound cell.
        /// </summary>
        public IEnumerable<CellValueItem> SelectableValues
        {
            get
            {
                if (_cellElement == null || _cellElement.BoundCell == null)
                    return Enumerable.Empty<CellValueItem>();
                var list = Sheet.Services.GetCellValueListServices().GetList(_cellElement.BoundCell);
                return list == null ? Enumerable.Empty<CellValueItem>() : list.Items;
            }
        }

        /// <summary>
        /// An editor has written a value into the cell: as for a commit in the cell editor, the
        /// sheet hears of it, the formset is recalculated (unless edit updates are locked), the
        /// cell is redrawn and marked modified.
        /// </summary>
        public void CommitEditComplete(CellElement cell)
        {
            var boundCell = cell == null ? null : cell.BoundCell;
            if (boundCell == null)
                return;
            Sheet.NotifyCellCommiting(new EventArgs<ICell>(boundCell));
            if (!Sheet.LockEditUpdates)
            {
                Sheet.Recalculate();
            }
            Sheet.InvalidateCell(boundCell, cell.BoundElement.Value);
            boundCell.SetModified();
        }

        /// <summary>
        /// The context menu of the cell being edited, from the sheet's context menu services.
        /// </summary>
        public IEnumerable<ContextMenuItem> ContextMenuItems
        {
            get { return Sheet.Services.GetContextMenuServices().GetMenuContent(_cellElement == null ? null : _cellElement.BoundCell); }
        }
    }
}
