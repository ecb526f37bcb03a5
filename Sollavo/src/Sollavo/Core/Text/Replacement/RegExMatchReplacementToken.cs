using System.Text.RegularExpressions;

namespace Sollavo.Core.Text.Replacement
{
	/// <summary>
	/// A token read from a match of TokenReplacement's pattern, ${dispatch.name,alignment:format}.
	/// </summary>
	public class RegExMatchReplacementToken : IToken
	{
		public RegExMatchReplacementToken(Match match)
		{
			DispatchName = match.Groups["dispatchName"].Value;
			TokenName = match.Groups["tokenName"].Value;
			AlignmentSpecifier = match.Groups["alignment"].Value;
			FormatString = match.Groups["formatString"].Value;
			MatchText = match.Value;
			MatchStart = match.Index;
			MatchLength = match.Length;
		}

		public string DispatchName { get; }

		public string TokenName { get; }

		/// <summary>
		/// The alignment with its comma, such as ",-10", or empty.
		/// </summary>
		public string AlignmentSpecifier { get; }

		/// <summary>
		/// The format with its colon, such as ":yyyy", or empty.
		/// </summary>
		public string FormatString { get; }

		public string MatchText { get; }

		public int MatchStart { get; }

		public int MatchLength { get; }

		/// <summary>
		/// The token's alignment and format as a composite format item for the value, such as
		/// "{0,-10:yyyy}".
		/// </summary>
		public string StandardFormatString => "{0" + AlignmentSpecifier + FormatString + "}";

		public override string ToString() => MatchText;
	}
}
