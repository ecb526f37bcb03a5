/*
 * Wraps a sheet range as an array value. ProcessRange records the sheet and range with the flag
 * cleared, and Arg2Visitor takes a boolean second argument into the tuple's third slot.
 * CalculateResult then builds a RangeReferenceArray from the tuple under a fixed name. A matrix
 * cell reference is rejected as an invalid value.
 */
using System;
using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    [FunctionMetadata(358)]
    public class RuntimeFunctionArr : CurryRange<ISheet, MatrixRange, bool>, IRuntimeFunction
    {
        public RuntimeFunctionArr()
            : base(ProcessRange, CurryResult.InvalidValue<Tuple<ISheet, MatrixRange, bool>>, new Arg2Visitor())
        {
        }

        private static Variant CalculateResult(IRuntimeFunctionContext context, Tuple<ISheet, MatrixRange, bool> state)
        {
            // The boolean comes straight from the tuple, so it is false unless the second argument
            // set it.
            IValueArray array = new RangeReferenceArray(state.Item1, state.Item2, "DummyUniqueName", state.Item3);
            return RuntimeValueProxy.Proxy.CreateValue(array);
        }

        protected override CurryState<Tuple<ISheet, MatrixRange, bool>> VisitMatrixCellReference(IRuntimeFunctionContext context, Tuple<ISheet, MatrixRange, bool> state, IMatrixCellReference reference)
        {
            return CurryState.InvalidValue(state);
        }

        private static Tuple<ISheet, MatrixRange, bool> ProcessRange(IRuntimeFunctionContext context, Tuple<ISheet, MatrixRange, bool> state, ISheet sheet, MatrixRange range)
        {
            // The flag starts as false here and changes only if Arg2Visitor assigns a second
            // argument.
            return new Tuple<ISheet, MatrixRange, bool>(sheet, range, false);
        }

        public class Arg2Visitor : CurryBool<ISheet, MatrixRange, bool>
        {
            public Arg2Visitor()
                : base(
                    CurryArgument.Assign3Of3,
                    RuntimeFunctionArr.CalculateResult,
                    CurryVisitor.CalculatedReturn<Tuple<ISheet, MatrixRange, bool>>(RuntimeFunctionArr.CalculateResult))
            {
            }
        }
    }
}
