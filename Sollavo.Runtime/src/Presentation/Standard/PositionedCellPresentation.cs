/*
 * A cell placed by a free rectangle rather than a matrix slot. Position starts as
 * RectDimension.Invalid until a caller sets it, and both Id and SheetUniqueId are derived from it.
 */
using Sollavo.Core.Layout;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Presentation.Standard
{
    internal class PositionedCellPresentation : CellPresentation<RectDimension>, IPositionedCellPresentation
    {
        internal PositionedCellPresentation(SheetPresentation sheet) : base(sheet)
        {
            Position = RectDimension.Invalid;
        }

        public RectDimension Position { get; set; }

        /// <summary>
        /// Recomputed on each read from Position's top and left at full precision under special
        /// kind 2, so it changes whenever Position is reassigned.
        /// </summary>
        public ViewPosId SheetUniqueId => ViewPosId.CreateSpecial(2, Position.Top.FullPrecision, Position.Left.FullPrecision);

        protected override UniformIdAxis GetUniformIdAxis()
        {
            return FormsetUniformIdAxis.PositionedCell;
        }

        public override RectDimension Id => Position;

        public override IHasUniformId GetChild(IUniformIdSegment segment)
        {
            throw new System.NotImplementedException();
        }
    }
}
