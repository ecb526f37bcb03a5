/*
 * Adds an optional rectangle position to the formatted text delta, for free-standing text.
 */
namespace Sollavo.Runtime.Presentation.Delta {
	using System.Runtime.Serialization;
	using Sollavo.Core;
	using Sollavo.Core.Layout;

	[DataContract]
	public class TextPresentationDelta : FormattedTextDelta {
		/// <summary>
		/// The base constructor runs first and leaves Text and Formatting Empty; only Position is
		/// set here.
		/// </summary>
		public TextPresentationDelta() {
			Position = Optional<RectDimension>.Empty;
		}

		[DataMember(Order=1)]
		public Optional<RectDimension> Position { get; set; }
    }
}
