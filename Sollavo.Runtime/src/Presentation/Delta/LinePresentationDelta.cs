/*
 * Describes optional changes to a line's endpoints, width and color, on top of the GraphicType
 * inherited from GraphicDelta. Each of them starts Empty.
 */
namespace Sollavo.Runtime.Presentation.Delta {
	using System.Runtime.Serialization;
	using Sollavo.Core;
	using Sollavo.Core.Layout;

	[DataContract]
	public class LinePresentationDelta : GraphicDelta {
		public LinePresentationDelta() {
			From = Optional<PointDimension>.Empty;
			To = Optional<PointDimension>.Empty;
			Width = Optional<Dimension>.Empty;
			Color = Optional<Color>.Empty;
		}

		/// <summary>
		/// Order numbering restarts at 1 because the data contract serializer writes base-class
		/// members before derived ones.
		/// </summary>
		[DataMember(Order=1)]
		public Optional<PointDimension> From { get; set; }
		[DataMember(Order=2)]
		public Optional<PointDimension> To { get; set; }
		[DataMember(Order=3)]
		public Optional<Dimension> Width { get; set; }
		[DataMember(Order=4)]
		public Optional<Color> Color { get; set; }
	}
}
