/*
 * Reads up to seven WATERMARK arguments into a fresh WatermarkResultValue through a chain of
 * currying visitors, one per argument position. In order they hold text, show on display, show on
 * print, sheet name, use cell font, orientation and auto grow. Each visitor stores its value and
 * hands on to the next, later visitors build the result with ReturnResult, and the last ends the
 * chain with a calculated return.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using System;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(500)]
    public class RuntimeFunctionWatermark : CurryText<WatermarkResultValue>
    {
        /// <summary>
        /// Static fields initialize in textual order, so each visitor must be declared above the
        /// one that names it as its successor. Moving one lower would hand a null successor to the
        /// visitor that refers to it.
        /// </summary>
        private static readonly ICurryingVisitor<WatermarkResultValue> _arg7Visitor =
            new CurryBool<WatermarkResultValue>(
                Assign<bool>((c, s, v) => s.AutoGrow = v),
                ReturnResult,
                CurryVisitor.CalculatedReturn<WatermarkResultValue>(ReturnResult)
            );

        private static readonly ICurryingVisitor<WatermarkResultValue> _arg6Visitor =
            new CurryDouble<WatermarkResultValue>(
                Assign<double>((c, s, v) => s.Orientation = v),
                ReturnResult,
                _arg7Visitor
            );

        private static readonly ICurryingVisitor<WatermarkResultValue> _arg5Visitor =
            new CurryBool<WatermarkResultValue>(
                Assign<bool>((c, s, v) => s.UseCellFont = v),
                ReturnResult,
                _arg6Visitor
            );

        private static readonly ICurryingVisitor<WatermarkResultValue> _arg4Visitor =
            new CurryText<WatermarkResultValue>(
                Assign<string>((c, s, v) => s.SheetName = v),
                ReturnResult,
                _arg5Visitor
            );

        private static readonly ICurryingVisitor<WatermarkResultValue> _arg3Visitor =
            new CurryBool<WatermarkResultValue>(
                Assign<bool>((c, s, v) => s.ShowOnPrint = v),
                ReturnResult,
                _arg4Visitor
            );

        private static readonly ICurryingVisitor<WatermarkResultValue> _arg2Visitor =
            new CurryBool<WatermarkResultValue>(
                Assign<bool>((c, s, v) => s.ShowOnDisplay = v),
                ReturnResult,
                _arg3Visitor
            );
        /// <summary>
        /// The first argument is text stored in Text. This visitor passes CurryResult.InvalidValue,
        /// where each later visitor passes ReturnResult.
        /// </summary>
        public RuntimeFunctionWatermark() : base(
            Assign<string>((c, s, v) => s.Text = v),
            CurryResult.InvalidValue,
            _arg2Visitor
        )
        {
        }

        // ReSharper disable once UnusedParameter.Local
        private static Variant ReturnResult(IRuntimeFunctionContext context, WatermarkResultValue state)
        {
            return state.ToVariant();
        }

        /// <summary>
        /// Adapts a setter action to the processing-function shape that the curry visitors take,
        /// through CurryArgument.Assign.
        /// </summary>
        private static Func<IRuntimeFunctionContext, WatermarkResultValue, T, WatermarkResultValue> Assign<T>(
            Action<IRuntimeFunctionContext, WatermarkResultValue, T> assign)
        {
            return CurryArgument.Assign(assign);
        }

        public override CurryState<WatermarkResultValue> StartState()
        {
            // A new state object is made each time StartState runs, so values from one evaluation
            // do not carry over to the next.
            return CurryState.Create(new WatermarkResultValue(), this);
        }
    }
}
