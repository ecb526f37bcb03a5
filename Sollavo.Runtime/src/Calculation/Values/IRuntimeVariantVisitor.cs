/*
 * A visitor with one Visit overload per concrete payload: primitives, Guid, DateTime, decimal,
 * byte arrays, enhanced and app-defined values, runtime value lists, errors, references, lambdas
 * and tables. VisitSpecial receives a VariantTypeCode instead of a value. Unlike
 * IRuntimeValueVisitor, it does not derive from IVariantVisitor and has no array overloads.
 * IRuntimeVariantConverter uses it with System.UnusedType as its context.
 */
using System;
using System.Collections.Generic;

using Sollavo.Core.Values;

using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Values.Tables;

namespace Sollavo.Runtime.Calculation.Values
{
    public interface IRuntimeVariantVisitor<in TContext, out TResult>
    {
        TResult VisitSpecial( TContext context, VariantTypeCode specialType );

        TResult Visit( TContext context, double value );
        TResult Visit( TContext context, int value );
        TResult Visit( TContext context, string value );
        TResult Visit( TContext context, bool value );
        TResult Visit( TContext context, Guid value );
        TResult Visit( TContext context, DateTime value );
        TResult Visit( TContext context, EnhancedValue value );
        TResult Visit( TContext context, AppDefinedValue value );
        TResult Visit( TContext context, IEnumerable<RuntimeValue> valueList );
        TResult Visit( TContext context, byte[] value );
        TResult Visit( TContext context, decimal value );
        TResult Visit( TContext context, CalcValueError value );
        TResult Visit( TContext context, IReference value );
        TResult Visit( TContext context, RuntimeLambda value );
        TResult Visit( TContext context, ITable value );
    }
}
