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
        /// The context menu of the cell being edited, from the sheet's context menu services.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ContextMenuItem> ContextMenuItems
        {
            get { return Sheet.Services.GetContextMenuServices().GetMenuContent(_cellElement == null ? null : _cellElement.BoundCell); }
        }
    }
}
