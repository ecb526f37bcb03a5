/*
 * Returns the leading characters of a text, with a count that defaults to 1. When either argument
 * resolves to an array, it works element by element. Call checks the argument count, and
 * Implementation resolves the text and the count as scalars first and then as arrays. With an
 * array on either side it fills a result array; otherwise it returns one substring.
 */
using System;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Arr = Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(id:115)]
    public class RuntimeFunctionLeft : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Only one or two arguments are accepted; any other count is recorded as an error
            // event.
            if (arguments.NumArguments < 1 || arguments.NumArguments > 2)
            {
                context.RecordErrorEvent("wrong number of arguments to function LEFT");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            var nums = arguments.NumArguments;
            // Arguments are popped in call order: first the text, then the optional count.
            var arg = arguments.PopArg();
            var start = nums > 1 ? arguments.PopArg() : Variant.Unset;
            var str = ValueResolver.ResolveText(context, arg);
            Arr.IValueArray strArr = str == null
                ? ResolveArrayVisitor.Resolve(context, arg)
                : null;

            // -1 marks a count that did not resolve to an integer; with no second argument the
            // count is 1.
            var inx = nums > 1 ? ValueResolver.ResolveInt(context, start) ?? -1 : 1;

            Arr.IValueArray inxArr = null;
            var sinx = default(string);
            // A count that is negative or unresolved is tried again, both as an array and as text.
            if (nums > 1 && (inx < 0))
            {
                inxArr = ResolveArrayVisitor.Resolve(context, start);
                sinx = ValueResolver.ResolveText(context, start);
            }

            // TryParse leaves 0 in inx when it fails, so inx is reset to -1 to keep the failure
            // visible to the check below.
            if (inx == -1 && inxArr == null && sinx != null && !int.TryParse(sinx, out inx))
                inx = -1;
            if (inx < 0 && inxArr == null)
                return RuntimeValueProxy.RuntimeErrorInvalidValue;

            // With neither text nor array, the first argument's own resolved value is returned.
            if (str == null && strArr == null)
                return context.DeepResolveToValue(arg);

            if (strArr != null || inxArr != null)
            {
                // The result takes the larger size of the two sources; a scalar side counts as 0
                // by 0.
                var numRows = Math.Max(strArr == null ? 0 : strArr.NumRows, inxArr == null ? 0 : inxArr.NumRows);
                var numCols = Math.Max(strArr == null ? 0 : strArr.NumCols, inxArr == null ? 0 : inxArr.NumCols);
                if (numRows < 0 || numCols < 0)
                    return RuntimeValueProxy.RuntimeErrorInvalidReference;

                var valueArray = new Arr.CalcValueArray(numRows, numCols, string.Empty);
                if (strArr != null)
                    valueArray.SetRowAssociationSource(strArr.RowAssociations);
                // Columns are outer and rows inner, both 1-based; a scalar text or count stays in
                // str or inx and is reused at every position.
                for (var cc = 1; cc <= numCols; cc++)
                {
                    for (var cr = 1; cr <= numRows; cr++)
                    {
                        var pos = new MatrixPos(cr, cc);
                        // Positions outside either array get Empty, so a 3-row text array paired
                        // with a 2-row count array leaves row 3 empty.
                        if ((strArr != null && !strArr.InBounds(pos)) || (inxArr != null && !inxArr.InBounds(pos)))
                            valueArray.SetItem(pos, RuntimeValueProxy.Empty);

                        else
                        {
                            if (strArr != null)
                            {
                                var strItem = strArr.GetItem(pos);
                                // Errors and items without text are passed through resolved
                                // instead of being cut.
                                if (strItem == null || strItem.IsError() || strItem.AsString == null)
                                {
                                    valueArray.SetItem(pos, context.DeepResolveToValue(strItem));
                                    continue;
                                }
                                else
                                {
                                    str = ValueResolver.ResolveText(context, strItem);
                                    // Falls back to the item's raw string when resolution yields
                                    // empty text for an item whose string is not empty.
                                    if (string.IsNullOrEmpty(str) && !string.IsNullOrEmpty(strItem.AsString))
                                        str = strItem.AsString;
                                }
                            }
                            if (inxArr != null)
                            {
                                var inxItem = inxArr.GetItem(pos);
                                inx = inxItem == null ? -1 : ValueResolver.ResolveInt(context, inxItem) ?? -1;
                                if (inx == -1)
                                {
                                    var sinxItem = ValueResolver.ResolveText(context, inxItem);
                                    if (sinxItem != null && !int.TryParse(sinxItem, out inx))
                                        inx = -1;
                                }
                                // Only -1 is an error here; any other negative count is clamped to
                                // 0 below and yields empty text.
                                if (inx == -1)
                                {
                                    valueArray.SetItem(pos, RuntimeValueProxy.RuntimeErrorInvalidValue);
                                    continue;
                                }
                            }
                            var len = str == null ? 0 : str.Length;
                            // The count is clamped to 0..length: "hello" with 3 gives "hel", and
                            // with 10 gives "hello".
                            var max = System.Math.Min(System.Math.Max(0, inx), System.Math.Max(0, len));
                            var repl = str == null ? string.Empty : str.Substring(0, max);
                            valueArray.SetItem(pos, RuntimeValueProxy.Proxy.CreateValue(repl));
                        }
                    }
                }

                var isError = false;
                var retval = RuntimeValueProxy.Proxy.CreateFromObject(valueArray, ref isError);
                return isError ? RuntimeValueProxy.RuntimeErrorInvalidValue : retval;
            }

            // Here str is non-null and inx is at least 0, both guaranteed by the earlier returns,
            // so only the upper bound needs clamping.
            inx = System.Math.Min(inx, str.Length);
            str = str.Substring(0, inx);
            return RuntimeValueProxy.Proxy.CreateValue(str);
        }
    }
}
