/*
 * Joins the variant type services with both factories and adds visitor dispatch and conversions to
 * runtime kinds. Accept sends a Variant to a visitor, with or without a state. Each ConvertTo
 * method takes a ref gotError flag for reporting a failed conversion.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values
{
    public interface IRuntimeVariantTypeServices : IVariantTypeServices, IVariantFactory, IRuntimeVariantFactory
    {
        TResult Accept<TContext, TResult>( TContext context, Variant value, IRuntimeValueVisitor<TContext, TResult> visitor );
        TResult Accept<TContext, TState, TResult>( TContext context, TState state, Variant value, IRuntimeValueVisitorWithState<TContext, TState, TResult> visitor );

        IReference ConvertToReference( Variant input, ref bool gotError );
        CalcValueError ConvertToCalcValueError( Variant input, ref bool gotError );

        ICellDataArray ConvertToCellDataArray( Variant input, ref bool gotError );
        IValueArrayRef ConvertToArrayRef( Variant input, ref bool gotError );
        IValueArray ConvertToValueArray( Variant input, ref bool gotError );
    }
}
