using System.Collections.Generic;
using Sollavo.Core.Collections;

namespace Sollavo.Runtime.Calculation
{
    /// <summary>
    /// The precedent and dependent edges of a single node in the calculation graph. The Has checks
    /// look only at direct links, and the mutators return this instance so calls can be chained.
    /// </summary>
    public interface INodeLinks
    {
        /// <summary>
        /// Determines whether this instance has precedents.
        /// </summary>
        bool HasPrecedents();

        /// <summary>
        /// Determines whether this instance has dependents.
        /// </summary>
        bool HasDependents();

        /// <summary>
        /// <para>Determines if the specified precedent is in the list of precedents.</para>
        /// <para>Does not determine whether there is a transitive link to the precedent.</para>
        /// </summary>
        bool HasPrecedent(CalculationNode prec);

        /// <summary>
        /// <para>Determines if the specified dependent is in the list of dependents.</para>
        /// <para>Does not determine whether there is a transitive link to the dependent.</para>
        /// </summary>
        bool HasDependent(CalculationNode dep);

        /// <summary>
        /// Adds the specified precedent.
        /// </summary>
        INodeLinks AddPrecedent(CalculationNode prec);

        /// <summary>
        /// Adds the specified dependent.
        /// </summary>
        INodeLinks AddDependent(CalculationNode dep);

        /// <summary>
        /// Removes the specified precedent.
        /// </summary>
        INodeLinks RemovePrecedent(CalculationNode prec);

        /// <summary>
        /// Removes the specified dependent.
        /// </summary>
        INodeLinks RemoveDependent(CalculationNode dep);

        /// <summary>
        /// Gets the precedents.
        /// </summary>
        IEnumerable<CalculationNode> Precedents { get; }

        /// <summary>
        /// Gets the dependents.
        /// </summary>
        IEnumerable<CalculationNode> Dependents { get; }

        /// <summary>
        /// Resets the evaluated states in preparation for re-evaluation.
        /// </summary>
        void PreUpdate();

        /// <summary>
        /// Previously: returns true upon first evaluation of the calledby node. Subsequently returns false.
        /// Consider new purpose...: to determine that all precedent nodes have recalculated.
        /// </summary>
        bool PostUpdate(CalculationNode node);

        /// <summary>
        /// Adds the indirect precedent.
        /// </summary>
        INodeLinks AddIndirectPrecedent(CalculationNode prec);

        /// <summary>
        /// Clears the precedents.
        /// </summary>
        INodeLinks ClearPrecedents(CalculationNode node, CalculationNodeList nodeList);

        /// <summary>
        /// Clears the dependents.
        /// </summary>
        INodeLinks ClearDependents(CalculationNode node, CalculationNodeList nodeList);
    }
}
