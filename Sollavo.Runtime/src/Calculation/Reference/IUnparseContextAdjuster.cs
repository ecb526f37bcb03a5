/*
 * Adjusts how a reference is written for a context, returning a Result<string>.
 */
using Sollavo.Core;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Reference
{
    public interface IUnparseContextAdjuster
    {
        Result<string> Adjust( INavigableByUniformId context, IReference reference );
    }
}
