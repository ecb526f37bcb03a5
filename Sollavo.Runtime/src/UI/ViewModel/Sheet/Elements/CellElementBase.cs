/*
 * Shared base for elements drawn over a laid-out sheet cell. It holds the laid-out cell and
 * exposes its presentation, format, bound cell and bound element. It runs a fixed display update:
 * position and size come from the cell, then the subclass's CellUpdateForDisplay runs, then
 * BoundCellUpdated.
 */
namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements
{
    using Calculation.Values;
    using Presentation;
    using Presentation.Layout;
    using Structure.Forms;

    public abstract class CellElementBase : RectangleElement, ISupportsTabNavigation
    {
        protected CellElementBase(SheetViewModel sheet, ILayedOutCell layedOutCell)
            : base(sheet)
        {
            LayedOutCell = layedOutCell;
        }

        /// <summary>
        /// Can be replaced later through UpdateLayedOutCell, so the getters below always read from
        /// the current laid-out cell.
        /// </summary>
        protected ILayedOutCell LayedOutCell { get; private set; }

        #region ISupportsTabNavigation

        public int TabOrder
        {
            get
            {
                return LayedOutCell.CellPresentation.TabOrder;
            }
        }

        public SheetViewModelElement Element
        {
            get
            {
                return this;
            }
        }
        #endregion

        public ICellPresentation CellPresentation
        {
            get
            {
                return LayedOutCell.CellPresentation;
            }
        }

        public ICellFormat CellFormat
        {
            get
            {
                return LayedOutCell.CellPresentation.CellFormat;
            }
        }

        public ICell BoundCell
        {
            get
            {
                return LayedOutCell.BoundCell;
            }
        }

        public IRuntimeElement BoundElement
        {
            get
            {
                return LayedOutCell.BoundElement;
            }
        }

        public virtual bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsActiveCell 
        { 
            get
            {
                return _isActiveCell;
            }
            set
            {
                _isActiveCell = value;
                OnPropertyChanged( "IsActiveCell" );
            }
        }

        /// <summary>
        /// Replacing the laid-out cell reruns the display update against the new one straight away.
        /// </summary>
        public virtual void UpdateLayedOutCell( ILayedOutCell layedOutCell )
        {
            LayedOutCell = layedOutCell;
            UpdateForDisplay();
        }

        /// <summary>
        /// Subclasses extend this with their own notifications. It also runs at the end of every
        /// display update.
        /// </summary>
        public virtual void BoundCellUpdated()
        {
            OnPropertyChanged( "IsReadOnly" );
        }

        /// <summary>
        /// Sealed so that this order holds for all subclasses. CellUpdateForDisplay runs after the
        /// base geometry is set, so any offsets and sizes a subclass applies replace the cell's
        /// values.
        /// </summary>
        protected sealed override void UpdateForDisplay()
        {
            // Without a laid-out cell nothing is updated, not even the base class state.
            if ( LayedOutCell == null )
            {
                return;
            }

            base.UpdateForDisplay();

            Left = LayedOutCell.ScreenLocation.Left;
            Top = LayedOutCell.ScreenLocation.Top;
            // Text centred across cells or wrapped text takes the text rectangle's width, which
            // can differ from the cell's own width.
            if ( LayedOutCell.HorizontalAlignment == HorizontalAlignment.CenterAcrossCells || LayedOutCell.WordWrap )
            {
                Width = LayedOutCell.TextRect.Width;
            }
            else
            {
                Width = LayedOutCell.ScreenLocation.Width;
            }
            Height = LayedOutCell.ScreenLocation.Height;

            CellUpdateForDisplay();
            BoundCellUpdated();
        }


        abstract protected void CellUpdateForDisplay();


        private bool _isActiveCell;
    }
}
