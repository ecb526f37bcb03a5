/*
 * A generic parser from TInput to TOutput, variant in both type parameters.
 */
namespace Sollavo.Runtime.Calculation.Parser
{
    public interface IParser<in TInput, out TOutput>
    {
        TOutput Parse( TInput source );
    }
}
