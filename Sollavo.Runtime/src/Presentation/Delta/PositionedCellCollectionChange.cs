/*
 * Pairs a DeltaAction with the integer id of the positioned cell it applies to.
 */
namespace Sollavo.Runtime.Presentation.Delta {
	using System.Runtime.Serialization;
	using Sollavo.Core;

	[DataContract]
	public class PositionedCellCollectionChange {
		[DataMember(Order=1)]
		public DeltaAction Action { get; set; }
		[DataMember(Order=2)]
		public int CellId { get; set; }
    }
}
