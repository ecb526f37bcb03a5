using Microsoft.Win32;
using Sollavo.Core;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;

namespace Sollavo.Runtime.Calculation
{
    /// <summary>
    /// Adds resolution to an evaluable calculation node on top of value resolution.
    /// </summary>
    public interface IReferenceResolver : IReferenceValueResolver
    {
        /// <summary>
        /// Tries to resolve the reference to a node which can be evaluated.
        /// </summary>
        /// <param name="reference">The reference.</param>
        /// <param name="result">The result.</param>
        bool TryResolveToNode(IReference reference, out CalculationNode result);
    }
}
