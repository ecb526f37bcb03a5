using System;
using Sollavo.Core;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.Formulas.Evaluation;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation
{
    /// <summary>
    /// The calculation services for a formset: reference resolution, formula evaluation, the node
    /// graph and event tracking, along with the recalculation, feedback and post-recalc event
    /// cycle.
    /// </summary>
    public interface ICalculationContext : IHasFormulaEvaluator, ICanResolveReferences, IHasNodeList, IHasRuntimeEventTracker
    {
        /// <summary>
        /// Gets the reference resolver.
        /// </summary>
        /// <value>
        /// The reference resolver.
        /// </value>
        IReferenceResolver ReferenceResolver { get; }

        /// <summary>
        /// Gets the reference creator.
        /// </summary>
        /// <value>
        /// The reference creator.
        /// </value>
        IReferenceCreator ReferenceCreator { get; }

        /// <summary>
        /// Gets the function library.
        /// </summary>
        IFunctionLibrary FunctionLibrary { get; }

        /// <summary>
        /// Gets the recalculated.
        /// </summary>
        IObservable<UnusedType> Recalculated { get; }

        /// <summary>
        /// Gets the gen event.
        /// </summary>
        IObservable<GenEventData> GenEvent { get; }

        /// <summary>
        /// Gets the recalc event context.
        /// </summary>
        /// <value>
        /// The recalc event context.
        /// </value>
        IRecalcEventContext RecalcEventContext { get; }

        /// <summary>
        /// Unparses the specified context.
        /// </summary>
        string Unparse(INavigableByUniformId context, IFormula formula);

        /// <summary>
        /// Recalcs the manually.
        /// </summary>
        void Recalculate(bool forceFullRecalc = false);

        /// <summary>
        /// Cancels the recalc.
        /// </summary>
        void CancelRecalc();

        /// <summary>
        /// Gets a value indicating whether this instance is recalculating.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is recalculating; otherwise, <c>false</c>.
        /// </value>
        bool IsRecalculating { get; }

        /// <summary>
        /// Determines whether [is post recalc syncable elements exist].
        /// </summary>
        /// <returns></returns>
        bool HasPostRecalcEvents();


        /// <summary>
        /// Fires the updates of ...SyncableElement.Value to all attached EventControls that implement IPostRecalcEventSource.
        /// </summary>
        void FirePostRecalcEvents();

        /// <summary>
        /// Determines whether [has feedback].
        /// </summary>
        /// <returns></returns>
        bool HasFeedback();

        /// <summary>
        /// Processes the feedback.
        /// </summary>
        void ProcessFeedback();

        /// <summary>
        /// Flushes the feed back iterations.
        /// </summary>
        void FlushFeedBackIterations();

        /// <summary>
        /// Marks the specified macro reference as dirty.
        /// </summary>
        void QueueMacroForEvaluation(IReference macroReference);
    }

    /// <summary>
    /// Gives access to the formula evaluator together with reference resolution.
    /// </summary>
    public interface IHasFormulaEvaluator : ICanResolveReferences
    {
        /// <summary>
        /// Gets the formula evaluator.
        /// </summary>
        /// <value>
        /// The formula evaluator.
        /// </value>
        IFormulaEvaluator FormulaEvaluator { get; }
    }

    /// <summary>
    /// Owns the dependency node list and links formula precedents to nodes.
    /// </summary>
    public interface IHasNodeList
    {
        /// <summary>
        /// Gets the reference resolver.
        /// </summary>
        IReferenceResolver ReferenceResolver { get; }

        /// <summary>
        /// Gets or sets the node list.
        /// </summary>
        CalculationNodeList NodeList { get; set; }

        /// <summary>
        /// Links the precedents of the formula to the current node.
        /// </summary>
        void LinkFormulaPrecedents(CalculationNode currentNode, IFormula formula);
    }

    /// <summary>
    /// Bit flags that can be combined; the values 1, 2, 4 and 8 each occupy a separate bit.
    /// </summary>
    [Flags]
    public enum DormantType
    {
        /// <summary>
        /// The none
        /// </summary>
        None = 0,
        /// <summary>
        /// The diags
        /// </summary>
        Diags = 1 << 0,    // 1
        /// <summary>
        /// The efile
        /// </summary>
        Efile = 1 << 1,    // 2
        /// <summary>
        /// The print
        /// </summary>
        Print = 1 << 2,     // 4
        /// <summary>
        /// The education expense optimization
        /// </summary>
        EducationExpenseOpt = 1 << 3,     // 8
    }
}
