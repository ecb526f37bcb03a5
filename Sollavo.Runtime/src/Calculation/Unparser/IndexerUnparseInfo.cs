/*
 * Renders an indexer: the first argument stands alone and the remaining arguments are bracketed,
 * so a, i and j with the defaults give a[i,j].
 */
using System;

namespace Sollavo.Runtime.Calculation.Unparser
{
    public class IndexerUnparseInfo : IFunctionUnparseInfo
    {
        private readonly string _prefix;
        private readonly string _delimiter;
        private readonly string _suffix;

        public IndexerUnparseInfo(string prefix, string delimiter, string suffix)
        {
            _prefix = prefix;
            _delimiter = delimiter;
            _suffix = suffix;
        }

        public string UnparsedText(UnparsedOperatorPosition pos, int indexOfNextArgument, int numArguments)
        {
            switch (pos)
            {
                // Empty because the indexed value comes first; the opening text is emitted as the
                // first infix piece, after that value.
                case UnparsedOperatorPosition.PreFix:
                    return string.Empty;
                case UnparsedOperatorPosition.FirstInFix:
                    return _prefix;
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
