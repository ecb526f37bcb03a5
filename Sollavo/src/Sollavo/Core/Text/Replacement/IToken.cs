/*
 * Describes one matched token: its names, alignment and format parts, and the matched text with
 * its start and length.
 */
namespace Sollavo.Core.Text.Replacement
{
    public interface IToken
    {
        string DispatchName { get; }
        string TokenName { get; }
        string AlignmentSpecifier { get; }
        string FormatString { get; }
        string MatchText { get; }
        int MatchStart { get; }
        int MatchLength { get; }
        string StandardFormatString { get; }
    }
}
