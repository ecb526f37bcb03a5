/*
 * One span of a value of type T. Start, Length and End are set independently by the caller.
 */
namespace Sollavo.Runtime.Presentation.Delta {
	using System.Runtime.Serialization;

	[DataContract]
	public class SpanDelta<T> {
		[DataMember(Order=1)]
		public int Start { get; set; }
		[DataMember(Order=2)]
		public int Length { get; set; }
		[DataMember(Order=3)]
		public int End { get; set; }
		[DataMember(Order=4)]
		public T Value { get; set; }
    }
}
