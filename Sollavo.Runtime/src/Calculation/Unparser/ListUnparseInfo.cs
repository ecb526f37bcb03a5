/*
 * Renders every argument inside one open and close pair with the delimiter between them. With the
 * defaults, a, b and c give (a,b,c), and zero arguments give ().
 */
using System;

namespace Sollavo.Runtime.Calculation.Unparser
{
    public class ListUnparseInfo : IFunctionUnparseInfo
    {
        private readonly string _prefix;
        private readonly string _delimiter;
        private readonly string _suffix;

        public ListUnparseInfo(string prefix, string delimiter, string suffix)
        {
            _prefix = prefix;
            _delimiter = delimiter;
            _suffix = suffix;
        }

        public string UnparsedText(UnparsedOperatorPosition pos, int indexOfNextArgument, int numArguments)
        {
            switch (pos)
            {
                case UnparsedOperatorPosition.PreFix:
                    return _prefix;
                case UnparsedOperatorPosition.FirstInFix:
                // The first separator and later separators are the same text, unlike the indexer,
                // whose first infix piece is its opening bracket.
                case UnparsedOperatorPosition.SubsequentInFix:
                    return _delimiter;
                case UnparsedOperatorPosition.PostFix:
                    return _suffix;
                default:
                    throw new ArgumentOutOfRangeException("pos");
            }
        }
    }
}
