/*
 * Extends a cell presentation delta with the cell's matrix position and optional column format,
 * row format and merged range changes. Empty resets both levels.
 */
namespace Sollavo.Runtime.Presentation.Delta {
	using System.Runtime.Serialization;
	using Sollavo.Core;
	using Sollavo.Core.Matrix;

	[DataContract]
	public class MatrixCellPresentationDelta : CellPresentationDelta {
		[DataMember(Order=1)]
		public MatrixPos CellPosition { get; set; }
		[DataMember(Order=2)]
		public Optional<ColFormatDelta> ColFormat { get; set; }
		[DataMember(Order=3)]
		public Optional<RowFormatDelta> RowFormat { get; set; }
		[DataMember(Order=4)]
		public Optional<MatrixRange> MergedRange { get; set; }

		/// <summary>
		/// The base constructor has already emptied the inherited members; this call resets them
		/// again and sets the members declared here.
		/// </summary>
		public MatrixCellPresentationDelta() {
			Empty();
		}

		/// <summary>
		/// Hides the base Empty rather than overriding it. Through a CellPresentationDelta
		/// reference, only the base members are reset and CellPosition is left unchanged.
		/// </summary>
		public new MatrixCellPresentationDelta Empty() {
			base.Empty();

			// A new or reset instance is positioned at MatrixPos.InvalidCell until a position is
			// assigned.
			CellPosition = MatrixPos.InvalidCell;
			ColFormat = Optional<ColFormatDelta>.Empty;
			RowFormat = Optional<RowFormatDelta>.Empty;
			MergedRange = Optional<MatrixRange>.Empty;
			return this;
		}
    }
}
