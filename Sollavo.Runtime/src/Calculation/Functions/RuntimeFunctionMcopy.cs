/*
 * Evaluates a value during macro evaluation and, when a second argument names a single cell, hands
 * that value to the context as a commit action that stores it into the cell. The result is the
 * resolved first argument, or the invalid-value error when the target range is invalid or covers
 * more than one cell. A write is queued only when the new value differs from the cell's current
 * value and the cell's calculated value is not flagged as array out of bounds. Outside macro
 * evaluation an ignored-macro marker is returned.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(457)]
    public class RuntimeFunctionMcopy : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 1 || arguments.NumArguments > 2)
            {
                context.RecordErrorEvent("wrong number of arguments to function MCOPY");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (context.InMacroEvaluation)
            {
                Variant value = ResolveValueVisitor.Resolve(context, arguments.PopArg(), false);
                if (arguments.HasArgsRemaining)
                {
                    var sheetScope = ResolveRangeVisitor.Resolve(context, arguments.PopArg());
                    if (sheetScope.Range.Invalid || !sheetScope.Range.IsSingleCell)
                    {
                        value = RuntimeValueProxy.RuntimeErrorInvalidValue;
                    }
                    else
                    {
                        var cell = sheetScope.Sheet.SpreadsheetCells.GetOrCreateItem(sheetScope.Range.Cell1, out var shortCircuitTest);
                        Variant oldValueAsVariant = cell.Value;
                        // Element-by-element comparison is used only when both the new and the old
                        // value are arrays; any other pairing uses the plain exact comparison.
                        var isArrayCompare =
                            (value.IsCellDataArray() || value.IsValueArray()) &&
                            (oldValueAsVariant.IsCellDataArray() || oldValueAsVariant.IsValueArray());

                        context.RecordMacroEvent("MCOPY: {0} value = {1}  old value was {2}", cell.UniformId.ToCanonicalString(), value.ToDebugString(), cell.Value.ToDebugString());
                        // When GetOrCreateItem sets its out flag, the comparison is skipped and
                        // the write path is taken.
                        if (shortCircuitTest || (isArrayCompare
                            ? ExactValueComparison.CompareWithElementwiseArrayCompare(oldValueAsVariant, value) != 0
                            : ExactValueComparison.Compare(oldValueAsVariant, value) != 0))
                        {
                            // A calculated value with a true out-of-bounds field blocks the write,
                            // while a missing field allows it.
                            var isOutOfBounds = Values.GetEnhancedDataFieldVisitor.GetField(RuntimeConstants.ReflectedArrayOutOfBounds, cell.CalculatedValue);
                            if ((isOutOfBounds == null) ||
                                !isOutOfBounds.AsBool)
                            {
                                if (cell is MatrixCell asMatrixCell)
                                {
                                    var effectiveSlot = asMatrixCell.ResolveEffectiveSlot(context);
                                    // For matrix cells the effective slot is compared again, and
                                    // the write is queued if either the elementwise array
                                    // comparison or the fuzzy numeric comparison reports a
                                    // difference.
                                    if ((isArrayCompare &&
                                            ExactValueComparison.CompareWithElementwiseArrayCompare(effectiveSlot.Value, value) != 0) ||
                                        FuzzyNumericValueComparison.Compare(context, effectiveSlot.Value, value) != 0)
                                    {
                                        void UpdateLocal()
                                        {
                                            effectiveSlot.Value = value;
                                        }

                                        // The assignment is passed to the context as a commit
                                        // action instead of being applied here, so the slot keeps
                                        // its old value for now.
                                        context.AddMacroCommitAction(UpdateLocal);
                                    }
                                }
                                else
                                {
                                    // Non-matrix cells queue the write without a second
                                    // comparison.
                                    var effectiveSlot = cell.ResolveEffectiveSlot(context);

                                    void UpdateLocal()
                                    {
                                        effectiveSlot.Value = value;
                                    }

                                    context.AddMacroCommitAction(UpdateLocal);
                                }
                            }
                        }
                    }
                }

                return value;
            }

            return RuntimeValueProxy.Proxy.CreateValue(AppDefinedValue.Create(RuntimeAppDefinedValue.IgnoredMacro, RuntimeValueProxy.Empty));
        }
    }
}
