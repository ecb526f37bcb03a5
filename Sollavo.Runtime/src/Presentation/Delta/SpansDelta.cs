/*
 * A set of span changes over the range Start to End, with a count and the spans themselves.
 */
namespace Sollavo.Runtime.Presentation.Delta {
	using System.Runtime.Serialization;

	[DataContract]
	public class SpansDelta<T> {
		/// <summary>
		/// Whether the existing spans were cleared, alongside any spans this delta carries.
		/// </summary>
		[DataMember(Order=1)]
		public bool WasCleared { get; set; }
		[DataMember(Order=2)]
		public int Start { get; set; }
		[DataMember(Order=3)]
		public int End { get; set; }
		[DataMember(Order=4)]
		public int SpanCount { get; set; }
		[DataMember(Order=5)]
		public SpanDelta<T>[] Spans { get; set; }
    }
}
