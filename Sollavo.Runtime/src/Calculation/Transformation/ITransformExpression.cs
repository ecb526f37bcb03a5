/*
 * Computes one runtime value from any number of source values.
 */
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Transformation
{
    public interface ITransformExpression
    {
        RuntimeValue Execute( params RuntimeValue[] sourceValues );
    }
}
