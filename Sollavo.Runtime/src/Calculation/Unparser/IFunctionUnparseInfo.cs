/*
 * Gives the operator text for one position in a function's unparsed form.
 */
namespace Sollavo.Runtime.Calculation.Unparser
{
    public interface IFunctionUnparseInfo
    {
        string UnparsedText( UnparsedOperatorPosition pos, int index, int numArguments );
    }
}
