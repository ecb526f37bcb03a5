/*
 * Carries optional row height and hidden changes, both Empty on construction. ToRowFormat turns
 * the delta into a concrete RowFormat.
 */
namespace Sollavo.Runtime.Presentation.Delta {
	using System.Runtime.Serialization;
	using Sollavo.Core;
	using Sollavo.Core.Layout;

	[DataContract]
	public class RowFormatDelta {
		public RowFormatDelta() {
			Height = Optional<Dimension>.Empty;
			Hidden = Optional<bool>.Empty;
		}

		[DataMember(Order=1)]
		public Optional<Dimension> Height { get; set; }
		[DataMember(Order=2)]
		public Optional<bool> Hidden { get; set; }

		/// <summary>
		/// Applies this delta over RowFormat.Default.
		/// </summary>
		public RowFormat ToRowFormat() {
			return RowFormat.Default.Apply(this);
		}
	}
}
