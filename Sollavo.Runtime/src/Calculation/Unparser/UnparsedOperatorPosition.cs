/*
 * Operator text placement: prefix, first or later infix, or postfix.
 */
namespace Sollavo.Runtime.Calculation.Unparser
{
    public enum UnparsedOperatorPosition
    {
        PreFix,

        FirstInFix,

        SubsequentInFix,

        PostFix
    }
}
