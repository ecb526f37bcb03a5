/*
 * Carries an optional value format type and an optional format string. Fluent With methods turn a
 * null argument into a null Optional, which is distinct from Empty.
 */
namespace Sollavo.Runtime.Presentation.Delta {
	using System.Runtime.Serialization;
	using Sollavo.Core;
	using Sollavo.Runtime.Calculation.Formatting;

	[DataContract]
	public class ValueFormatDelta {
		public ValueFormatDelta() {
			Empty();
		}

		[DataMember(Order=1)]
		public Optional<ValueFormatType> ValueFormatType { get; set; }
		[DataMember(Order=2)]
		public Optional<string> Format { get; set; }

		/// <summary>
		/// Resets both members to Empty and returns this; the constructor relies on it.
		/// </summary>
		public ValueFormatDelta Empty() {
			ValueFormatType = Optional<ValueFormatType>.Empty;
			Format = Optional<string>.Empty;
			return this;
		}

		/// <summary>
		/// A null fmtType is stored as a null Optional, marking the type as explicitly null rather
		/// than unset. The method returns this for chaining.
		/// </summary>
		public ValueFormatDelta WithValueFormatType(ValueFormatType? fmtType) {
			ValueFormatType = fmtType == null ? Optional.CreateNull<ValueFormatType>() : Optional.Create(fmtType.Value);
			return this;
		}

		/// <summary>
		/// Only null becomes a null Optional; an empty string is wrapped as a value like any other
		/// string.
		/// </summary>
		public ValueFormatDelta WithFormat(string format) {
			Format = format == null ? Optional.CreateNull<string>() : Optional.Create(format);
			return this;
		}
	}
}
