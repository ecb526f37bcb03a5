/*
 * Supplies the text around call-style arguments: with a symbol, NAME( goes before the first
 * argument, commas go between arguments and ) goes after, as in NAME(a,b).
 */
using System;

namespace Sollavo.Runtime.Calculation.Unparser
{
    public class FunctionCallUnparseInfo : IFunctionUnparseInfo
    {
        private readonly string _symbol;

        public FunctionCallUnparseInfo(string symbol)
        {
            _symbol = symbol;
        }

        public string UnparsedText(UnparsedOperatorPosition pos, int indexOfNextArg, int numArguments)
        {
            // With no symbol, the first argument is the callee itself, so arguments f, x and y
            // give f(x,y). The close is "()" when f is the only argument, giving f().
            if (string.IsNullOrEmpty(_symbol))
            {
                switch (pos)
                {
                    case UnparsedOperatorPosition.PreFix:
                    case UnparsedOperatorPosition.FirstInFix:
                    case UnparsedOperatorPosition.SubsequentInFix:
                        // This switches on the argument index rather than the position, because
                        // the first argument has no opening text and the parenthesis comes before
                        // the second argument.
                        switch (indexOfNextArg)
                        {
                            case 0:
                                return "";
                            case 1:
                                return "(";
                            default:
                                return ",";
                        }
                    case UnparsedOperatorPosition.PostFix:
                        return numArguments == 1 ? "()" : ")";
                    default:
                        throw new ArgumentOutOfRangeException("pos");
                }
            }

            switch (pos)
            {
                case UnparsedOperatorPosition.PreFix:
                    return _symbol + "(";
                case UnparsedOperatorPosition.FirstInFix:
                    return ",";
                case UnparsedOperatorPosition.SubsequentInFix:
                    return ",";
                case UnparsedOperatorPosition.PostFix:
                    return ")";
                default:
                    throw new ArgumentOutOfRangeException("pos");
            }
        }
    }
}
