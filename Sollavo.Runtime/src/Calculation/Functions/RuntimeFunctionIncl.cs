/*
 * Keeps only those characters of the first text that occur in the expanded second text, do not
 * occur in the expanded optional third text, and are printable according to
 * ExcelStringHelpers.IsPrint. The order and the repeats of the first text are preserved.
 */
using System;
using System.Text;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(id:351)]
    public class RuntimeFunctionIncl : CurryText<Tuple<string, string, string>>, IRuntimeFunction
    {
        /// <summary>
        /// The exclude text is optional; a call that ends after two arguments goes to
        /// ImplementationFor2Args, which passes null, and null is read as an empty exclude set.
        /// </summary>
        private static readonly ICurryingVisitor<Tuple<string, string, string>> _arg3Visitor = new CurryTextSpecial<Tuple<string, string, string>>(
            CurryArgument.Assign3Of3<string, string, string>, ImplementationFor2Args,
            CurryVisitor.CalculatedReturn<Tuple<string, string, string>>(Implementation));

        private static readonly ICurryingVisitor<Tuple<string, string, string>> _arg2Visitor = new CurryText<Tuple<string, string, string>>(
            CurryArgument.Assign2Of3<string, string, string>, CurryResult.InvalidValue<Tuple<string, string, string>>, _arg3Visitor);

        public RuntimeFunctionIncl()
            : base(CurryArgument.Assign1Of3<string, string, string>, CurryResult.InvalidValue<Tuple<string, string, string>>, _arg2Visitor)
        {
        }

        private static Variant Implementation(IRuntimeFunctionContext context, Tuple<string, string, string> state)
        {
            var str = state.Item1;
            var inc = CalculationStringHelpers.ExpandRangeString(state.Item2, true);
            var exc = CalculationStringHelpers.ExpandRangeString(state.Item3 ?? string.Empty, false);
            var result = new StringBuilder();

            // Each character is tested on its own, with a linear lookup in both expanded sets.
            for (var i = 0; i < str.Length; i++)
            {
                var chr = str[i];
                // Exclusion wins over inclusion: if the include set expands to "abc" and the
                // exclude set to "b", then "abcab" becomes "aca".
                var evict = exc.IndexOf(chr) > -1;
                if (inc.IndexOf(chr) > -1 && !evict && ExcelStringHelpers.IsPrint(chr))
                    result.Append(chr);
            }

            return RuntimeValueProxy.Create(result.ToString());
        }

        private static Variant ImplementationFor2Args(IRuntimeFunctionContext context, Tuple<string, string, string> state)
        {
            return
                Implementation(context,
                    Tuple.Create(state.Item1, state.Item2, default(string)));
        }
    }
}
