/*
 * Describes a set of per-cell presentation changes, with each kind of change wrapped in an
 * Optional. The constructor runs Empty, so every member starts Empty. MatrixCellPresentationDelta
 * and PositionedCellPresentationDelta build on this class, and their own Empty methods call this
 * one first.
 */
namespace Sollavo.Runtime.Presentation.Delta {
	using System.Runtime.Serialization;
	using Sollavo.Core;
	using Sollavo.Core.Matrix;

	[DataContract]
	public class CellPresentationDelta {
		/// <summary>
		/// The Order values fix the sequence in which the data contract serializer writes these
		/// members.
		/// </summary>
		[DataMember(Order=1)]
		public Optional<CellFormatDelta> CellFormat { get; set; }
		[DataMember(Order=2)]
		public Optional<TextFormatDelta> TextFormat { get; set; }
		[DataMember(Order=3)]
		public Optional<ValueFormatDelta> ValueFormat { get; set; }
		[DataMember(Order=4)]
		public Optional<int> TabOrder { get; set; }
		[DataMember(Order=5)]
		public Optional<CellPresentationLockState> LockState { get; set; }
		[DataMember(Order=6)]
		public Optional<FormattedTextDelta> FormattedText { get; set; }
		[DataMember(Order=7)]
		public Optional<MatrixPos> BoundCell { get; set; }
		[DataMember(Order=8)]
		public Optional<int> PresentationGroupId { get; set; }

		public CellPresentationDelta() {
			Empty();
		}

		/// <summary>
		/// Sets all eight members back to Empty. It returns this, so a reset can be chained with
		/// further assignments.
		/// </summary>
		public CellPresentationDelta Empty() {
			CellFormat = Optional<CellFormatDelta>.Empty;
			TextFormat = Optional<TextFormatDelta>.Empty;
			ValueFormat = Optional<ValueFormatDelta>.Empty;
			TabOrder = Optional<int>.Empty;
			LockState = Optional<CellPresentationLockState>.Empty;
			FormattedText = Optional<FormattedTextDelta>.Empty;
			BoundCell = Optional<MatrixPos>.Empty;
			PresentationGroupId = Optional<int>.Empty;
			return this;
		}
    }
}
