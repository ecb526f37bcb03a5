using Sollavo.Runtime.Calculation.Formatting;

namespace Sollavo.Runtime.Presentation
{
	/// <summary>
	/// Applies formatting to a string and provides an interface to get access to the individual actions on it.
	/// Formattedtext is an object that allows the programmer to manipulate portions of the string contents in a cell. 
	/// </summary>
	public interface IFormattedText
	{
		/// <summary>
		/// The contents of the cell for direct manipulation. All access to the underlying cell is made through the formatted
		/// text object. More advanced usage would require direct manipulation of the FormattedText.Cell.FormattedValue string themselves.
		/// </summary>
		string Text { get; set; }

		/// <summary>
		/// The formatting record controls the application of bold, italic, and strikethrough formatting to the working cell's value string.
		/// </summary>
		IFormatSpans<TextFormat> Formatting { get; }

		/// <summary>
		/// The actual formatted value actions in terms of a formatting record. During the instantiation of a new FormattedText object these
		/// are parsed to build the Text and Formatting.
		/// </summary>
		System.Collections.Generic.IEnumerable<FormatAction> FormattingActions { get; }
	}
}
