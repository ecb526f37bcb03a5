/*
 * Renders a symbol after a lone argument, as in 5%, or between arguments when there are several,
 * as in a&b. Nothing is written before the first argument.
 */
using System;

namespace Sollavo.Runtime.Calculation.Unparser
{
    public class PostOrInFixFunctionUnparseInfo : IFunctionUnparseInfo
    {
        private readonly string _symbol;

        public PostOrInFixFunctionUnparseInfo(string symbol)
        {
            _symbol = symbol;
        }

        public string UnparsedText(UnparsedOperatorPosition pos, int indexOfNextArgument, int numArguments)
        {
            switch (pos)
            {
                case UnparsedOperatorPosition.FirstInFix:
                case UnparsedOperatorPosition.SubsequentInFix:
                    // With one argument no separator is needed, so this falls back to the empty
                    // prefix text. The same fallback drops the trailing symbol when there are
                    // several arguments.
                    return numArguments > 1 ? _symbol : UnparsedText(UnparsedOperatorPosition.PreFix, indexOfNextArgument, numArguments);
                case UnparsedOperatorPosition.PostFix:
                    return numArguments == 1 ? _symbol : UnparsedText(UnparsedOperatorPosition.PreFix, indexOfNextArgument, numArguments);
                case UnparsedOperatorPosition.PreFix:
                    return "";
                default:
                    throw new ArgumentOutOfRangeException("pos");
            }
        }
    }
}
