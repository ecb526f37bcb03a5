/*
 * Wraps one selected positioned cell for binding: assigning Cell converts the cell's position to
 * device coordinates via the sheet's viewport mapping, then notifies listeners that Cell and
 * Description changed.
 */
using Sollavo.Core.Layout;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    class SelectedPositionedCellViewModel : SelectedItemViewModel
    {
        private IPositionedCellPresentation _cell;
        private RectInt _position;
        private bool _isActiveCell;

        public SelectedPositionedCellViewModel(SheetViewModel sheet)
            : base(sheet)
        {
        }

        public IPositionedCellPresentation Cell
        {
            get { return _cell; }
            // UpdateLayout runs before the notices so Position already holds the mapped rectangle
            // when Cell listeners react; the value must not be null, since UpdateLayout reads its
            // Position.
            set
            {
                _cell = value;
                UpdateLayout();
                OnPropertyChanged("Cell");
                OnPropertyChanged("Description");
            }
        }

        public RectInt Position
        {
            get { return _position; }
            set
            {
                _position = value;
                OnPropertyChanged("Position");
            }
        }

        public bool IsActiveCell
        {
            get { return _isActiveCell; }
            set
            {
                _isActiveCell = value;
                OnPropertyChanged("IsActiveCell");
            }
        }

        public override void UpdateLayout()
        {
            base.UpdateLayout();

            // Assigning through the setter also raises a Position notice.
            Position = Sheet.ViewportMapping.ToDevice(Cell.Position);
        }

        public override string Description
        {
            // Formats the left and top offsets in inches with two decimals, e.g. offsets of 1.5
            // and 0.25 give "1.50in ,0.25in".
            get { return _cell.Position.Left.Inches.ToString("F2") + "in ," + _cell.Position.Top.Inches.ToString("F2") + "in"; }
        }

        public override IUniformId UniformId => Sheet.UniformId.CreateChildId(FormsetUniformIdAxis.ElementView, _cell.SheetUniqueId);
    }
}
