/*
 * A named extension that writes a reference as text for a context, optionally through a context
 * adjuster.
 */
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Reference
{
    public interface IReferenceUnparserExtender
    {
        string Name { get; }
        string UnparseReference( INavigableByUniformId context, IReference reference, IUnparseContextAdjuster contextAdjuster = null );
    }
}
