/*
 * Base delta that carries only an optional graphic type, which starts Empty.
 */
namespace Sollavo.Runtime.Presentation.Delta {
	using System.Runtime.Serialization;
	using Sollavo.Core;

	[DataContract]
	public class GraphicDelta {
		public GraphicDelta() {
			GraphicType = Optional<GraphicType>.Empty;
		}

		[DataMember(Order=1)]
		public Optional<GraphicType> GraphicType { get; set; }
	}
}
