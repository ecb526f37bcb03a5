using Sollavo.Core.Collections;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation
{
    /// <summary>
    /// A field that takes part in calculation; IsUpdatable indicates whether UpdatableElement
    /// applies.
    /// </summary>
    public interface ICalculationElement
    {
        /// <summary>
        /// Gets a value indicating whether this instance is updatable.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is updatable; otherwise, <c>false</c>.
        /// </value>
        bool IsUpdatable { get; }

        /// <summary>
        /// Gets the updatable element.
        /// </summary>
        /// <value>
        /// The updatable element.
        /// </value>
        IUpdatableElement UpdatableElement { get; }

        /// <summary>
        /// Gets the function context.
        /// </summary>
        /// <value>
        /// The function context.
        /// </value>
        INavigableByUniformId FunctionContext { get; }

        /// <summary>
        /// Called when [value changed].
        /// </summary>
        void OnValueChanged();

        /// <summary>
        /// Called when [formula changed].
        /// </summary>
        void OnFormulaChanged();
    }
}
