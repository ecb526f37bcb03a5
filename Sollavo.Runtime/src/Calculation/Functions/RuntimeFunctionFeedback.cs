/*
 * Implements FEEDBACK(value, name). It resolves the name to text and resolves the value. It
 * registers the value with the context under that name through AddFeedback and returns the value.
 * An array value is first copied into a new CalcValueArray holding resolved items and a snapshot
 * of its row associations, so the registered value does not share the source array object. A
 * failed registration returns an invalid-name error instead of the value.
 */
using System.Collections.Generic;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Implementation of the runtime (non-bytecode) FEEDBACK function.
    /// </summary>
    [FunctionMetadata(FunctionNameID.FEEDBACK)]
    public class RuntimeFunctionFeedback : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Exactly two arguments are accepted. Any other count records an error event and
            // returns an invalid-value error.
            if (arguments.NumArguments != 2)
            {
                context.RecordErrorEvent("wrong number of arguments to function FEEDBACK");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments.Arg0, arguments.Arg1);
        }

        public Variant Implementation(IRuntimeFunctionContext context, Variant Value, Variant DestName)
        {
            string destName = ValueResolver.ResolveText(context, DestName);

            Variant value = ResolveValueVisitor.Resolve(context, Value, false);

            var sourceValuesAsArray = value.AsObject as IValueArray;
            if (sourceValuesAsArray != null)
            {
                // Create a new array to deep copy the feedback value.
                // Otherwise iterative calcs that have FEEDBACK((source)+(feedback), ...) at the root
                // would reuse the same feedback array object in each iteration and
                // result in unexpected behaviour.
                var feedbackArray = new CalcValueArray(sourceValuesAsArray.NumRows, sourceValuesAsArray.NumCols);
                // Items are read through ArrayResolvedView, so the copy holds resolved items at
                // the same matrix positions and sizes as the source.
                foreach (IItemWithMatrixPos<Variant> item in new ArrayResolvedView(context, sourceValuesAsArray).ItemsWithPosition())
                {
                    feedbackArray.SetItem(item);
                }
                // Row associations are snapshotted into a FeedbackAssociations list rather than
                // referenced through the source array.
                var rowAssociations = new FeedbackAssociations(sourceValuesAsArray.RowAssociations);
                feedbackArray.SetRowAssociationSource(rowAssociations);
                value = Variant.Create<IValueArray>(feedbackArray);
            }

            // When AddFeedback returns false, nothing is returned but an invalid-name error.
            if (!context.AddFeedback(context.FunctionContext, destName, value))
                return RuntimeValueProxy.RuntimeErrorInvalidName;

            return value;
        }

        /// <summary>
        /// Holds the RowAssociation that each source row reported at construction time, so later
        /// lookups do not go back to the source.
        /// </summary>
        class FeedbackAssociations : IRowAssociations
        {
            public FeedbackAssociations(IRowAssociations assocs)
            {
                NumRows = assocs.NumRows;
                _rows = new List<RowAssociation>();
                // Rows are 1-based: with three rows it reads rows 1, 2 and 3 into list indices 0,
                // 1 and 2.
                for (int row = 1; row <= NumRows; ++row)
                {
                    _rows.Add(assocs.AssociatedRow(row));
                }
            }

            public int NumRows { get; private set; }

            public RowAssociation AssociatedRow(int rowNum)
            {
                // Converts the 1-based row number to a list index, so row 1 maps to _rows[0]. A
                // row of 0 or one above NumRows throws.
                return _rows[rowNum - 1];
            }

            private readonly List<RowAssociation> _rows;
        }
    }
}
