/*
 * Represents a selected rectangular range of matrix cells. Assigning Range recomputes the
 * on-screen rectangle from the sheet layout and notifies Range and Description listeners. The same
 * class also serves as the active-cell marker when IsActiveCell is set. The four direction
 * properties give the next visible position from the range, using Cell1 for up and left and Cell2
 * for right and down.
 */
using System;
using Sollavo.Core;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    public class SelectedRangeViewModel : SelectedItemViewModel
    {
        private MatrixRange _range;
        private RectInt _position;
        private bool _isActiveCell;


        public SelectedRangeViewModel(SheetViewModel sheet)
            : base(sheet)
        {
        }


        public MatrixRange Range
        {
            get { return _range; }
            set
            {
                _range = value;
                UpdateLayout();
                OnPropertyChanged("Range");
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Looks up the view position id of Cell1, which also keys this item's UniformId.
        /// </summary>
        public ViewPosId HeadCellViewPosId()
        {
            return this.Sheet.SheetLayout.GetViewPosId(_range.Cell1);
        }

        public override bool IntersectsRange(MatrixRange range)
        {
            return Range.Intersects(range);
        }

        public override void UpdateLayout()
        {
            base.UpdateLayout();

            // Uses the sheet layout's matrix-to-screen mapping, unlike positioned cells, which use
            // the viewport mapping; the setter raises a Position notice.
            Position = Sheet.SheetLayout.MatrixRangeToScreenLocation(Range);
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

        public override string Description
        {
            get
            {
                // The active-cell marker shows just Cell1's text, while a normal selection shows
                // the whole range's text.
                if (_isActiveCell)
                    return _range.Cell1.ToString();

                return _range.ToString();
            }
        }

        public override IUniformId UniformId => Sheet.UniformId.CreateChildId(FormsetUniformIdAxis.ElementView, HeadCellViewPosId());

        public MatrixPos ToRight => Sheet.SheetLayout.GetNextVisiblePosInDirection(_range.Cell2, MatrixDirection.Right);

        public MatrixPos Above => Sheet.SheetLayout.GetNextVisiblePosInDirection(_range.Cell1, MatrixDirection.Up);

        public MatrixPos Below => Sheet.SheetLayout.GetNextVisiblePosInDirection(_range.Cell2, MatrixDirection.Down);

        public MatrixPos ToLeft => Sheet.SheetLayout.GetNextVisiblePosInDirection(_range.Cell1, MatrixDirection.Left);
    }
}
