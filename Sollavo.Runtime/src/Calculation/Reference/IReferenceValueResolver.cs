/*
 * Resolves an IReference into one of several shapes: a single value, a sequence with or without
 * matrix positions, a matrix, cell data, or a cell's uniform id. Each method follows the Try
 * pattern, returning a bool and giving its result through an out parameter.
 */
using System.Collections.Generic;

using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;

using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Reference
{
    public interface IReferenceValueResolver
    {
        bool TryResolveToValue( IReference reference, out Variant result );
        bool TryResolveToEnumerable( IReference reference, out IEnumerable<Variant> result );
        /// <summary>
        /// missingItemHandling decides how absent items are treated, and each item comes with its
        /// matrix position.
        /// </summary>
        bool TryResolveToEnumerable( IReference reference, MissingItemHandling missingItemHandling, out IEnumerable<IItemWithMatrixPos<Variant>> result );
        bool TryResolveToMatrix( IReference reference, out IMatrix<Variant> result );

        bool TryResolveToCellData( IReference reference, out ICellData slot );
        bool TryResolveToCellUniformId( IReference reference, out UniformIds.IUniformId result, bool resolveMatrixRangeToFirstCell );
    }
}
