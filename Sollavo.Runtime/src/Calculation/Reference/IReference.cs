/*
 * Base of all references: its kind and the uniform id it refers to. ReferenceType starts at 1, so
 * a default zero value names no kind.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Reference
{
    public enum ReferenceType
    {
        Simple = 1,

        Indirect,
        
        MatrixCell,

        MatrixRange
    }

    public interface IReference
    {
        ReferenceType ReferenceType { get; }
        IUniformId ReferenceUniformId { get; }
    }
}
