using System.Collections.Generic;
using Sollavo.Core.Collections.Spans;

namespace Sollavo.Runtime.Presentation
{
	/// <summary>
	/// Somewhat a specialization of ISpans to apply and contain formats at character positions values.
	/// </summary>
	/// <typeparam name="TFormat"></typeparam>
	public interface IFormatSpans<TFormat> : ISpans<TFormat>
	{
		/// <summary>
		/// Applies the given format into the character positions indicated (inclusive start inclusive end)
		/// </summary>
		/// <param name="start"></param>
		/// <param name="end"></param>
		/// <param name="format"></param>
		void ApplyFormat(int start, int end, TFormat format);

		/// <summary>
		/// Applies all the formats in the given span, collapses any that are identical and returns
		/// the result. Start / End should align with the character position in the given ranges.
		/// </summary>
		/// <param name="start"></param>
		/// <param name="end"></param>
		/// <returns></returns>
		TFormat GetCombinedFormat(int start, int end);

		/// <summary>
		/// Enumerates distinct span formats for the given range. If end is not specified indicates to the calling object that
		/// the caller wants all ranges from start to rangeEnd.
		/// </summary>
		/// <param name="start"></param>
		/// <param name="end"></param>
		/// <returns></returns>
		IEnumerable<TFormat> GetFormats(int start, int end = -1);
	}
}
