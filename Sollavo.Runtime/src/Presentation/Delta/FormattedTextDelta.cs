/*
 * Pairs an optional text change with an optional span-based formatting change. Empty resets both
 * and returns this.
 */
namespace Sollavo.Runtime.Presentation.Delta {
	using System.Runtime.Serialization;
	using Sollavo.Core;

	[DataContract]
	public class FormattedTextDelta {
		[DataMember(Order=1)]
		public Optional<string> Text { get; set; }
		/// <summary>
		/// Formatting changes are given as spans of TextFormatDelta over the text.
		/// </summary>
		[DataMember(Order=2)]
		public Optional<SpansDelta<TextFormatDelta>> Formatting { get; set; }

		public FormattedTextDelta() {
			Empty();
		}

		public FormattedTextDelta Empty() {
			Text = Optional<string>.Empty;
			Formatting = Optional<SpansDelta<TextFormatDelta>>.Empty;
			return this;
		}
    }
}
