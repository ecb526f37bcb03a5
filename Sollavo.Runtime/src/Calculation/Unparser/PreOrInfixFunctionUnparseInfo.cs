/*
 * Renders a symbol before a lone argument, as in -a, or between arguments when there are several,
 * as in a+b. Nothing is written after the last argument.
 */
using System;

namespace Sollavo.Runtime.Calculation.Unparser
{
    public class PreOrInFixFunctionUnparseInfo : IFunctionUnparseInfo
    {
        private readonly string _symbol;
        public PreOrInFixFunctionUnparseInfo(string symbol)
        {
            _symbol = symbol;
        }

        public string UnparsedText(UnparsedOperatorPosition pos, int indexOfNextArgument, int numArguments)
        {
            switch (pos)
            {
                case UnparsedOperatorPosition.PreFix:
                    // When there is not exactly one argument, this falls back to the empty postfix
                    // text, so a+b gets no leading symbol and zero arguments give empty text.
                    return numArguments == 1 ? _symbol : UnparsedText(UnparsedOperatorPosition.PostFix, indexOfNextArgument, numArguments);
                case UnparsedOperatorPosition.FirstInFix:
                case UnparsedOperatorPosition.SubsequentInFix:
                    return numArguments > 1 ? _symbol : UnparsedText(UnparsedOperatorPosition.PostFix, indexOfNextArgument, numArguments);
                case UnparsedOperatorPosition.PostFix:
                    return "";
                default:
                    throw new ArgumentOutOfRangeException("pos");
            }
        }
    }
}
