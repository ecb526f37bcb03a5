using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation
{
    /// <summary>
    /// Recalculates an element within a node and rebuilds its precedent links when its formula
    /// changes.
    /// </summary>
    public interface IUpdatableElement
    {
        /// <summary>
        /// Updates the specified call context.
        /// </summary>
        /// <param name="coreContext">The core context.</param>
        /// <param name="currentNode">The current node.</param>
        void Update(
            IHasFormulaEvaluator coreContext,
            CalculationNode currentNode,
            INavigableByUniformId elementContext
        );

        /// <summary>
        /// Rebuilds the precedents.
        /// </summary>
        /// <param name="coreContext">The core context.</param>
        /// <param name="currentNode">The current node.</param>
        void RebuildPrecedents(
            IHasNodeList coreContext,
            CalculationNode currentNode
        );

        /// <summary>
        /// Clears the cache.
        /// </summary>
        void ClearCache();
    }
}
