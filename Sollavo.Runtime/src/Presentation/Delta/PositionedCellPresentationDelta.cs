/*
 * Extends a cell presentation delta with an optional graphic type and an optional rectangle
 * position, for cells placed freely rather than in the matrix.
 */
namespace Sollavo.Runtime.Presentation.Delta {
	using System.Runtime.Serialization;
	using Sollavo.Core;
	using Sollavo.Core.Layout;

	[DataContract]
	public class PositionedCellPresentationDelta : CellPresentationDelta {
		[DataMember(Order=1)]
		public Optional<GraphicType> GraphicType { get; set; }
		[DataMember(Order=2)]
		public Optional<RectDimension> Position { get; set; }

		public PositionedCellPresentationDelta() {
			Empty();
		}

		/// <summary>
		/// Hides the base Empty, calling it first and then resetting the two members added here.
		/// Through a base reference, only the inherited members are reset.
		/// </summary>
		public new PositionedCellPresentationDelta Empty() {
			base.Empty();
			GraphicType = Optional<GraphicType>.Empty;
			Position = Optional<RectDimension>.Empty;
			return this;
		}
    }
}
