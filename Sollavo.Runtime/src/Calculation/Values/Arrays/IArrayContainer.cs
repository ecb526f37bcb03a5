/*
 * Creates a value array for a uniform id segment.
 */
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    public interface IArrayContainer
    {
        IValueArray CreateArray( IUniformIdSegment segment );
    }
}
