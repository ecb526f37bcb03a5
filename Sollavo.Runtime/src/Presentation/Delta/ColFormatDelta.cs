/*
 * Carries optional column width and hidden changes. Fluent With methods set them, and ToColFormat
 * turns the delta into a concrete ColFormat.
 */
namespace Sollavo.Runtime.Presentation.Delta {
	using System.Runtime.Serialization;
	using Sollavo.Core;
	using Sollavo.Core.Layout;

	[DataContract]
	public class ColFormatDelta {
		[DataMember(Order=1)]
		public Optional<Dimension> Width { get; set; }
		[DataMember(Order=2)]
		public Optional<bool> Hidden { get; set; }

		public ColFormatDelta() {
			Empty();
		}

		public ColFormatDelta Empty() {
			Width = Optional<Dimension>.Empty;
			Hidden = Optional<bool>.Empty;
			return this;
		}

		/// <summary>
		/// Applies this delta over ColFormat.Default, so the result starts from the default column
		/// format.
		/// </summary>
		public ColFormat ToColFormat() {
			return ColFormat.Default.Apply(this);
		}

		/// <summary>
		/// Passing null stores a null Optional rather than Empty, so WithWidth(null) differs from a
		/// fresh instance whose Width is Empty. The method returns this for chaining.
		/// </summary>
		public ColFormatDelta WithWidth(Dimension? width) {
			Width = width == null ? Optional.CreateNull<Dimension>() : Optional.Create(width.Value);
			return this;
		}

		public ColFormatDelta WithHidden(bool? hidden) {
			Hidden = hidden == null ? Optional.CreateNull<bool>() : Optional.Create(hidden.Value);
			return this;
		}
	}
}
