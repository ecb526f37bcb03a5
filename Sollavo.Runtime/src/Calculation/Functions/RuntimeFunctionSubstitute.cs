using System;

using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Implements Function 120 - the SUBSTITUTE function
    /// </summary>
    [FunctionMetadata(120)]
    public class RuntimeFunctionSubstitute : CurryText<Tuple<string, string, string, double>>, IRuntimeFunction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RuntimeFunctionSubstitute"/> class.
        /// </summary>
        public RuntimeFunctionSubstitute() : base(CurryArgument.Assign1Of4, CurryResult.InvalidValue, _arg2Visitor)
        {
        }

        /// <summary>
        /// Implementation - carries out the actual work performed by this function.
        /// </summary>
        /// <param name="context">Calculation context.</param>
        /// <param name="state">Function state: captures the condition selected in the Nth argument</param>
        /// <returns>Calculated function value</returns>
        private static Variant Implementation(IRuntimeFunctionContext context, Tuple<string, string, string, double> state)
        {
            // Create a new string in 'state.Item1' by substituting the text value 'state.Item2' by the text value 'state.Item3' 'state.Item4' times.
            return RuntimeValueProxy.Create(ExcelStringHelpers.Substitute(state.Item1, state.Item2, state.Item3, state.Item4));
        }

        /// <summary>
        /// ImplementationFor3Args work performed by this function with three arguments.
        /// </summary>
        /// <param name="context">Calculation context.</param>
        /// <param name="state">Function state: captures the condition selected in the Nth argument.</param>
        /// <returns></returns>
        private static Variant ImplementationFor3Args(IRuntimeFunctionContext context, Tuple<string, string, string, double> state)
        {
            // Create a new string in 'state.Item1' by substituting the text value 'state.Item2' by the text value 'state.Item3' at every occurrence.
            return RuntimeValueProxy.Create(ExcelStringHelpers.Substitute(state.Item1, state.Item2, state.Item3, ExcelStringHelpers.SubstituteAll));
        }

        /// <summary>
        /// 4th Argument visitor - expecting a number.
        /// </summary>
        private static readonly ICurryingVisitor<Tuple<string, string, string, double>> _arg4Visitor = new CurryDouble<Tuple<string, string, string, double>>(CurryArgument.Assign4Of4, ImplementationFor3Args, CurryVisitor.CalculatedReturn<Tuple<string, string, string, double>>(Implementation));

        /// <summary>
        /// 3rd Argument visitor - expecting text.
        /// </summary>
        private static readonly ICurryingVisitor<Tuple<string, string, string, double>> _arg3Visitor = new CurryText<Tuple<string, string, string, double>>(CurryArgument.Assign3Of4, CurryResult.InvalidValue, _arg4Visitor);

        /// <summary>
        /// 2nd Argument visitor - expecting text.
        /// </summary>
        private static readonly ICurryingVisitor<Tuple<string, string, string, double>> _arg2Visitor = new CurryText<Tuple<string, string, string, double>>(CurryArgument.Assign2Of4, CurryResult.InvalidValue, _arg3Visitor);
    }
}
