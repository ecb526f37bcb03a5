/*
 * Groups positioned-cell changes into an optional list of collection actions and an optional list
 * of per-cell presentation changes. Both start Empty.
 */
namespace Sollavo.Runtime.Presentation.Delta {
	using System.Runtime.Serialization;
	using Sollavo.Core;

	[DataContract]
	public class PositionedCellDelta {
		[DataMember(Order=1)]
		public Optional<PositionedCellCollectionChange[]> CollectionChanges { get; set; }
		[DataMember(Order=2)]
		public Optional<PositionedCellPresentationDelta[]> CellChanges { get; set; }

		public PositionedCellDelta() {
			Empty();
		}

		/// <summary>
		/// Resets both arrays to Empty and returns this for chaining.
		/// </summary>
		public PositionedCellDelta Empty() {
			CollectionChanges = Optional<PositionedCellCollectionChange[]>.Empty;
			CellChanges = Optional<PositionedCellPresentationDelta[]>.Empty;
			return this;
		}
    }
}
