/*
 * Holds a text-format change made of eight Optional attributes: the constructor marks each one
 * unchanged, callers set values through the properties, and the Clear methods mark single
 * attributes as removed.
 */
namespace Sollavo.Runtime.Presentation.Delta {
	using System.Runtime.Serialization;
	using Sollavo.Core;
	using Sollavo.Core.Layout;

	/// <summary>
	/// Text formatting change. Each attribute is either unchanged (Empty), cleared (null) or set.
	/// </summary>
	[DataContract]
	public class TextFormatDelta {
		/// <summary>
		/// Every attribute starts Empty, so a new record changes nothing until a property is
		/// assigned or a Clear method is called.
		/// </summary>
		public TextFormatDelta() {
			Weight = Optional<int>.Empty;
			Size = Optional<Dimension>.Empty;
			Family = Optional<string>.Empty;
			Italic = Optional<bool>.Empty;
			Underline = Optional<bool>.Empty;
			Strikethrough = Optional<bool>.Empty;
			Stretch = Optional<int>.Empty;
			TextColor = Optional<Color>.Empty;
		}

		/// <summary>
		/// The Order values give each attribute a fixed position in the data contract, from 1 for
		/// Weight to 8 for TextColor.
		/// </summary>
		[DataMember(Order=1)]
		public Optional<int> Weight { get; set; }
		[DataMember(Order=2)]
		public Optional<Dimension> Size { get; set; }
		[DataMember(Order=3)]
		public Optional<string> Family { get; set; }
		[DataMember(Order=4)]
		public Optional<bool> Italic { get; set; }
		[DataMember(Order=5)]
		public Optional<bool> Underline { get; set; }
		[DataMember(Order=6)]
		public Optional<bool> Strikethrough { get; set; }
		[DataMember(Order=7)]
		public Optional<int> Stretch { get; set; }
		[DataMember(Order=8)]
		public Optional<Color> TextColor { get; set; }

		/// <summary>
		/// The Clear methods write a null Optional, which means cleared. This differs from Empty,
		/// which leaves the attribute unchanged.
		/// </summary>
		public void ClearWeight() {
			Weight = Optional.CreateNull<int>();
		}

		public void ClearSize() {
			Size = Optional.CreateNull<Dimension>();
		}

		public void ClearFamily() {
			Family = Optional.CreateNull<string>();
		}

		public void ClearItalic() {
			Italic = Optional.CreateNull<bool>();
		}

		public void ClearUnderline() {
			Underline = Optional.CreateNull<bool>();
		}

		public void ClearStrikethrough() {
			Strikethrough = Optional.CreateNull<bool>();
		}

		public void ClearStretch() {
			Stretch = Optional.CreateNull<int>();
		}

		/// <summary>
		/// Like the other Clear methods, this overwrites any value set earlier, and assigning
		/// TextColor afterward replaces the null again.
		/// </summary>
		public void ClearTextColor() {
			TextColor = Optional.CreateNull<Color>();
		}
	}
}
