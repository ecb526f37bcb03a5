using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation
{
    /// <summary>
    /// Gives access to a calculation node and builds one within a node list.
    /// </summary>
    public interface IHasCalculationNode
    {
        /// <summary>
        /// Gets the node.
        /// </summary>
        /// <value>
        /// The node.
        /// </value>
        CalculationNode Node { get; }

        /// <summary>
        /// Makes the calculation node.
        /// </summary>
        CalculationNode MakeCalculationNode(CalculationNodeList calculationNodeList);
    }

    /// <summary>
    /// Gives access to the calculation engine.
    /// </summary>
    public interface IHasCalcEngine
    {
        /// <summary>
        /// Gets the calc engine.
        /// </summary>
        /// <value>
        /// The calc engine.
        /// </value>
        ICalculationEngine CalcEngine { get; }
    }

    /// <summary>
    /// Read-only access to the node list.
    /// </summary>
    public interface IHasCalculationNodeList
    {
        /// <summary>
        /// Gets the node list.
        /// </summary>
        /// <value>
        /// The node list.
        /// </value>
        CalculationNodeList NodeList { get; }
    }

    /// <summary>
    /// Holds the node that is currently being evaluated.
    /// </summary>
    public interface IHasCurrentNode
    {
        /// <summary>
        /// Gets or sets the current node.
        /// </summary>
        /// <value>
        /// The current node.
        /// </value>
        CalculationNode CurrentNode { get; set; }
    }
}
