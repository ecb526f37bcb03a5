/*
 * Deletes rows from a matrix array during macro evaluation, either a block given by a start row
 * and a count, or a list of single row numbers. Call checks the argument count and passes the same
 * argument cursor to Implementation, which pops the array, then an optional start row or row list,
 * then an optional count, in that order. Outside macro evaluation nothing is changed and an
 * ignored-macro marker is returned. The result is the requested count for a block, or the number
 * of rows actually deleted for a list.
 */
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(456)]
    public class RuntimeFunctionMadelrows : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // One to three arguments are accepted; any other count records an error event and
            // returns the invalid-value error without touching the array.
            if (arguments.NumArguments < 1 || arguments.NumArguments > 3)
            {
                context.RecordErrorEvent("wrong number of arguments to function MADELROWS");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        /// <summary>
        /// MADELROWS(theArray, [startRow], [numRows]) - theArray is modified.
        /// </summary>
        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (!context.InMacroEvaluation)
            {
                return RuntimeValueProxy.Proxy.CreateValue(AppDefinedValue.Create(RuntimeAppDefinedValue.IgnoredMacro, RuntimeValueProxy.Empty));
            }

            var theArray = ResolveArrayVisitor.Resolve(context, arguments.PopArg());
            int? startRow = default;
            IValueArray rowsArray = null;
            var rowsArrayWasSpecified = false;
            if (arguments.HasArgsRemaining)
            {
                // The second argument is resolved once and first tried as an array; only when it
                // is not an array is it read as an integer start row, so one position serves both
                // forms.
                var asProxy = ResolveValueVisitor.Resolve(context, arguments.PopArg(), false);
                rowsArray = ResolveArrayVisitor.Resolve(context, asProxy);
                if (rowsArray == null)
                {
                    startRow = ValueResolver.ResolveInt(context, asProxy);
                }
                else
                {
                    // A row list must be one-dimensional, so a 2x2 array of row numbers is
                    // rejected.
                    if (!rowsArray.Is1D())
                    {
                        return RuntimeValueProxy.RuntimeErrorInvalidValue;
                    }

                    rowsArrayWasSpecified = true;
                }
            }
            else
            {
                // With no second argument, int.MaxValue stands for the last row and is replaced by
                // the array's row count below, so MADELROWS(a) on a 5-row array deletes row 5.
                startRow = int.MaxValue;
            }

            // The count defaults to 1 and is still read in the row-list form, where it only feeds
            // the zero and negative checks below.
            int? numRows = arguments.HasArgsRemaining ? ValueResolver.ResolveInt(context, arguments.PopArg()) : 1;
            // A second argument that is neither an array nor an integer leaves both forms unset
            // and fails here.
            if ((!startRow.HasValue) && (!rowsArrayWasSpecified))
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            if (!numRows.HasValue || (numRows.Value < 0))
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            if (startRow.HasValue)
            {
                if (startRow.Value == int.MaxValue)
                {
                    startRow = theArray.NumRows;
                }

                if (startRow.Value < 1)
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }
            }

            // A zero count returns 0 before the derived-array check, so nothing is deleted and no
            // macro event is recorded.
            if (numRows.Value == 0)
            {
                return Variant.ZeroInt32;
            }

            // Arrays reporting IsDerivedArray are rejected before any deletion in either form.
            if (theArray.IsDerivedArray())
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            if (!rowsArrayWasSpecified)
            {
                context.RecordMacroEvent("MADELROWS: Array: {0} StartRow: {1} NumRows: {2}", theArray.ContainerUniformId == null ? "?" : theArray.ContainerUniformId.ToCanonicalString(), startRow.Value, numRows.Value);
                theArray.DeleteRows(startRow.Value, numRows.Value);
                // The requested count is returned as given, so MADELROWS(a, 2, 3) returns 3.
                return RuntimeValueProxy.Proxy.CreateValue(numRows.Value);
            }

            // Each list element is stored in a flat buffer at its enumeration index; a single
            // non-integer element fails the whole call before any row is deleted.
            var rowsListUnsorted = new int[rowsArray.NumCols * rowsArray.NumRows];
            foreach (var rowItem in rowsArray.Items.WithIndex())
            {
                var itemAsInt = ValueResolver.ResolveInt(context, rowItem.Value);
                if (itemAsInt == null)
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }

                rowsListUnsorted[rowItem.Key] = itemAsInt.Value;
            }

            var numDeleted = 0;
            // Rows are deleted from the highest number down, so a deletion never shifts a row still
            // to be deleted and the list [2, 3] on rows 1..4 removes original rows 2 and 3.
            // Out-of-range numbers are logged and skipped rather than failing the call.
            foreach (var rowNbr in rowsListUnsorted.OrderByDescending(r => r))
            {
                if (rowNbr < 1 || rowNbr > theArray.NumRows)
                {
                    context.RecordMacroEvent("Error in Madelrows!  Bad row number: {0}", rowNbr);
                    continue;
                }

                context.RecordMacroEvent("MADELROWS: Array: {0} Row: {1}", theArray.ContainerUniformId == null ? "?" : theArray.ContainerUniformId.ToCanonicalString(), rowNbr);
                theArray.DeleteRows(rowNbr, 1);
                ++numDeleted;
            }

            // Only rows that pass the range check are counted, so the list [2, 9] on a 4-row array
            // skips 9, deletes row 2 and returns 1.
            return RuntimeValueProxy.Proxy.CreateValue(numDeleted);
        }
    }
}
