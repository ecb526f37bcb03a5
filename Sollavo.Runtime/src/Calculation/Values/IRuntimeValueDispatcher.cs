/*
 * Routes a source value to a visitor and returns the visitor's result.
 */
namespace Sollavo.Runtime.Calculation.Values
{
    public interface IRuntimeValueDispatcher<in TSource, TResult>
    {
        TResult Dispatch<TContext>( TContext context, IRuntimeVariantVisitor<TContext, TResult> visitor, TSource value );
    }
}
