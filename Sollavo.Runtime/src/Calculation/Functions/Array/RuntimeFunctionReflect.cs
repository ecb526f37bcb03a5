/*
 * Reads values out of an array and tags each one with an enhanced data field. With one argument,
 * that argument's resolved value gets a ReflectedFieldName field holding the unresolved argument.
 * With two or three arguments, the first is the source array, the second is a row index or an
 * array of row indices, and the optional third is a column that defaults to 1. Negative rows and
 * columns count back from the end. A single row gives one value tagged with a reference to its
 * cell. A row array gives an untagged column array of values fetched through GetValue.
 */
using System;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    [FunctionMetadata(392)]
    public class RuntimeFunctionReflect : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Excel 2010 simplified to agree with original documentation
            // http://office.microsoft.com/en-us/excel-help/reflect-HA102752835.aspx?CTT=5&origin=HA101719473
            if (arguments.NumArguments < 1 || arguments.NumArguments > 3)
            {
                context.RecordErrorEvent("wrong number of arguments to function REFLECT");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            return Implementation(context, arguments);
        }

        /// <summary>
        /// Turns a null row into the invalid-value error and maps negative indices from the end:
        /// with 5 rows, row -1 becomes 5+1-1 = 5. A position outside the array gives the
        /// ReflectedArrayOutOfBounds sentinel instead of an error.
        /// </summary>
        private static Variant GetValue(IRuntimeFunctionContext context, IValueArray array, int? row, int col)
        {
            if (row == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            if (row < 0)
            {
                row = array.NumRows + 1 + row;
            }
            if (col < 0)
            {
                col = array.NumCols + 1 + col;
            }
            var pos = new MatrixPos(row.Value, col);
            if (!array.InBounds(pos))
            {
                // Implementation recognises this result with ReferenceEquals, so this exact
                // instance has to be returned.
                return RuntimeConstants.ReflectedArrayOutOfBounds;
            }
            var item = array.GetItem(pos);
            
            return context.DeepResolveToValue(item);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments == 1)
            {
                // The argument is popped and kept unresolved, because the unresolved argument
                // itself becomes the field value.
                var arg = arguments.PopArg();
                var resolved = ResolveValueVisitor.Resolve(context, arg);
                return AddEnhancedDataFieldVisitor.AddField(context, resolved, RuntimeConstants.ReflectedFieldName, arg);
            }
            bool arrayOrScalar;
            var array = ResolveArrayOrEmptyVisitor.Resolve(context, arguments.PopArg(), out arrayOrScalar);
            // When no array is produced, the out flag chooses the result: false gives the
            // invalid-value error, true gives a sticky empty value.
            if (array == null)
            {
                if (!arrayOrScalar)
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }
                return RuntimeValueProxy.StickyEmpty;

            }
            var rowArg = arguments.PopArg();
            // With only two arguments the column is 1; ResolveAllowNeg accepts negative columns,
            // and 0 is rejected just below.
            var col = arguments.HasArgsRemaining ? ResolveColumnVisitor.ResolveAllowNeg(context, array, arguments.PopArg()) : 1;
            if (col == 0)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            // For example, with 4 columns, col -2 becomes 4+1-2 = 3.
            if (col < 0)
            {
                col = array.NumCols + 1 + col;
            }
            // A row that resolves to an integer takes the single-value path; any other row
            // argument is tried as an array of row indices.
            var row = ValueResolver.ResolveInt(context, rowArg);
            if (row != null)
            {
                var value = GetValue(context, array, row, col);
                if (ReferenceEquals(value, RuntimeConstants.ReflectedArrayOutOfBounds))
                {
                    // special case, outOfBounds scalar includes a flag field for reflection
                    return AddEnhancedDataFieldVisitor.AddField(context, RuntimeValueProxy.StickyEmpty, RuntimeConstants.ReflectedArrayOutOfBounds,
                                                                  Variant.Create(true));
                }
                // note: rows < 0 are negative to end, but we are adding that level inside of the 'add'
                return AddEnhancedDataFieldVisitor.AddField(context, value, RuntimeConstants.ReflectedFieldName,
                                      array.MakeReference(new MatrixPos(row.Value, col)));
            }
            bool arg2ArrayOrScalar;
            var arrayRow = ResolveArrayOrEmptyVisitor.Resolve(context, rowArg, out arg2ArrayOrScalar);
            if (arrayRow == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            // Only the first column of the row array is read, one entry per row. An entry that is
            // not an integer yields the invalid-value error in its slot. An out-of-range entry
            // puts the bounds sentinel into the list with no flag field added.
            var rowArray = new CalcValueArray(Enumerable.Range(1, arrayRow.NumRows).Select(
                i =>
                    {
                        var r = arrayRow.GetItem(i, 1);
                        return ValueResolver.ResolveInt(context, r);
                    }).Select(r => GetValue(context, array, r, col)).ToList(), isColumn: true);
            return RuntimeValueProxy.Proxy.CreateValue(rowArray);
        }
    }
}
