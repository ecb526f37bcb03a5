/*
 * Creates Variant values from each supported primitive and runtime type, with one overload per
 * source type, extending the core IVariantFactory.
 */
using System;

using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values
{
    public interface IRuntimeVariantFactory : IVariantFactory
    {
        /// <summary>
        /// The double and int overloads are distinct, so an int argument binds to CreateValue(int)
        /// rather than CreateValue(double).
        /// </summary>
        Variant CreateValue( double value );
        Variant CreateValue( int value );
        Variant CreateValue( bool value );
        Variant CreateValue( string value );
        Variant CreateValue( Guid value );
        Variant CreateValue( DateTime value );
        Variant CreateValue( decimal value );
        Variant CreateValue( byte[] value );
        Variant CreateValue( EnhancedValue pair );
        Variant CreateValue( AppDefinedValue value );
        Variant CreateValue( CalcValueError value );
        Variant CreateValue( IReference reference );
        Variant CreateValue( RuntimeLambda lambda );

        Variant CreateValue( IValueArray value );
        Variant CreateValue( ICellDataArray value );
        /// <summary>
        /// Wraps a position within a cell data array, the same pair IValueArrayRef exposes through
        /// Array and ReferencedPosition.
        /// </summary>
        Variant CreateValue( ICellDataArray value, MatrixPos position );
    }
}
